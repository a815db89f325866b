/*
 * Address with coordinates, locality, street, number, bloc and scara numbers, and comments.
 * ShortAddress and CompleteAddress are derived on each read, and their ShouldSerialize methods
 * keep both out of Newtonsoft.Json output. The remaining methods compare, clear or mark an
 * address.
 */
using Xamarin.Forms.GoogleMaps;

namespace Customer.Model
{
    public class MyAddress
    {
        public GpsCoordinates Coords { get; set; } = new GpsCoordinates();

        public string Locality { get; set; }

        public string StreetName { get; set; }
        public string StreetNumber { get; set; }

        public string BlocNumber { get; set; }
        public string ScaraNumber { get; set; }

        public string Comments { get; set; }


        /// <summary>
        /// used to display the pickup/destination street to the driver
        /// </summary>
        public string ShortAddress
        {
            get
            {
                return StreetName;
            }
        }
        public bool ShouldSerializeShortAddress()
        {
            return false;
        }


        /// <summary>
        /// For display
        /// </summary>
        public string CompleteAddress
        {
            get
            {
                // With street "Main", number "5", bloc "A" and scara "2", this builds "Main Nr. 5,
                // Bl. A, Sc. 2". The scara is added only when a bloc is present.
                var result = StreetName;

                if (!string.IsNullOrEmpty(StreetNumber))
                    result += " Nr. " + StreetNumber;

                if (!string.IsNullOrEmpty(BlocNumber))
                {
                    result += ", Bl. " + BlocNumber;

                    if (!string.IsNullOrEmpty(ScaraNumber))
                        result += ", Sc. " + ScaraNumber;
                }

                return result;
            }
        }
        public bool ShouldSerializeCompleteAddress()
        {
            return false;
        }


        public bool SameAs(MyAddress other)
        {
            // Joins the trimmed address and comments with a comma, so whitespace at the ends does
            // not matter. Comments must be non-null on both sides, since Trim is called on them.
            return this.CompleteAddress.Trim() + "," + Comments.Trim() == other.CompleteAddress.Trim() + "," + other.Comments.Trim();
        }


        public void Reset()
        {
            // Sets every text field to empty but leaves Coords unchanged.
            Locality = StreetName = StreetNumber = BlocNumber = ScaraNumber = Comments = "";
        }
        public bool IsEmptyOrUnknown()
        {
            // Counts as empty when the street is blank, is the placeholder set by SetUnknown, or
            // is "unnamed road" in any letter case, and no street number is given.
            return (string.IsNullOrWhiteSpace(StreetName) ||
                    StreetName == "Adresa necunoscuta" ||
                    StreetName.ToLower() == "unnamed road")
                && string.IsNullOrWhiteSpace(StreetNumber);
        }
        public void SetUnknown()
        {
            Reset();
            StreetName = "Adresa necunoscuta";
        }
    }
}
