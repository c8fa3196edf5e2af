/*
 * Customises the navigation page that hosts the app. It reaches the base renderer's private
 * _toolbar field by reflection to hook the navigation button and to set a scaled back-button
 * bitmap as the toolbar background. A navigation click lets the current BasePage cancel before
 * popping. Changes of CurrentPage call HomePage.Reload with whether the root page is showing.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalraVio;
using TalraVio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using TalraVio.pages;
using Android.Graphics;
using Android.Support.V7.Widget;
using System.Reflection;
using Android.Graphics.Drawables;
using System.ComponentModel;
using Android.Support.V4.App;

[assembly: ExportRenderer(typeof(MainPage), typeof(MainPageRenderer))]

namespace TalraVio.Droid
{
    public class MainPageRenderer : NavigationPageRenderer
    {
        public MainPageRenderer() : base()
        {
        }

        /// <summary>
        /// Looks the field up by reflection on every access; if the base class has no such field it
        /// returns null and every caller skips its toolbar work.
        /// </summary>
        private Android.Support.V7.Widget.Toolbar AppToolbar
        {
            get
            {
                var toolbarField = typeof(Xamarin.Forms.Platform.Android.AppCompat.NavigationPageRenderer).GetField("_toolbar", BindingFlags.Instance | BindingFlags.NonPublic);
                if (toolbarField == null)
                {
                    return null;
                }
                return toolbarField.GetValue(this) as Android.Support.V7.Widget.Toolbar;
            }
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var currentToolbar = this.AppToolbar;
                if (currentToolbar != null)
                {
                    // Subscribes each time a new element arrives; the handler replaces the default
                    // back navigation for this toolbar.
                    currentToolbar.NavigationClick +=Toolbar_NavigationClick;
                }
            }
        }

        /// <summary>
        /// When the current page is a BasePage and OnNavigateBack returns false, the click is
        /// consumed without navigation. Otherwise the app's MainPage navigation stack is popped.
        /// </summary>
        async void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            var page = this.Element as MainPage;
            if (page != null)
            {
                var currentPage = page.CurrentPage as BasePage;
                if (currentPage != null && !currentPage.OnNavigateBack())
                {
                    return;
                }
            }
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            var toolbar = this.AppToolbar;

            // Runs only when the layout actually changed, so the bitmap is not decoded and scaled
            // on every pass.
            if (changed && toolbar != null)
            {
                var bitmap = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.back_btn);
                // Target height is the toolbar's pixel height less 20 dp; the width follows the
                // same scale to keep the aspect ratio. A toolbar no taller than that keeps its
                // background.
                float height = toolbar.Height - Util.DpToPixels(this.Context, 20);
                if (height < 1)
                {
                    return;
                }
                // For a 112 px toolbar and 40 px for 20 dp, height is 72. A 48x24 bitmap gives
                // scale 3, so width 144 and newHeight 72.
                float scale = (height / bitmap.Height);
                int width = (int)Math.Round(scale * bitmap.Width);
                int newHeight = (int)Math.Round(scale * bitmap.Height);

                var scaledBitmap = Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, width, newHeight, true);
                BitmapDrawable drawable = new BitmapDrawable(scaledBitmap);
                // Centre gravity draws the bitmap at its scaled size in the middle of the toolbar
                // instead of stretching it across the whole background.
                drawable.Gravity = GravityFlags.Center;
                toolbar.Background = drawable;
            }
        }

        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            base.SetupPageTransition(transaction, isPush);
        }


        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Compared by name, so this fires only for changes of the navigation page's
            // CurrentPage property.
            if (e.PropertyName == "CurrentPage")
            {
                var page = this.Element as MainPage;
                if (page != null)
                {
                    // A reference comparison; true only when the stack is back at its root page.
                    if (page.CurrentPage == page.RootPage)
                    {
                        TalraVio.pages.HomePage.Reload(true);
                    }
                    else
                    {
                        TalraVio.pages.HomePage.Reload(false);
                    }
                }
            }
        }
    }
}
