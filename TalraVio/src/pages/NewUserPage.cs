/*
 * Page without a header that shows a NewUserView at once, with no fade.
 */
using Xamarin.Forms;
using TalraVio.ui;
using TalraVio.views;

namespace TalraVio.pages {
	public class NewUserPage : BasePage {
		public NewUserPage () {
			this.Header.IsVisible = false;

			NewUserView vwRegister = new NewUserView ();
			this.CurrentView = vwRegister;
		}
	}
}
