/*
 * Renders CityList as a native list on a white background. A custom adapter flattens ItemsSource,
 * a List of CityGroupList, into rows: each group gives one header row followed by one row per
 * city. The adapter reads ItemsSource afresh through the renderer's Element on every call, so the
 * renderer only has to call NotifyDataSetChanged when the items or the selection change. Header
 * rows show the group name. City rows show a checkmark when their CityId equals the list's
 * SelectedCityId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using TalraVio.core.models;
using TalraVio.ui;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CityList), typeof(TalraVio.Droid.CityListRenderer))]

namespace TalraVio.Droid
{
    public class CityListRenderer : ListViewRenderer
    {
        CityListAdapter adapter;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // Replaces the adapter the base renderer installed; the field keeps it so property
                // changes can trigger a refresh.
                Control.Adapter = adapter = new CityListAdapter(this);

                Control.SetBackgroundColor(Android.Graphics.Color.White);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e); 
            switch (e.PropertyName)
            {
                case "ItemsSource":
                    if (adapter != null)
                    {
                        adapter.NotifyDataSetChanged();
                    }
                    break;

                case "SelectedItem":
                    var cityList = Element as TalraVio.ui.CityList;
                    // Copies the selection into SelectedCity; an item that is not CityDetails
                    // gives null. The refresh that follows redraws the checkmarks against
                    // SelectedCityId.
                    cityList.SelectedCity = Element.SelectedItem as CityDetails;
                    if (adapter != null)
                    {
                        adapter.NotifyDataSetChanged();
                    }
                    break;
            }
        }
    }

	internal class CityListAdapter : BaseAdapter
    {
        /// <summary>
        /// TitleColor is used for header text and divider lines, BackColor for header backgrounds;
        /// unchecked is needed because 0xFF... literals exceed int.MaxValue.
        /// </summary>
        private static readonly Android.Graphics.Color TitleColor = new Android.Graphics.Color(unchecked((int)0xFF8A8A8A));
        private static readonly Android.Graphics.Color BackColor = new Android.Graphics.Color(unchecked((int)0xFFF0EFF4));

        CityListRenderer renderer;

        public CityListAdapter(CityListRenderer rend)
        {
            this.renderer = rend;
        }

		/// <summary>
		/// One header plus the cities per group: groups with 3 and 2 cities give (3+1)+(2+1)=7.
		/// Anything that is not a List&lt;CityGroupList&gt;, null included, gives 0 rows.
		/// </summary>
		public override int Count
		{
			get 
			{
                var cityList = this.renderer.Element.ItemsSource as List<CityGroupList>;
                if (cityList == null)
                    return 0;

                var count = 0;
                foreach (var city in cityList)
                {
                    count += city.Count + 1;
                }
                return count;
			}
		}

		public override Java.Lang.Object GetItem (int position)
		{
			// Rows are resolved through GetItemInPosition rather than through this method.
			return null;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

        /// <summary>
        /// Tints the check icon with the theme's colorAccent, or with 0 if the attribute is
        /// missing. The TypedArray must be recycled after reading.
        /// </summary>
        private Android.Views.View GetCheckmarkerView(Android.Content.Context context)
        {
            var img = new AppCompatImageView(context);
            img.SetImageResource(Resource.Drawable.ic_check_black);

            TypedValue typedValue = new TypedValue();

            TypedArray attributes = context.ObtainStyledAttributes(typedValue.Data, new int[] { Resource.Attribute.colorAccent });
            Android.Graphics.Color color = attributes.GetColor(0, 0);
            attributes.Recycle();
            img.SetColorFilter(color);

            return img;
        }

        /// <summary>
        /// count is the position of the current group's header. For groups A(3) and B(2), position
        /// 5 skips A, since nextCount is 4, and then yields B[5-4-1]=B[0]. A header position sets
        /// only group, and a position past the end leaves both null. The returned SelectedCityId
        /// does not depend on position.
        /// </summary>
        private string GetItemInPosition(int position, out CityGroupList group, out CityDetails city)
        {
            var cityList = this.renderer.Element.ItemsSource as List<CityGroupList>;
            var count = 0;
            group = null;
            city = null;
            foreach (var cityGroupList in cityList)
            {
                if (position == count)
                {
                    group = cityGroupList;
                    break;
                }
                var nextCount = count + cityGroupList.Count + 1;
                if (position < nextCount)
                {
                    group = cityGroupList;
                    city = cityGroupList[position - count - 1];
                    break;
                }
                count = nextCount;
            }

            return (this.renderer.Element as CityList).SelectedCityId;
        }

        /// <summary>
        /// A new cell is a vertical layout holding a padded row, with the label on the left and the
        /// checkmark on the right, above a thin divider. Its CellHolder is stored in Tag so
        /// recycled views skip this construction.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            CellHolder holder;

            if (convertView == null)
            {
                var context = parent.Context;
                var margins = Util.DpToPixels(context, 10);

                LinearLayout layout = new LinearLayout(context);
                layout.Orientation = Android.Widget.Orientation.Vertical;

                Android.Widget.RelativeLayout mainLayout = new Android.Widget.RelativeLayout(context);
                mainLayout.SetPadding(margins, margins, margins, margins);
                var mainLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                TextView txtLabel = new TextView(context);
                var textLabelParams = new Android.Widget.RelativeLayout.LayoutParams(Android.Widget.RelativeLayout.LayoutParams.WrapContent, Android.Widget.RelativeLayout.LayoutParams.WrapContent);
                textLabelParams.AddRule(LayoutRules.AlignParentLeft);
                textLabelParams.AddRule(LayoutRules.CenterVertical);

                mainLayout.AddView(txtLabel, textLabelParams);

                var checkmarker = GetCheckmarkerView(context);
                var checkmarkerParams = new Android.Widget.RelativeLayout.LayoutParams(Android.Widget.RelativeLayout.LayoutParams.WrapContent, Android.Widget.RelativeLayout.LayoutParams.WrapContent);
                checkmarkerParams.AddRule(LayoutRules.AlignParentRight);
                checkmarkerParams.AddRule(LayoutRules.CenterVertical);
                mainLayout.AddView(checkmarker, checkmarkerParams);

                holder = new CellHolder()
                {
                    TxtLabel = txtLabel,
                    Checkmarker = checkmarker,
                    Layout = mainLayout
                };

                layout.AddView(mainLayout, mainLayoutParams);

                Android.Views.View line = new Android.Views.View(context);
                // The divider is half of Util.DpToPixels for 1, with integer division.
                line.SetMinimumHeight(Util.DpToPixels(context, 1) / 2);
                line.SetBackgroundColor(TitleColor);
                layout.AddView(line);

                layout.Tag = holder;
                convertView = layout;
            }
            else
            {
                holder = convertView.Tag as CellHolder;
            }

            CityGroupList cityGroup;
            CityDetails cityDetails;
            string cityId = GetItemInPosition(position, out cityGroup, out cityDetails);

            // Every property is set again on each call because a recycled view may last have shown
            // the other row type.
            if (cityGroup != null && cityDetails == null)
            {
                holder.TxtLabel.Text = cityGroup.GroupName;
                holder.TxtLabel.SetTextColor(TitleColor);
                holder.TxtLabel.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                holder.TxtLabel.TextSize = 12;
                // Gone removes the checkmark from header rows; city rows use Invisible instead,
                // which keeps its space so labels line up.
                holder.Checkmarker.Visibility = ViewStates.Gone;
                holder.Layout.SetBackgroundColor(BackColor);
            }
            if (cityDetails != null)
            {
                holder.TxtLabel.Text = cityDetails.City;
                holder.TxtLabel.SetTextColor(Android.Graphics.Color.Black);
                holder.TxtLabel.SetTypeface(Typeface.SansSerif, TypefaceStyle.Normal);
                holder.TxtLabel.TextSize = 14;
                holder.Checkmarker.Visibility = (cityDetails.CityId == cityId) ? ViewStates.Visible : ViewStates.Invisible;
                holder.Layout.SetBackgroundColor(Android.Graphics.Color.White);
            }

            return convertView;

        }

    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in a native View's Tag.
    /// </summary>
    internal class CellHolder : Java.Lang.Object
    {
        public Android.Widget.RelativeLayout Layout { get; set; }
        public TextView TxtLabel { get; set; }
        public Android.Views.View Checkmarker { get; set; }
    }

}
