using Xamarin.Forms;

namespace TalraVio.core
{
	/// <summary>
	/// Utility class to use when NuGet don't have it for the platform.
	/// </summary>
	public interface IUtilityService
	{
		/// <summary>
		/// Removes the diacritics from the text.
		/// </summary>
		/// <returns>The text without diacritics.</returns>
		string RemoveDiacritics(string text);

		/// <summary>
		/// Gets the screen size.
		/// </summary>
		/// <returns>The screen size.</returns>
		Size GetScreenSize ();

		/// <summary>
		/// Loads a file from the Documents folder.
		/// </summary>
		/// <returns>The file contents.</returns>
		/// <param name="filename">Filename.</param>
		string LoadFile (string filename);

		/// <summary>
		/// Saves the file to the Documents folder.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="text">Text to save.</param>
		void SaveFile (string filename, string text);
	}
}
