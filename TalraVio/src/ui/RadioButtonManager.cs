using Xamarin.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace TalraVio.ui
{
	/// <summary>
	/// Keeps at most one registered RadioButton checked, and checks the first one if none is.
	/// </summary>
	public class RadioButtonManager
	{
		List<RadioButton> radios = new List<RadioButton>();

		public RadioButtonManager ()
		{
		}

		/// <summary>
		/// Registers a RadioButton and ensures that one and no more than one
		/// RadioButton in this RadioButtonManager will be enabled.
		/// </summary>
		/// <param name="rb">The RadioButton to be registered.</param>
		public void AddRadioButton (RadioButton rb)
		{
			// If the new button is checked it wins and all earlier ones are cleared; otherwise it
			// is checked only when no earlier one was.
			bool enabled = rb.Checked;
			foreach (var r in radios) {
				if (enabled) {
					r.Checked = false;
				} else if (r.Checked) {
					enabled = true;
				}
			}
			if (!enabled) {
				rb.Checked = true;
			}

			radios.Add (rb);
			rb.PropertyChanged += Radio_PropertyChanged;
		}

		void Radio_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// Unchecking a button does nothing here, so clearing the checked one can leave none
			// selected.
			if (e.PropertyName == "Checked") {
				var changedRadio = (RadioButton)sender;
				if (changedRadio.Checked) {
					foreach (var radio in radios) {
						if (radio != changedRadio) {
							radio.Checked = false;
						}
					}
				}
			}
		}
	}
}
