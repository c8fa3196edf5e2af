namespace TalraVio.core.services
{
    /// <summary>
    /// Access various database nodes.
    /// </summary>
    public interface IDatabaseService
    {
		/// <summary>
		/// Query a specific endpoint in the BravaRen API.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="callback">Callback.</param>
		/// <typeparam name="T">Return data as this class.</typeparam>
		void Query<T> (string path, DatabaseQueryResult<T> callback) where T : class;

		/// <summary>
		/// Update the specified path with the object graph. Firebase automatically
		/// detects base types and objects, so you can update normal classes that
		/// are never derived from other database types like PostResource.
		/// </summary>
		/// <param name="path">The path to update ($prefix automatically included)</param>
		/// <param name="graph">Object graph to update.</param>
		/// <typeparam name="T">Object type to update in the database.</typeparam>
		void Update<T> (string path, T graph);
    }
}
