using System;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace TalraVio.Droid
{
    /// <summary>
    /// Conversions that the renderers share.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Density-independent pixels to the screen's pixels, rounded.
        /// </summary>
        public static int DpToPixels(Context context, int dp)
        {
            return (int)Math.Round(dp * context.Resources.DisplayMetrics.Density);
        }

        public static Android.Graphics.Color ToAndroidColor(Xamarin.Forms.Color color)
        {
            return color.ToAndroid();
        }
    }
}
