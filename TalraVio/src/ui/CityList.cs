using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalraVio.core;
using TalraVio.core.models;

namespace TalraVio.ui
{
	/// <summary>
	/// One group of cities under a station heading; ToString returns the heading for display.
	/// </summary>
	public class CityGroupList : List<CityDetails>
	{
		public string GroupName 
		{ 
			get;
			set;
		}

		public override string ToString ()
		{
			return GroupName;
		}
	}

	/// <summary>
	/// Creates a List-based control that allows choosing one of the TV cities
	/// in our list.
	/// </summary>
	public class CityList : ListView
	{
		private Dictionary<string,CityGroupList> dicSections = new Dictionary<string, CityGroupList>();
		private string selectedCityId;
		private string cityFilter;
		private int filterRun;

		public CityList ()
		{
			IsVisible = false;
			ItemTemplate = new DataTemplate (() => {
				var cell = new TextCell ();
				cell.SetBinding (TextCell.TextProperty, "City");
				return cell;
			});

			IsGroupingEnabled = true;
			GroupDisplayBinding = new Binding ("GroupName");
		}

		/// <summary>
		/// Groups cities by station: a station keys on its own id, other cities on ParentCity, so
		/// ParentCity must match a station key or a group gets no name.
		/// </summary>
		public void SetCityInfo(CityInfo cityInfo)
		{
			dicSections.Clear ();
			foreach (var p in cityInfo.CityList) {
				var cityDetail = p.Value;
				var groupName = cityDetail.IsEmissora ? p.Key : cityDetail.ParentCity;

				if (!dicSections.ContainsKey (groupName)) {
					dicSections.Add (groupName, new CityGroupList ());
				}
				var sectionList = dicSections [groupName];
				if (cityDetail.IsEmissora) {
					// Only the station sets the heading; a group with no station keeps a null
					// GroupName and fails on ToUpper when the cells are built.
					sectionList.GroupName = cityDetail.City;
				}

				// Add all cities, even the station with the same name as the group
				sectionList.Add (cityDetail);
			}

			foreach (var p in dicSections) {
				p.Value.Sort ((CityDetails cityA, CityDetails cityB) => {
					// Stations sort first, the rest by name.
					return cityA.IsEmissora != cityB.IsEmissora ? (cityA.IsEmissora ? -1 : 1) : string.Compare (cityA.City, cityB.City);
				});
			}

			CreateTableCells ();
		}

		void CreateTableCells ()
		{
			// Filtering runs off the UI thread on a copy of the groups; ItemsSource is only set
			// back on the main thread, and only by the newest run.
			var sections = new Dictionary<string, CityGroupList> (dicSections);
			var run = ++filterRun;
			Task.Run (() => {
				var visibleSections = new List<CityGroupList> ();
				var util = Util.UtilityService;
				// Accents are stripped from both the filter and the names, so "Sao" finds "São".
				// An empty or blank filter shows every city.
				var filter = util.RemoveDiacritics (cityFilter ?? string.Empty).Trim();

				foreach (var p in sections) {
					var sectionList = p.Value;
					var visibleSection = new CityGroupList{
						GroupName = sectionList.GroupName.ToUpper()
					};
					foreach (var city in sectionList) {
						if (string.IsNullOrWhiteSpace(filter)) {
							visibleSection.Add (city);
						} else if (util.RemoveDiacritics(city.City).IndexOf (filter, StringComparison.CurrentCultureIgnoreCase) >= 0) {
							visibleSection.Add (city);
						}
					}

					if (visibleSection.Count > 0) {
						visibleSections.Add (visibleSection);
					}
				}

				// Groups are ordered by their uppercased heading, since grouping came from an
				// unordered dictionary.
				visibleSections.Sort ((CityGroupList x, CityGroupList y) => {
					return string.Compare(x.GroupName, y.GroupName);
				});

				Device.BeginInvokeOnMainThread(() => {
					if (run == filterRun) {
						ItemsSource = visibleSections;
					}
				});
			});
		}

		/// <summary>
		/// Query the selected city via its identification.
		/// </summary>
		/// <value>The selected city identifier.</value>
		public string SelectedCityId 
		{
			get { 
				var city = SelectedCity;
				return city == null ? null : city.CityId;
			}
			set {
				// If this is called before SetCityInfo, save it
				// to be used later
				selectedCityId = value;
			}
		}

		/// <summary>
		/// Query the selected CityDetails.
		/// </summary>
		/// <value>The city details that was selected.</value>
		public CityDetails SelectedCity 
		{
			// Searched in the full grouped data, not the filtered view, so a city hidden by the
			// filter still resolves.
			get { 
				if (selectedCityId != null) {
					foreach (var p in dicSections) {
						foreach (var city in p.Value) {
							if (city.CityId == selectedCityId) {
								return city;
							}
						}
					}

				}
				return null;
			}
			set { 
				// A null value clears the selection.
				SelectedCityId = value?.CityId;
			}
		}

		/// <summary>
		/// Filters the list of cities using a part of the city name.
		/// The search ignores case and accents.
		/// </summary>
		/// <value>The city filter.</value>
		public string CityFilter
		{
			get { 
				return cityFilter; 
			}
			set { 
				if (cityFilter != value) {
					cityFilter = value;
					// Reset selection
					CreateTableCells ();

					// Rewrites the stored id after rebuilding so the saved selection is kept
					// across filter changes.
					SelectedCityId = selectedCityId;
				}
			}
		}
	}
}
