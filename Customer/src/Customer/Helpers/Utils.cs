/*
 * Triggers a device vibration through Plugin.Vibrate, and does nothing on devices that report they
 * cannot vibrate.
 */
using Plugin.Vibrate;
using Plugin.Vibrate.Abstractions;

namespace Customer.Helpers
{
    public class Utils
    {
        public static void Vibrate()
        {
            var vibrator = CrossVibrate.Current;
            if (vibrator.CanVibrate)
            {
                vibrator.Vibration();
            }
        }
    }
}
