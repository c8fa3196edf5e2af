using System.Collections.Generic;

namespace TalraVio.core.services
{
	/// <summary>
	/// Defines an analytics service methods. The actual
	/// Analytics implementations must implement this
	/// interface.
	/// </summary>
	public interface IAnalyticsService
	{
		/// <summary>
		/// Logs an analytics event using the given dictionary of arguments.
		/// </summary>
		/// <param name="evt">The event name.</param>
		/// <param name="args">A dictionary of arguments to the event.</param>
		void LogEvent (string evt, Dictionary<string, string> args);
	}
}
