using Xamarin.Forms;

namespace TalraVio.ui
{
	/// <summary>
	/// Single Image, for quiz upper corner
	/// </summary>
	public class QuizImage : Image
	{
		public QuizImage ()
		{
		}
	}
}
