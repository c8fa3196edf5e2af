/*
 * Content view holding gradient settings: start and end colors plus start and end points, which
 * the constructor sets to 0 and 1.
 */
using Xamarin.Forms;

namespace TalraVio.ui
{
    public class GradientView : ContentView
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }

        public float StartPoint { get; set; }
        public float EndPoint { get; set; }

        public GradientView()
        {
            StartPoint = 0f;
            EndPoint = 1f;
        }
    }
}
