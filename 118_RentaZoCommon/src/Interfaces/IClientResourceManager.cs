namespace RentaZo.Common.Interfaces
	{
	using RentaZo.Common;

	/// <summary>
	/// The result of a save operation.
	/// </summary>
	public enum SaveResult
		{
		/// <summary>
		/// (Azt mondja) mentve van és tiszta.
		/// </summary>
		SavedClean = 0,
		/// <summary>
		/// (Azt mondja) mentve van és mások is irkáltak bele meg lementének előtted.
		/// </summary>
		SaveOtherUsersAlsoChanged = 1,
		/// <summary>
		/// The names the client resource manager's callers (147) use for the two above.
		/// </summary>
		Nothing = SavedClean,
		DataChangedByOthersGetLatestNeeded = SaveOtherUsersAlsoChanged,
		// 022's IgnoreListController: saved and clean.
		Saved = SavedClean,
		/// <summary>
		/// Saved under a new version of the resource.
		/// </summary>
		VersionUpDone = 2,
		/// <summary>
		/// Others changed the data before this save was committed.
		/// </summary>
		ChangedBeforeCommit = 3,
		}


	/// <summary>
	/// Az IClientResourceManager interface.
	/// </summary>
	public interface IClientResourceManager
		{
		/// <summary>
		/// Opens a resource.
		/// </summary>
		/// <param name="urlOfServer">Server URL.</param>
		/// <param name="resourceTypeName">Resource type.</param>
		/// <param name="resourceGuid">Resource GUID.</param>
		void OpenResource ( string urlOfServer, string resourceTypeName, System.Guid resourceGuid );
		/// <summary>
		/// Closes a resource.
		/// </summary>
		/// <param name="urlOfServer">Server URL.</param>
		/// <param name="resourceGuid">Resource GUID.</param>
		void CloseResource ( string urlOfServer, System.Guid resourceGuid );
		/// <summary>
		/// Saves the data of a resource.
		/// </summary>
		/// <param name="urlOfServer">Server URL.</param>
		/// <param name="resourceTypeName">Resource type.</param>
		/// <param name="resourceGuid">Resource GUID.</param>
		/// <param name="dataWithTimestamp">Data to be stored with timestamp.</param>
		/// <returns>The result of the save.</returns>
		SaveResult SaveData ( string urlOfServer, string resourceTypeName, System.Guid resourceGuid, IDataWithTimestamp dataWithTimestamp );
		/// <summary>
		/// Gets the data of a resource.
		/// </summary>
		/// <param name="urlOfServer">Server URL.</param>
		/// <param name="resourceTypeName">Resource type.</param>
		/// <param name="resourceGuid">REsource GUID.</param>
		/// <returns>The data with its timestamp.</returns>
		IDataWithTimestamp GetData ( string urlOfServer, string resourceTypeName, System.Guid resourceGuid );

		/// <summary>
		/// Gets the timestamp of the data of a resource.
		/// </summary>
		/// <param name="urlOfServer">Server URL.</param>
		/// <param name="resourceTypeName">Resource type.</param>
		/// <param name="resourceGuid">Resource GUID.</param>
		/// <returns>The timestamp of the data.</returns>
		System.DateTime GetDataTimeStamp ( string urlOfServer, string resourceTypeName, System.Guid resourceGuid ); // used for locking to tell whether someone has changed the locked data in the meantime

		/// <summary>
		/// Gets the latest version of a resource asynchronously.
		/// </summary>
		/// <param name="urlOfServer">Server URL.</param>
		/// <param name="resourceTypeName">Resource type.</param>
		/// <param name="resourceGuid">Resource GUID.</param>
		/// <param name="isForced">Force to get the latest.</param>
		void GetLatestAsync ( string urlOfServer, string resourceTypeName, System.Guid resourceGuid, bool isForced );
		/// <summary>
		/// Tells whether a newer version of the data is available.
		/// </summary>
		/// <param name="urlOfServer">Server URL.</param>
		/// <param name="resourceGuid">Resource GUID.</param>
		/// <param name="originalTimeStamp">Original timesamp.</param>
		/// <returns><c>true</c> when a newer version is available, otherwise <c>false</c>.</returns>
		bool IsNewVersionOfDataAvailable ( string urlOfServer, System.Guid resourceGuid, System.DateTime originalTimeStamp );
		/// <summary>
		/// Marks a resource for getting the latest version.
		/// </summary>
		/// <param name="urlOfServer">Server URL.</param>
		/// <param name="resourceTypeName">Resource type.</param>
		/// <param name="resourceGuid">Resource GUID.</param>
		void MarkResourceForGetLatestAll ( string urlOfServer, string resourceTypeName, System.Guid resourceGuid ); // getting the latest for an entire resource if the server has a newer version
		}
	}
