/*
 * Resolves the platform INotificationService anew on every access to Instance, without caching it.
 */
using TalraVio.core.services;
using Xamarin.Forms;

namespace TalraVio.core.services
{
	class NotificationService
	{
		public static INotificationService Instance {
			get {
				return DependencyService.Get<INotificationService> ();
			}
		}
	}
}
