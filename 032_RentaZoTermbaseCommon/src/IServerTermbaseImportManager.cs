using System;
using System.ServiceModel;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// All import operations related to optimized glossary import.
	/// Exports are not here, because they are geared at read-only access.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IServerTermbaseImportManager
	{
		/// <summary>
		/// Poor man's controlled access. 
		/// </summary>
		/// <param name="tbGuid"></param>
		/// <returns>Session ID if successful, Guid.Empty if server busy with something.</returns>
		[OperationContract]
		Guid BeginImport(Guid tbGuid);

		/// <summary>
		/// Releases controlled access to the given TB.
		/// </summary>
		/// <param name="sessionId"></param>
		[OperationContract]
		void EndImport(Guid sessionId);

		/// <summary>
		/// Imports entries in a zipped form.
		/// </summary>
		/// <param name="sessionId">Session ID to perform import with.</param>
		/// <param name="zipFile">Zip file containing the entries.</param>
		[OperationContract]
		void ImportAddOrSetEntriesZipped(Guid sessionId, byte[] zipFile);

		/// <summary>
		/// Updates a termbase on the server.
		/// </summary>
		/// <param name="sessionId">Session ID.</param>
		/// <param name="info">Termbase info.</param>
		[OperationContract]
		void UpdateTb(Guid sessionId, TBGlobalInfo info);

		/// <summary>
		/// Commits changes to the termbase. Closes the session, releases controlled access.
		/// </summary>
		/// <param name="sessionId">Session to commit.</param>
		[OperationContract]
		void ImportCommit(Guid sessionId);

		/// <summary>
		/// Cancel the current session, roll back all changes.
		/// </summary>
		/// <param name="sessionId">Session to cancel.</param>
		[OperationContract]
		void ImportCancel(Guid sessionId);
	}
}
