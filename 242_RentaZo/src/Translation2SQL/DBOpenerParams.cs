/*
 * Groups the database factory, connection, transaction, change and undo logs and save flags into
 * one struct, whose CreateCommand builds commands bound to that connection and transaction, and
 * defines a serialisable report holding an update result and committed, uncommitted and response
 * segment counts.
 */
using System;
using System.Data.Common;
using RentaZo.Networking.Common.ServerProject.DocumentSync;

namespace RentaZo.Translation2SQL
{
	public struct DBSerialiserParams
	{
		public DbProviderFactory factory;
		public DbConnection connection;
		public DbTransaction myTransaction;
		public bool dontStartTransaction;
		public string DBName;
		public ClientDocumentChanges changeLog;
		public ServerDocumentChanges undoLog;
		public bool SavingView;
		public bool UserIsProofreader;

		// Create a command, and set the transaction and the connection.
		public DbCommand CreateCommand()
		{
			DbCommand result = factory.CreateCommand();
			result.Connection = connection;
			result.Transaction = myTransaction;
			return result;
		}
	}

	[System.Serializable()]
	public class DocServerReport
	{
		public DocUpdateResult updateResult;
		public int numOfCommitedSegments;
		public int numOfUncommitedSegments;
		public int numOfResponseSegments;
	}
}
