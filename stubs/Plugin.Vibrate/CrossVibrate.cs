// Stand-in for Plugin.Vibrate (not served by NuGet here): this machine has no vibrator.
namespace Plugin.Vibrate.Abstractions
{
    public interface IVibrate
    {
        bool CanVibrate { get; }
        void Vibration();
    }
}

namespace Plugin.Vibrate
{
    using Plugin.Vibrate.Abstractions;

    public static class CrossVibrate
    {
        public static IVibrate Current { get; } = new NoVibrator();

        class NoVibrator : IVibrate
        {
            public bool CanVibrate => false;
            public void Vibration() { }
        }
    }
}
