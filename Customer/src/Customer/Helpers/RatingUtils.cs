/*
 * Maps a rating to a star image name in half-point steps: 3.7 becomes 37, is rounded down to 35
 * and gives "star35.png"; values outside 0 to 5 give "star00.png".
 */
using Customer.Interfaces;

namespace Customer.Helpers
{
    public class RatingUtils
    {
        public static string RatingImageByValue(double ratingValue)
        {
            string ratingSuffix = "00";

            var ratingValueInt = (int)(ratingValue * 10);
            if (ratingValueInt >= 0 && ratingValueInt <= 50)
            {
                ratingValueInt = (ratingValueInt / 5) * 5;
                ratingSuffix = ratingValueInt.ToString("00");
            }

            var ratingPicture = "star" + ratingSuffix + ".png";

            return ratingPicture;
        }
    }
}
