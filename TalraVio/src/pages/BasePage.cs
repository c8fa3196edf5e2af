/*
 * Builds a page frame with a gradient background, a header, a spinner and a host area, into which
 * subclasses place one content view at a time. The spinner runs until a view is set. Setting
 * CurrentView swaps the view at once, while SetCurrentView fades the old view out and the new one
 * in. Both call OnShow on IAppView views and log the change to analytics. A translucent overlay
 * with its own spinner sits above the hosted view and is toggled by IsBusyLoading.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

using TalraVio.core;
using TalraVio.core.models;
using TalraVio.core.services;

using TalraVio.ui;
using TalraVio.views;

namespace TalraVio.pages {
	public abstract class BasePage : ContentPage {
		private StackLayout mainLayout;
		private AbsoluteLayout innerLayout;
		private Header mainHeader;
		private ActivityIndicator aiLoading;
		private StackLayout vwLoading;

		public ScrollView scrollView;

		private View currentView;

		protected Header Header {
			get { 
				return mainHeader;
			}
		}


		public BasePage(): this(true) {
		}

		/// <summary>
		/// With canScroll false the stack is placed directly in the gradient and the content does
		/// not scroll.
		/// </summary>
		public BasePage(bool canScroll) {

			Color colorEnding = Color.FromHex("02076c");

			this.BackgroundColor = Color.White;

			var gradient = new GradientView ();

			gradient.StartColor = Color.FromHex ("264986");
			gradient.EndColor = colorEnding;
			gradient.StartPoint = .15f;
			gradient.EndPoint = .9f;

			gradient.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			gradient.HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true);


			// the master layout.
			mainLayout = new StackLayout ();
			mainLayout.Spacing = 0;
			mainLayout.Orientation = StackOrientation.Vertical;

			mainHeader = new Header ();
			mainLayout.Children.Add (mainHeader);

			aiLoading = new ActivityIndicator ();
			aiLoading.IsRunning = true;
			aiLoading.Margin = new Thickness (50);
			// Running from construction, so a subclass that has not yet set a view shows this
			// spinner.
			mainLayout.Children.Add (aiLoading);

			// add master layout to the body of the page
			this.Content = gradient;


			// set layout to be scrollable if needed
			if (canScroll) {
				scrollView = new ScrollView ();
				scrollView.Content = mainLayout;
				scrollView.HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
				scrollView.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
				gradient.Content = scrollView;
			} else {
				gradient.Content = mainLayout;
			}



			/*
			 * FLOATING LOADER
			 */

			innerLayout = new AbsoluteLayout ();
			innerLayout.HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			innerLayout.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);

			vwLoading = new StackLayout () {
				Orientation = StackOrientation.Vertical
			};
			// Hidden until IsBusyLoading is set; the 0.3 alpha black dims the view beneath it.
			vwLoading.IsVisible = false;
			vwLoading.BackgroundColor = Color.FromRgba (0, 0, 0, 0.3);
			AbsoluteLayout.SetLayoutFlags (vwLoading, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds (vwLoading, new Rectangle (0, 0, 1, 1));
			innerLayout.Children.Add (vwLoading);

			var aiBusyLoading = new ActivityIndicator ();
			aiBusyLoading.IsRunning = true;
			aiBusyLoading.Margin = new Thickness (50);
			vwLoading.Children.Add (aiBusyLoading);

			// innerLayout follows the header and spinner in the stack, so hosted views appear
			// below both.
			mainLayout.Children.Add (innerLayout);

			if (Device.RuntimePlatform == Device.Android) {
				aiBusyLoading.HeightRequest = 60.0;
				aiBusyLoading.WidthRequest = 60.0;
				aiBusyLoading.Color = Color.White;
				aiLoading.Color = Color.White;
			}

		}

		/// <summary>
		/// Hides the spinner as well as stopping it, so it takes no room in the stack; the getter
		/// reports only IsRunning.
		/// </summary>
		public bool Loading {
			get { return aiLoading.IsRunning; }
			set { 
				aiLoading.IsRunning = value;
				aiLoading.IsVisible = value;
			}
		}

		public bool IsBusyLoading {
			get { return vwLoading.IsVisible; }
			set { 
				if (value) {
					// Only showing is animated: the overlay starts transparent and fades in over
					// 250 ms, while hiding is immediate.
					vwLoading.Opacity = 0;
					this.vwLoading.FadeTo (1, 250);
				}
				vwLoading.IsVisible = value;
			}
		}

		public View CurrentView {
			get { 
				return currentView;
			}
			set { 
				// Assigning the current view again does nothing, so OnShow and logging run once
				// per change.
				if (currentView != value) {
					if (currentView != null) {
						innerLayout.Children.Remove (currentView);
					}

					currentView = value;

					if (currentView != null) {
						currentView.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
						AbsoluteLayout.SetLayoutFlags (currentView, AbsoluteLayoutFlags.All);
						AbsoluteLayout.SetLayoutBounds (currentView, new Rectangle (0, 0, 1, 1));
						// Inserting at index 0 keeps vwLoading last among the children, so the
						// busy overlay draws over the hosted view.
						innerLayout.Children.Insert (0, currentView);

						IAppView appView = value as IAppView;
						if (appView != null) {
							appView.OnShow ();
						}

						LogViewChange (currentView);
						Loading = false;
					} else {
						// Clearing the view, as HomePage.Reload does, brings the spinner back.
						Loading = true;
					}
				}
			}
		}

		/// <summary>
		/// Awaitable form of the setter: returns false without changes when newView is already
		/// current, otherwise true once the fade-in has finished.
		/// </summary>
		public async Task<bool> SetCurrentView (View newView) {
			if (currentView != newView) {
				if (currentView != null) {
					await currentView.FadeTo (0);
					innerLayout.Children.Remove (currentView);
				}

				currentView = newView;
				currentView.Opacity = 0;
				currentView.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
				AbsoluteLayout.SetLayoutFlags (currentView, AbsoluteLayoutFlags.All);
				AbsoluteLayout.SetLayoutBounds (currentView, new Rectangle (0, 0, 1, 1));
				innerLayout.Children.Insert (0, currentView);

				IAppView appView = newView as IAppView;
				if (appView != null) {
					appView.OnShow ();
				}

				Loading = false;
				await currentView.FadeTo (1);

				// Here the logging waits for the fade-in, whereas the setter logs at once.
				LogViewChange (newView);
				return true;
			} 

			return false;
		}


		/// <summary>
		/// Logs nothing for views that are not IAppView, when AnalyticsService.Inst is null, or
		/// when GetViewNameAndParms returns false.
		/// </summary>
		public static void LogViewChange(View view) {
			var appView = view as IAppView;
			if (appView == null)
				return;

			var analytics = AnalyticsService.Inst;

			if (analytics == null)
				return;

			Dictionary<string, string> viewParms;
			string viewName;

			if (appView.GetViewNameAndParms (out viewName, out viewParms)) {
				analytics.LogEvent (viewName, viewParms); 
			}
		}

		/// <summary>
		/// The base answer is true; QuizPage overrides it to return false when it has stepped back
		/// a question itself.
		/// </summary>
		public virtual bool OnNavigateBack() {
			return true;
		}
	}
}
