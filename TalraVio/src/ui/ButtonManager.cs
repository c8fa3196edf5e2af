/*
 * Declares only two enums, naming button styles and label types.
 */
using Xamarin.Forms;

namespace TalraVio.ui
{
	public enum ButtonStyle {
		Regular, Icon
	}

	public enum LabelType {
		Title, Subtitle, Regular, Bold
	}
}
