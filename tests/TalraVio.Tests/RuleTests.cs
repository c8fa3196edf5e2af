/*
 * Checks the helpers that the screens depend on: starred bold formatting, message lookup, radio
 * button exclusivity, the accent-blind city filter, and saving a signed-in user's quiz answers
 * only once. Each test starts a Phone first because Forms controls need it running. Database edits
 * are followed by a new Start so that cached messages are reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalraVio.core;
using TalraVio.core.models;
using TalraVio.StandIn;
using TalraVio.ui;
using Xamarin.Forms;
using Xunit;
using RadioButton = TalraVio.ui.RadioButton;

namespace TalraVio.Tests {
	/// <summary>
	/// The rules that the jobs rest on; Forms' controls need the stand-in device started.
	/// </summary>
	public class RuleTests {
		[Fact]
		public void FormattedTextsMakeTheStarredPartsBoldAndFillTheirArguments () {
			using (var phone = new Phone ()) {
				phone.Start ();
				// The format uses only {0} (the date) and {1} (7), so the 12 passed before them is
				// not a format argument. The starred date becomes the single bold span between two
				// plain ones.
				var formatted = Util.GetFormatted ("off on *{0:dd/MM/yyyy}* at {1}", 12, new DateTime (2030, 6, 30), 7);

				Assert.Equal (new [] { "off on ", "30/06/2030", " at 7" }, formatted.Spans.Select (s => s.Text));
				Assert.Equal (new [] { FontAttributes.None, FontAttributes.Bold, FontAttributes.None }, formatted.Spans.Select (s => s.FontAttributes));
				Assert.Null (Util.GetFormatted (null, 12));
			}
		}

		[Fact]
		public void AMissingTextShowsItsNameAndNoTextsShowEmpty () {
			using (var phone = new Phone ()) {
				phone.Start ();
				var database = phone.Database;
				database ["ui"] ["HOME_SCREEN_TITLE"].Parent.Remove ();
				phone.Database = database;
				// Removing a single key makes that text appear as its own key name.
				Assert.Contains ("\nHOME_SCREEN_TITLE\n", phone.Start ());

				// Removing the whole "ui" object makes every lookup return empty, so buttons print
				// as "[]".
				database.Remove ("ui");
				phone.Database = database;
				var screen = phone.Start ();
				Assert.Equal (string.Empty, Messages.Get (UIMessage.HOME_SCREEN_DESCRIPTION));
				Assert.Contains ("  1. []\n", screen);
			}
		}

		[Fact]
		public void RadioButtonManagerKeepsExactlyOneChecked () {
			using (var phone = new Phone ()) {
				phone.Start ();
				var manager = new RadioButtonManager ();
				RadioButton first = new RadioButton (), second = new RadioButton (), third = new RadioButton { Checked = true };

				// The first button added, with none checked, becomes checked. Checking the second
				// then unchecks the first.
				manager.AddRadioButton (first);
				manager.AddRadioButton (second);
				Assert.Equal (new [] { true, false }, new [] { first.Checked, second.Checked });

				second.Checked = true;
				Assert.Equal (new [] { false, true }, new [] { first.Checked, second.Checked });

				// Adding a button that is already checked makes it the only checked one.
				manager.AddRadioButton (third);
				Assert.Equal (new [] { false, false, true }, new [] { first.Checked, second.Checked, third.Checked });
			}
		}

		[Fact]
		public void CityFilterIgnoresCaseAndAccentsAndKeepsTheSelection () {
			using (var phone = new Phone ()) {
				phone.Start ();
				var list = new CityList ();
				// Cities marked IsEmissora head groups. Érica joins Zeta's group through
				// ParentCity "z".
				var cities = new Dictionary<string, CityDetails> {
					["z"] = new CityDetails { CityId = "z", City = "Zeta", IsEmissora = true },
					["e"] = new CityDetails { CityId = "e", City = "Érica", ParentCity = "z" },
					["a"] = new CityDetails { CityId = "a", City = "Alfa", IsEmissora = true }
				};
				Host.Run (() => list.SetCityInfo (new CityInfo { CityList = cities }));
				list.SelectedCityId = "e";

				// "ERI" matches Érica regardless of case and accent. Only Érica's group is
				// returned, named after its parent in uppercase.
				Host.Run (() => list.CityFilter = "ERI");
				var group = Assert.Single ((List<CityGroupList>)list.ItemsSource);
				Assert.Equal ("ZETA", group.GroupName);
				Assert.Equal ("Érica", Assert.Single (group).City);

				// The selection stays on Érica even after the filter hides it.
				Host.Run (() => list.CityFilter = "alf");
				Assert.Equal ("ALFA", Assert.Single ((List<CityGroupList>)list.ItemsSource).GroupName);
				Assert.Equal ("Érica", list.SelectedCity.City);
			}
		}

		[Fact]
		public void SignedInAnswersAreSavedOnceWithTheAnsweredFlag () {
			using (var phone = new Phone ()) {
				Environment.SetEnvironmentVariable ("TALRAVIO_FACEBOOK", "Bia <bia@example.com>");
				phone.Start ();
				// Signing in and answering yes twice stores the answers on the user and sets
				// has_answered_quiz.
				phone.Do ("tap 2", "tap 1", "tap 1", "tap 1", "tap 1");
				var user = ((JProperty)phone.Database ["users"].First).Value;
				Assert.Equal ("{\"intro\":\"started\",\"antenna\":\"yes\",\"tv\":\"yes\"}", user ["answers"].ToString (Formatting.None));
				Assert.True ((bool)user ["profile"] ["has_answered_quiz"]);

				phone.Start ();
				phone.Do ("tap 1", "tap 1", "tap 2", "tap 2");
				// After a new start, answering again with other choices leaves the stored user
				// record unchanged.
				Assert.Equal (user.ToString (), ((JProperty)phone.Database ["users"].First).Value.ToString ());
			}
		}
	}
}
