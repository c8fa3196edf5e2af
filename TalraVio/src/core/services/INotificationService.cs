namespace TalraVio.core.services
{
	/// <summary>
	/// Certain operations are platform-specific in PCL architectures, such as
	/// notifications, where the notification interface varies among various
	/// platforms.
	/// </summary>
	public interface INotificationService
	{
		/// <summary>
		/// Subscribe the device to receive notifications for a channel of the given name.
		/// </summary>
		/// <param name="name">Channel name.</param>
		void SubscribeToChannel(string name);

		/// <summary>
		/// Unsubscribe the device from receiving push notifications on the specified channel.
		/// </summary>
		/// <param name="name">Channel name.</param>
		void UnsubscribeChannel(string name);
	}
}
