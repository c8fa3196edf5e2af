/*
 * Resolves the platform's IAnalyticsService through DependencyService on every access, without
 * caching it.
 */
using Xamarin.Forms;

namespace TalraVio.core.services
{
	/// <summary>
	/// Analytics service.
	/// </summary>
	class AnalyticsService
	{
		public static IAnalyticsService Inst {
			get {
				return DependencyService.Get<IAnalyticsService> ();
			}
		}
	}
}
