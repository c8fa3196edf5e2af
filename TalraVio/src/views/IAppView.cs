using System.Collections.Generic;

namespace TalraVio.views
{
	/// <summary>
	/// A screen that is told when shown and can report its name and parameters.
	/// </summary>
	public interface IAppView
	{
		/// <summary>
		/// Called each time the view becomes visible.
		/// </summary>
		void OnShow ();

		/// <summary>
		/// Gets the view name and parms, to be used
		/// in the info.plist file.
		/// </summary>
		/// <returns><c>true</c>, if view name and parms was gotten, <c>false</c> otherwise.</returns>
		/// <param name="viewName">View name.</param>
		/// <param name="parms">Parms.</param>
		bool GetViewNameAndParms (out string viewName, out Dictionary<string, string> parms);
	}
}
