/*
 * Runs short Xamarin.Forms animations on images, a Forms9Patch frame and a grid. Two static flags
 * guard them: pulseStarted is shared by PulseImage and FlipImage, and shakeStarted by ShakeFrame
 * and ShakeGrid. While one animation of a pair runs, a call to either method of that pair returns
 * false at once, whatever control it targets. Each method clears its flag and returns true once
 * its animation has finished.
 */
using System;
using System.Threading.Tasks;
using Forms9Patch;
using Xamarin.Forms;

namespace Customer.Helpers
{
    public static class PulseEffects
    {
        static bool pulseStarted;
        static bool shakeStarted;

        /// <summary>
        /// Scales to 95% and back, 20 ms each way, about 40 ms in total.
        /// </summary>
        public static async Task<bool> PulseImage(Xamarin.Forms.Image imageControl)
        {
            if (pulseStarted == true)
                return false;

            pulseStarted = true;

            const uint timeout = 20;
            await imageControl.ScaleTo(0.95, timeout);
            await imageControl.ScaleTo(1.0, timeout);

            pulseStarted = false;

            return true;
        }

        /// <summary>
        /// Slides right 100 units, then turns edge-on at -90 degrees. It jumps to -270 so the image
        /// stays edge-on from the other side, swaps the source while hidden, and turns to -360 to
        /// face front again. It then slides back and resets RotationY to 0, so the next flip starts
        /// from the same angle.
        /// </summary>
        public static async Task<bool> FlipImage(Xamarin.Forms.Image image, string reversePhoto)
        {
            if (pulseStarted == true)
                return false;

            pulseStarted = true;

            await image.TranslateTo(100, 0, 400);
            await image.RotateYTo(-90, 200);
            image.RotationY = -270;
            image.Source = reversePhoto;
            await image.RotateYTo(-360, 200);
            await image.TranslateTo(0, 0, 220);
            image.RotationY = 0;

            pulseStarted = false;

            return true;
        }

        /// <summary>
        /// Six 50 ms moves with amplitudes 15, 10 and 5 take 300 ms in all; the last move leaves
        /// the frame at +5, hence the reset of TranslationX to 0.
        /// </summary>
        public static async Task<bool> ShakeFrame(Forms9Patch.Frame frame)
        {
            if (shakeStarted == true)
                return false;

            shakeStarted = true;

            const uint timeout = 50;
            await frame.TranslateTo(-15, 0, timeout);
            await frame.TranslateTo(15, 0, timeout);
            await frame.TranslateTo(-10, 0, timeout);
            await frame.TranslateTo(10, 0, timeout);
            await frame.TranslateTo(-5, 0, timeout);
            await frame.TranslateTo(5, 0, timeout);
            frame.TranslationX = 0;

            shakeStarted = false;

            return true;
        }

        public static async Task<bool> ShakeGrid(Xamarin.Forms.Grid grid)
        {
            if (shakeStarted == true)
                return false;

            shakeStarted = true;

            const uint timeout = 50;
            await grid.TranslateTo(-15, 0, timeout);
            await grid.TranslateTo(15, 0, timeout);
            await grid.TranslateTo(-10, 0, timeout);
            await grid.TranslateTo(10, 0, timeout);
            await grid.TranslateTo(-5, 0, timeout);
            await grid.TranslateTo(5, 0, timeout);
            grid.TranslationX = 0;

            shakeStarted = false;

            return true;
        }
    }
}
