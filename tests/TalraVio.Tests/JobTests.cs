/*
 * Drives the whole app through a Phone, the way a user would: each test starts it, sends tap, type
 * and back commands, and checks the text printed since the previous call. Tests also check the
 * JSON database file in the device folder, and sometimes edit that file between steps to see how
 * screens handle missing or changed data. Phone.Start clears the static Session and Messages
 * state, so a second Start behaves like a relaunch that keeps the same folder. The FACEBOOK
 * variable decides the sign-in result. The Phone constructor clears it, so tests set it after
 * creating the Phone.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalraVio.StandIn;
using Xunit;

namespace TalraVio.Tests {
	/// <summary>
	/// The app's jobs, run as a person runs them on the stand-in device with the seed data.
	/// </summary>
	public class JobTests {
		/// <summary>
		/// When this variable is unset, sign-in is cancelled. A value without an e-mail makes
		/// sign-in fail, and a value with one signs the user in.
		/// </summary>
		const string FACEBOOK = "TALRAVIO_FACEBOOK";

		[Fact]
		public void StartShowsTheHomeScreenWithItsTextsAndThreeSignInChoices () {
			using (var phone = new Phone ()) {
				var screen = phone.Start ();

				Assert.Contains ("analytics: HomeView {}", screen);
				Assert.Contains ("== Início ==", screen);
				Assert.Contains ("TV Digital na sua cidade", screen);
				Assert.Contains ("Veja o canal da sua cidade e se o sinal digital já chegou.", screen);
				Assert.Contains ("Entre para guardar a sua cidade e as suas respostas.", screen);
				Assert.Contains ("1. [Entrar com e-mail]", screen);
				Assert.Contains ("2. [Entrar com Facebook]", screen);
				Assert.Contains ("3. [Continuar sem cadastro]", screen);
			}
		}

		[Fact]
		public void AnonymousSignInShowsTheDefaultCityAndWritesNoUser () {
			using (var phone = new Phone ()) {
				phone.Start ();
				// Choice 3 on the home screen skips sign-up. The app still shows the default city,
				// but no "users" key is created.
				var screen = phone.Do ("tap 3");

				Assert.Contains ("analytics: ChannelView {City=Campinas}", screen);
				Assert.Contains ("Campinas\nCanal 7.1\n", screen);
				Assert.Null (phone.Database ["users"]);
			}
		}

		[Fact]
		public void FacebookSignInCancelledChangesNothingFailedAlertsAndSucceededShowsTheChannel () {
			using (var phone = new Phone ()) {
				phone.Start ();

				// The Phone constructor has just cleared the variable, so this tap counts as a
				// cancel: no alert appears and the home screen stays.
				var cancelled = phone.Do ("tap 2");
				Assert.DoesNotContain ("alert", cancelled);
				Assert.Contains ("3. [Continuar sem cadastro]", cancelled);

				Environment.SetEnvironmentVariable (FACEBOOK, "Bia without e-mail");
				var failed = phone.Do ("tap 2");
				Assert.Contains ("alert: Erro | Não foi possível entrar. [OK]", failed);
				Assert.Contains ("3. [Continuar sem cadastro]", failed);
				Assert.Null (phone.Database ["users"]);

				Environment.SetEnvironmentVariable (FACEBOOK, "Bia <bia@example.com>");
				var signedIn = phone.Do ("tap 2");
				Assert.Contains ("Campinas\nCanal 7.1\n", signedIn);
				Assert.Equal ("Bia", (string)phone.Profile ["name"]);
				Assert.Equal ("cp", (string)phone.Profile ["current_city_id"]);
			}
		}

		[Fact]
		public void EmailSignUpNeedsEveryFieldThenSavesTheProfileAndShowsItsCity () {
			using (var phone = new Phone ()) {
				phone.Start ();
				// Each Database read parses the file again, so seed and noCities are separate
				// objects. Removing cities from noCities leaves seed intact for the restore below.
				var seed = phone.Database;
				var noCities = phone.Database;
				noCities.Remove ("cities");
				phone.Database = noCities;
				// With no cities, the sign-up form's city field (item 3) is empty, and tapping it
				// leaves it empty.
				Assert.Contains ("3. []\n", phone.Do ("tap 1"));
				Assert.Contains ("3. []\n", phone.Do ("tap 3"));
				phone.Do ("back");
				phone.Database = seed;

				var form = phone.Do ("tap 1");
				Assert.Contains ("analytics: NewUserView {}", form);
				Assert.Contains ("3. [Campinas]", form);

				// Only the e-mail field (2) is filled before submit (6), so the form refuses and
				// nothing is written.
				var blank = phone.Do ("type 2 ana@example.com", "tap 6");
				Assert.Contains ("alert: Erro | Preencha todos os campos. [OK]", blank);
				Assert.Null (phone.Database ["users"]);

				// The picker's list: São Carlos, then the toolbar's choice; then Feminino.
				phone.Do ("type 1 Ana", "tap 3", "tap 5", "tap 1", "tap 5");
				var channel = phone.Do ("tap 6");

				Assert.Contains ("São Carlos\nCanal 11\n", channel);
				// The one picked city fills both current_city_id and city_id, and the gender
				// choice is stored as "female".
				Assert.Equal ("{\"name\":\"Ana\",\"gender\":\"female\",\"email\":\"ana@example.com\",\"current_city_id\":\"sc\",\"city_id\":\"sc\",\"has_answered_quiz\":false}", phone.Profile.ToString (Formatting.None));
			}
		}

		[Fact]
		public void ChannelScreenShowsTheDigitalOrAnalogChannelAndTheTransition () {
			using (var phone = new Phone ()) {
				phone.Start ();
				var database = phone.Database;
				// 9.34 is printed as "Canal 9.3", so digital channel numbers are shown with one
				// decimal.
				database ["cities"] ["city_list"] ["cp"] ["ch_digital"] = 9.34;
				phone.Database = database;

				var digital = phone.Do ("tap 3");
				Assert.Contains ("Campinas\nCanal 9.3\nSinal digital disponível\nO sinal analógico será desligado em 30/06/2030.\n  1.", digital);

				// Tap 2 opens the city change, 7 picks Franca and 1 confirms. An analog-only city
				// adds the extra message line and subscribes its topic.
				var analog = phone.Do ("tap 2", "tap 7", "tap 1");
				Assert.Contains ("Franca\nCanal 6\nSomente sinal analógico\nO sinal analógico será desligado em 31/12/2030.\nSua cidade ainda não recebe o sinal digital.\n", analog);
				Assert.Contains ("notification topic subscribed: city_fr", analog);
				Assert.Contains ("analytics: ChannelView {City=Franca}", analog);

				// For São Paulo the shutdown date has already passed, so the text says the analog
				// signal was already switched off.
				var past = phone.Do ("tap 2", "tap 8", "tap 1");
				Assert.Contains ("São Paulo\nCanal 5.1\nSinal digital disponível\nO sinal analógico já foi desligado.\n  1.", past);
				// After both picks the topic list holds exactly city_fr, so the São Paulo pick
				// added no topic.
				Assert.Equal (new [] { "city_fr" }, NotificationService.Topics);
			}
		}

		[Fact]
		public void ChangeCityListsTheGroupsFiltersIgnoringAccentsAndSavesThePick () {
			using (var phone = new Phone ()) {
				Environment.SetEnvironmentVariable (FACEBOOK, "Bia <bia@example.com>");
				phone.Start ();
				phone.Do ("tap 2");

				var list = phone.Do ("tap 2");
				// Groups are headed by the uppercased name of the group's city. The current city
				// is marked "(selected)". Numbering starts at 3 because items 1 and 2 are the
				// toolbar choice and the filter field.
				Assert.Contains ("-- CAMPINAS --\n  3. Campinas (selected)\n  4. Araraquara\n  5. São Carlos\n"
					+ "-- RIBEIRÃO PRETO --\n  6. Ribeirão Preto\n  7. Franca\n"
					+ "-- SÃO PAULO --\n  8. São Paulo\n  9. Jundiaí\n  10. São José dos Campos\n", list);

				// "sao" matches "São" regardless of case and accents. Groups with no match, such
				// as Ribeirão Preto, are dropped, and numbering starts again from 3.
				var filtered = phone.Do ("type 2 sao");
				Assert.Contains ("-- CAMPINAS --\n  3. São Carlos\n-- SÃO PAULO --\n  4. São Paulo\n  5. São José dos Campos\n", filtered);

				var channel = phone.Do ("tap 3", "tap 1");
				Assert.Contains ("São Carlos\nCanal 11\n", channel);
				Assert.Equal ("sc", (string)phone.Profile ["current_city_id"]);

				// With the cities gone, tapping change city leaves the channel screen as it was,
				// and the saved city does not change.
				var database = phone.Database;
				database.Remove ("cities");
				phone.Database = database;
				Assert.Contains ("São Carlos\nCanal 11\n", phone.Do ("tap 2"));
				Assert.Equal ("sc", (string)phone.Profile ["current_city_id"]);
			}
		}

		[Fact]
		public void QuizBranchesStepsBackAndSavesTheAnonymousAnswersUnderTheDevice () {
			using (var phone = new Phone ()) {
				phone.Start ();
				phone.Do ("tap 3");

				// Tap 1 starts the quiz, and the intro's tap 1 moves on to the antenna question.
				// "back" then returns to the intro.
				var second = phone.Do ("tap 1", "tap 1");
				Assert.Contains ("Você tem antena digital?", second);
				var first = phone.Do ("back");
				Assert.Contains ("Responda duas perguntas sobre a sua TV.\n  1. [Começar]", first);

				// No antenna and then no kit ends the quiz on the home screen. The answers are
				// stored under users_anonymous, keyed by the id in deviceid.txt.
				var home = phone.Do ("tap 1", "tap 2", "tap 2");
				Assert.Contains ("== Início ==", home);
				Assert.Contains ("Campinas\nCanal 7.1\n", home);
				var answers = phone.Database ["users_anonymous"] [File.ReadAllText (Path.Combine (phone.Folder, "deviceid.txt"))] ["answers"];
				Assert.Equal ("{\"intro\":\"started\",\"antenna\":\"no\",\"kit\":\"no\"}", answers.ToString (Formatting.None));

				// The "yes" path asks about the TV instead of the kit. The stored answers are
				// replaced as a whole, so "kit" disappears.
				phone.Do ("tap 1", "tap 1", "tap 1", "tap 1");
				answers = phone.Database ["users_anonymous"] [File.ReadAllText (Path.Combine (phone.Folder, "deviceid.txt"))] ["answers"];
				Assert.Equal ("{\"intro\":\"started\",\"antenna\":\"yes\",\"tv\":\"yes\"}", answers.ToString (Formatting.None));

				// Without questions, the quiz button leaves the channel screen in place.
				var database = phone.Database;
				database.Remove ("questions");
				phone.Database = database;
				Assert.Contains ("Campinas\nCanal 7.1\n", phone.Do ("tap 1"));
			}
		}

		[Fact]
		public void LogoutShowsTheHomeScreenAndANewStartStaysThere () {
			using (var phone = new Phone ()) {
				Environment.SetEnvironmentVariable (FACEBOOK, "Bia <bia@example.com>");
				phone.Start ();
				phone.Do ("tap 2");

				// On a signed-in user's channel screen, choice 3 signs out.
				Assert.Contains ("3. [Continuar sem cadastro]", phone.Do ("tap 3"));
				Assert.Contains ("3. [Continuar sem cadastro]", phone.Start ());
			}
		}

		[Fact]
		public void ReturningUserStartsOnItsCityAndTheDeviceKeepsItsId () {
			using (var phone = new Phone ()) {
				phone.Start ();
				phone.Do ("tap 3", "tap 1", "tap 1", "tap 1", "tap 1");
				phone.Start ();
				phone.Do ("tap 3", "tap 1", "tap 1", "tap 2", "tap 2");
				// Two starts that each save anonymous answers leave a single entry, because the
				// device id in the folder is reused.
				Assert.Single (phone.Database ["users_anonymous"].Children ());

				Environment.SetEnvironmentVariable (FACEBOOK, "Bia <bia@example.com>");
				phone.Start ();
				phone.Do ("tap 2", "tap 2", "tap 7", "tap 1");
				// A returning signed-in user starts directly on the saved city (Franca), skipping
				// the home screen.
				var screen = phone.Start ();
				Assert.Contains ("analytics: ChannelView {City=Franca}", screen);
				Assert.Contains ("Franca\nCanal 6\n", screen);

				var database = phone.Database;
				((JProperty)database ["users"].First).Value ["profile"] ["current_city_id"] = "gone";
				phone.Database = database;
				// A saved city id that is not in the city list sends the start back to the home
				// screen.
				Assert.Contains ("3. [Continuar sem cadastro]", phone.Start ());
			}
		}
	}
}
