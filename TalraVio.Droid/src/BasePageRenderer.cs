/*
 * Registers an empty Android page renderer for BasePage, so those pages use the stock PageRenderer
 * behaviour.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Graphics;
using Android.Views;
using TalraVio.pages;
using TalraVio.ui;

[assembly: ExportRenderer(typeof(BasePage), typeof(TalraVio.Droid.BasePageRenderer))]

namespace TalraVio.Droid
{
    public class BasePageRenderer : PageRenderer
    {
        public BasePageRenderer()
        {

        }

    }
}
