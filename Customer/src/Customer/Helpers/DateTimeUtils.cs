/*
 * Formats a count of seconds as minutes and zero-padded seconds, so 125 gives "2:05"; whole hours
 * are not shown, so 3725 also gives "2:05".
 */
using System;
using Xamarin.Forms;

namespace Customer.Helpers
{
    public static class DateTimeUtils
    {
        public static string PrettyTimeFromSeconds(int seconds)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);
            string seconds2 = timeSpan.Seconds.ToString().PadLeft(2, '0');
            return string.Format("{0}:{1}", timeSpan.Minutes, seconds2);
        }
    }
}
