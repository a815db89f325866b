/*
 * Binding converter that shows a DateTime as a relative English phrase such as "5 minutes ago".
 * Convert checks the type, and FriendlyDate picks a phrase by comparing the elapsed seconds
 * against rising thresholds. It converts one way only, since ConvertBack returns null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Customer.Converters
{
    public class DateTimeToFriendlyString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is DateTime)
            {
                var dateTime = (DateTime)value;

                return FriendlyDate(dateTime);
            }

            // A null or non-DateTime value shows as an empty string instead of throwing.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        string FriendlyDate(DateTime dateTime)
        {
            try
            {
                // Elapsed time is measured against DateTime.Now, the local clock, by subtracting
                // raw ticks whatever the value's Kind.
                var ts = new TimeSpan(DateTime.Now.Ticks - dateTime.Ticks);
                // The thresholds compare the absolute difference, and the first test that holds
                // wins, so their order matters. For example, 2400 s fails the 60 and 120 tests,
                // passes 2700 and gives "40 minutes ago".
                double delta = Math.Abs(ts.TotalSeconds);

                if (delta < 60)
                {
                    return ts.Seconds == 1 ? "one second ago" : ts.Seconds + " seconds ago";
                }
                if (delta < 120)
                {
                    return "a minute ago";
                }
                if (delta < 2700)
                {
                    return ts.Minutes + " minutes ago";
                }
                // Gaps from 2700 to 5400 seconds, that is 45 to 90 minutes, all read "an hour
                // ago".
                if (delta < 5400)
                {
                    return "an hour ago";
                }
                if (delta < 86400)
                {
                    return ts.Hours + " hours ago";
                }
                if (delta < 172800)
                {
                    return "yesterday";
                }
                if (delta < 2592000)
                {
                    return ts.Days + " days ago";
                }
                if (delta < 31104000)
                {
                    // Months are counted as 30 days. For example, 45 days gives floor(1.5) = 1,
                    // which reads "one month ago". This branch covers gaps of up to 360 days.
                    int months = System.Convert.ToInt32(Math.Floor((double)ts.Days / 30));
                    return months <= 1 ? "one month ago" : months + " months ago";
                }

                // Years are counted as 365 days, so a 362-day gap gives 0 years, which the <= 1
                // test still shows as "one year ago".
                int years = System.Convert.ToInt32(Math.Floor((double)ts.Days / 365));
                return years <= 1 ? "one year ago" : years + " years ago";
            }
            catch
            {
                return "";
            }
        }
    }
}
