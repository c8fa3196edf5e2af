using Xamarin.Forms;

using TalraVio.pages;

namespace TalraVio {
	/// <summary>
	/// The application: a navigation root over the home page.
	/// </summary>
	public class App : Application {
		public App () {
			MainPage = new MainPage (new HomePage ());
		}
	}
}
