/*
 * Provides Android versions of small utilities the shared code asks for: removing accent marks,
 * measuring the screen in density-independent units, and reading and writing text files in the
 * app's personal folder. LoadFile and SaveFile both use FilePath, so a file saved under a name is
 * found again by that same name.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TalraVio.core;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(TalraVio.Droid.Services.UtilityService))]

namespace TalraVio.Droid.Services
{
    /// <summary>
    /// The platform utilities on Android: files live in the app's personal folder.
    /// </summary>
    public class UtilityService : IUtilityService
    {
        /// <summary>
        /// FormD splits accented letters into a base letter plus combining marks; those marks are
        /// dropped and the rest recomposed, so "São" becomes "Sao". Letters with no decomposition,
        /// such as ø, stay as they are.
        /// </summary>
        public string RemoveDiacritics(string text)
        {
            var marksDropped = text.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return string.Concat(marksDropped).Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// The display's size in density-independent pixels.
        /// </summary>
        public Size GetScreenSize()
        {
            var metrics = Android.App.Application.Context.Resources.DisplayMetrics;
            // Pixels are divided by density: 1080 × 1920 pixels at density 3 gives 360 × 640.
            return new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
        }

        public string LoadFile(string filename)
        {
            var path = FilePath(filename);
            // A missing file gives null instead of an exception.
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public void SaveFile(string filename, string text)
        {
            // Overwrites any existing file of the same name.
            File.WriteAllText(FilePath(filename), text);
        }

        static string FilePath(string filename)
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), filename);
        }
    }
}
