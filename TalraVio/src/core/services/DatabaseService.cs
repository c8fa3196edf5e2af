using Xamarin.Forms;

namespace TalraVio.core.services
{
	/// <summary>
	/// Callback of query operation.
	/// </summary>
	/// <typeparam name="T">The model's type.</typeparam>
	public delegate void DatabaseQueryResult<T> (T result, bool hasErrors) where T : class;

	/// <summary>
	/// Access the database server.
	/// </summary>
	public class DatabaseService
	{
        private static IDatabaseService inst;

        /// <summary>
        /// Cached after the first lookup; a null lookup is retried on the next access.
        /// Session.LoginAnonymously and Init look up the service directly instead.
        /// </summary>
        public static IDatabaseService Instance {
            get {
                if (inst == null) {
                    inst = DependencyService.Get<IDatabaseService>();
                }
                return inst;
            }
        }
	}
}
