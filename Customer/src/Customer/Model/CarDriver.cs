/*
 * Holds a driver's identifier, name, rating and picture, and derives a short display name from the
 * name.
 */
using System;

namespace Customer.Model
{
    public class CarDriver
    {
        public string DriverIdentifier { get; set; }
        public string DriverName { get; set; }
        public double DriverRating { get; set; }
        public string DriverPicture { get; set; }


        /// <summary>
        /// first word of the driver name
        ///</summary>
        public string ShortDriverName
        {
            get
            {
                // Split returns at least one element, so the first word comes back, and a name
                // without spaces is returned whole.
                string[] words = DriverName.Split(' ');
                if (words != null && words.Length > 0)
                    return words[0];

                return DriverName;
            }
        }
    }
}
