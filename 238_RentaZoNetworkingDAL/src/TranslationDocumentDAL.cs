namespace RentaZo.Networking.DAL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Data.Common;
	using System.Data.SqlClient;
	using RentaZo.Translation.ServerDB;
	using RentaZo.Translation2SQL;
	using RentaZo.Translation;
	using RentaZo.Common;
	using RentaZo.Common.Data;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Loads and saves translation documents on a rentaZo web server
	/// </summary>
	public static partial class TranslationDocumentDAL
	{
		/// <summary>
		/// One shared SQL Server factory is handed to every serialiser call in this class.
		/// </summary>
		private static DbProviderFactory sqlProvider = SqlClientFactory.Instance;

		/// <summary>
		/// Returns the document ID with a specified name in a project, or -1 if that document does not exist.
		/// </summary>
		/// <param name="serverProjectGuid">rentaZo Server project Guid</param>
		/// <param name="docName">Name of the document</param>
		/// <param name="targetLangCode">Target langauge code</param>
		/// <returns>The document ID exactly matching the specified name and target language, or -1.</returns>
		public static int GetDocumentID(Guid serverProjectGuid, string docName, string targetLangCode)
		{
			using (ConnectionScope scope = new ConnectionScope())
			{
				return Translation2SQLSerialiser.GetDocumentID(
					sqlProvider, 
					scope.Connection, 
					docName,
					serverProjectGuid,
					targetLangCode);
			}
		}

		/// <summary>
		/// Returns whether the document is in the specified project.
		/// </summary>
		/// <param name="serverProjectGuid">rentaZo Server project Guid</param>
		/// <param name="documentGuid">Guid of the document</param>
		/// <returns>True, if the document is in the project, false otherwise.</returns>
		public static bool DocumentExitsWithinProject(Guid serverProjectGuid, Guid documentGuid)
		{
			using (RentaZoServerDtx context = RentaZoServerDtx.CreateForSelect())
			{
				// A GUID that exists only in another project yields false.
				return context.Documents.Any(
					d => d.ProjectGuid == serverProjectGuid &&
					     d.DocumentGuid == documentGuid);
			}
		}

		/// <summary>
		/// Gets the GUID of the specified document.
		/// </summary>
		/// <param name="serverProjectGuid">GUID of the project.</param>
		/// <param name="docName">Name of the document to find.</param>
		/// <param name="targetLangCode">Target language of the document to find.</param>
		/// <returns>The GUID.</returns>
		public static Guid TmpGetDocumentGuid(Guid serverProjectGuid, string docName, string targetLangCode)
		{
			using (RentaZoServerDtx context = RentaZoServerDtx.CreateForSelect())
			{
				// Single throws when no document matches, or when several share the name and
				// target language in the project.
				return context.Documents.Where(
					d => d.ProjectGuid == serverProjectGuid &&
					     d.Name == docName &&
					     d.TargetLang == targetLangCode).
					Select(d => d.DocumentGuid).Single();
			}
		}

		/// <summary>
		/// Removes a translation document given by a specified <paramref name="documentGuid"/> 
		/// from a server project given by <paramref name="serverProjectGuid"/>.
		/// </summary>
		/// <param name="serverProjectGuid">rentaZo Server project Guid</param>
		/// <param name="documentGuid">Guid of the document to remove</param>
		public static void RemoveDocument(Guid serverProjectGuid, Guid documentGuid)
		{
			using (ConnectionScope scope = new ConnectionScope())
			{
				Translation2SQLSerialiser.RemoveDocumentOnServer(
					sqlProvider,
					scope.Connection,
					serverProjectGuid,
					documentGuid);
			}
		}

		/// <summary>
		/// Removes a translation document given by a specified <paramref name="documentGuid"/> 
		/// from a server project given by <paramref name="serverProjectGuid"/>.
		/// </summary>
		/// <param name="serverProjectGuid">rentaZo Server project Guid</param>
		/// <param name="documentGuid">Guid of the document to remove</param>
		/// <param name="transactionScope">Transaction and connection scope to use.</param>
		public static void RemoveDocument(Guid serverProjectGuid, Guid documentGuid, TransactionAndConnectionScope transactionScope)
		{
			// This overload uses the caller's connection and neither opens nor completes a
			// transaction itself.
			Translation2SQLSerialiser.RemoveDocumentOnServer(
				sqlProvider, 
				transactionScope.Connection, 
				serverProjectGuid, 
				documentGuid);
		}

		/// <summary>
		/// Loads a translation document from a rentaZo WCF server.
		/// </summary>
		/// <param name="serverProjectGuid">GUID of the rentaZo server project</param>
		/// <param name="documentGuid">Guid of the translation document to load</param>
		/// <returns>The loaded translation document</returns>
		public static TranslationDocData Load(Guid serverProjectGuid, Guid documentGuid)
		{
			using (ConnectionScope scope = new ConnectionScope())
			{
				return Translation2SQLSerialiser.LoadOnServer(
					sqlProvider,
					scope.Connection,
					serverProjectGuid,
					documentGuid);
			}
		}

		/// <summary>
		/// Saves a translation document, as part of a server project, to a rentaZo webserver.
		/// </summary>
		/// <param name="data">Data of the translation document to save</param>
		/// <param name="serverProjectGuid">GUID of the rentaZo server project</param>
		public static void Save(TranslationDocData data, Guid serverProjectGuid, string docName)
		{
			// Passing null makes the overload open and dispose its own connection.
			Save(data, serverProjectGuid, docName, null);
		}

		/// <summary>
		/// Saves a translation document, as part of a server project, to a rentaZo webserver.
		/// </summary>
		/// <param name="data">Data of the translation document to save</param>
		/// <param name="serverProjectGuid">GUID of the rentaZo server project</param>
		/// <param name="transactionScope">Transaction and connection.</param>
		public static void Save(TranslationDocData data, Guid serverProjectGuid, string docName, ITransactionAndConnectionScope transactionScope)
		{
			// A private connection is opened only when the caller supplies no transaction scope. A
			// caller's scope is left open for the caller to complete and dispose.
			ConnectionScope scope = null;
			if (transactionScope == null)
			{
				scope = new ConnectionScope();
			}

			try
			{
				DBSerialiserParams DBParams = new DBSerialiserParams();
				DBParams.factory = sqlProvider;
				DBParams.DBName = docName;
				if (transactionScope == null)
				{
					DBParams.connection = scope.Connection;
				}
				else
				{
					DBParams.connection = transactionScope.Connection;
					DBParams.dontStartTransaction = true;
				}

				// The document name and project are stamped into the data, and the data is flagged
				// as server-side, before it is serialised.
				data.SetOnlineData("", docName, serverProjectGuid);
				data.IsServerSideData = true;
				Translation2SQLSerialiser.Save(ref DBParams, data, docName, serverProjectGuid);
			}
			finally
			{
				// Only the scope created here is disposed.
				if (scope != null)
				{
					scope.Dispose();
				}
			}
		}

		/// <summary>
		/// Saves a specified series of rows in a document.
		/// </summary>
		/// <param name="data">The translation document data in rentaZo format.</param>
		/// <param name="serverProjectGuid">GUID of the project on the rentaZo server.</param>
		/// <param name="docName">Human readable name of the document.</param>
		/// <param name="destFromIdx">Index of the first row to save.</param>
		/// <param name="sourceLength">Number of rows coming from the local source list to save.</param>
		/// <param name="overwritelength">Destination length in rows.</param>
		/// <param name="sourceFormIdx">Source index; may be -1 to indicate that there is no source list.</param>
		/// <param name="userIsProofreader">If false, we won't change the Proofread state of the rows. Must be set to false for translators.</param>
		public static void SaveRows(TranslationDocData data, Guid serverProjectGuid, string docName, int destFromIdx, int sourceLength, int overwritelength, int sourceFormIdx, bool userIsProofreader)
		{
			// Passing null makes the overload open and dispose its own connection.
			SaveRows(data, serverProjectGuid, docName, destFromIdx, sourceLength, overwritelength, sourceFormIdx, userIsProofreader, null);
		}

		/// <summary>
		/// Saves a specified series of rows in a document.
		/// </summary>
		/// <param name="data">The translation document data in rentaZo format.</param>
		/// <param name="serverProjectGuid">GUID of the project on the rentaZo server.</param>
		/// <param name="docName">Human readable name of the document.</param>
		/// <param name="destFromIdx">Index of the first row to save.</param>
		/// <param name="sourceLength">Number of rows coming from the local source list to save.</param>
		/// <param name="overwritelength">Destination length in rows.</param>
		/// <param name="sourceFormIdx">Source index; may be -1 to indicate that there is no source list.</param>
		/// <param name="userIsProofreader">If false, we won't change the Proofread state of the rows. Must be set to false for translators.</param>
		/// <param name="transactionScope">Transaction context to use. Can be null.</param>
		public static void SaveRows(TranslationDocData data, Guid serverProjectGuid, string docName, int destFromIdx, int sourceLength, int overwritelength, int sourceFormIdx, bool userIsProofreader, TransactionAndConnectionScope transactionScope)
		{
			// The same ownership rule applies as in Save: only a scope created here is disposed,
			// in the finally block.
			ConnectionScope scope = null;
			if (transactionScope == null)
			{
				scope = new ConnectionScope();
			}
			try
			{
				DBSerialiserParams DBParams = new DBSerialiserParams();
				DBParams.factory = sqlProvider;
				if (transactionScope == null)
				{
					DBParams.connection = scope.Connection;
				}
				else
				{
					DBParams.connection = transactionScope.Connection;
					DBParams.dontStartTransaction = true;
				}
				DBParams.DBName = docName;
				// With false, the serialiser is told not to change the Proofread state of the
				// rows, which is required for translators.
				DBParams.UserIsProofreader = userIsProofreader;
				Translation2SQLSerialiser.SaveRows(ref DBParams, data, docName, serverProjectGuid, destFromIdx, sourceLength, overwritelength, sourceFormIdx);
			}
			finally
			{
				if (scope != null)
				{
					scope.Dispose();
				}
			}
		}

		/// <summary>
		/// Updates the status of a document on the rentaZo server.
		/// </summary>
		/// <param name="serverProjectGuid">GUID of the rentaZo project.</param>
		/// <param name="data">Data of the translation document to update. The method will look up the connection string and document guid from this data.</param>
		/// <param name="documentStatus">The new status of the document</param>
		/// <exception cref="InvalidOperationException">If the update fails because the <paramref name="documentStatus"/> is Finished,
		/// and there are unconfirmed rows in the document.</exception>
		public static void ChangeDocumentStatus(Guid serverProjectGuid, TranslationDocData data, DocumentStatus documentStatus)
		{
			Guid serverDocumentGuid = data.DocumentGuid;
			// An empty GUID is rejected before any connection is opened.
			if (serverDocumentGuid == Guid.Empty)
				throw new Exception("Invalid document Guid in TranslationDocData.");

			using (TransactionAndConnectionScope transactionScope = new TransactionAndConnectionScope())
			{
				DbCommand myCommand = null;

				DBSerialiserParams DBParams = new DBSerialiserParams();
				DBParams.factory = sqlProvider;
				DBParams.connection = transactionScope.Connection;
				// dontStartTransaction is set whenever an outer scope supplies the connection, as
				// in Save and SaveRows.
				DBParams.dontStartTransaction = true;

				// Any status other than InProgress, not only Finished, needs every row confirmed.
				// For example, ConfirmedCount 98 and NumOfRows 100 throws, while 100 of 100
				// passes.
				if (documentStatus != DocumentStatus.InProgress)
				{
					DbDataReader reader = null;
					myCommand = sqlProvider.CreateCommand();
					myCommand.Connection = transactionScope.Connection;
					myCommand.CommandText =
						"SELECT ConfirmedCount, NumOfRows FROM Document WHERE ProjectGuid=@ProjectGuid AND DocumentGuid=@DocumentGuid";
					AddParameter(myCommand, "@ProjectGuid", serverProjectGuid);
					AddParameter(myCommand, "@DocumentGuid", serverDocumentGuid);
					reader = myCommand.ExecuteReader();
					try
					{
					// At most the first row is read. The project and document GUID pair is
					// expected to identify one document.
					if (reader.Read())
					{
						int confirmedCount = reader.GetInt32(0);
						int numOfRows = reader.GetInt32(1);
						if (confirmedCount < numOfRows)
						{
							throw new InvalidOperationException("Cannot deliver document, there are unconfirmed segments.");
						}
					}
					else
					{
						// No Document row for this project and GUID means the document is gone, so
						// the status is never written.
						ThrowDocumentDeletedException(serverDocumentGuid);
					}
					}
					finally
					{
						reader.Close();
						myCommand.Dispose();
					}
				}

				// The update runs only after the confirmation check has passed, and on the same
				// transaction connection, so both steps see the same row.
				myCommand = sqlProvider.CreateCommand();
				myCommand.Connection = transactionScope.Connection;
				myCommand.CommandText =
					"UPDATE Document " +
					"SET DocumentStatus=@DocumentStatus " +
					"WHERE  ProjectGuid=@ProjectGuid AND DocumentGuid=@DocumentGuid";
				// The enum goes to the database as its numeric value narrowed to byte.
				AddParameter(myCommand, "@DocumentStatus", (byte)documentStatus);
				AddParameter(myCommand, "@ProjectGuid", serverProjectGuid);
				AddParameter(myCommand, "@DocumentGuid", serverDocumentGuid);

				myCommand.ExecuteNonQuery();
				myCommand.Dispose();

				// The header save uses the same connection, and the revision date it returns is
				// written back into the caller's data.
				data.RentaZoRevisionDate = Translation2SQLSerialiser.SaveDocHeaderOnServer(
					ref DBParams,
					ref data,
					serverProjectGuid);

				// This is reached only if every step above succeeded. Any exception leaves the
				// scope without CompleteTran.
				transactionScope.CompleteTran();
			}
		}

		/// <summary>
		/// Adds a named parameter with the specified value to a command.
		/// </summary>
		/// <param name="command">The command to extend.</param>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value of the parameter.</param>
		private static void AddParameter(DbCommand command, string name, object value)
		{
			DbParameter parameter = command.CreateParameter();
			parameter.ParameterName = name;
			parameter.Value = value;
			command.Parameters.Add(parameter);
		}

		public static void GetDocumentStatusesInProject(
			Guid serverProjectGuid,
			out int translationInProgress,
			out int translationFinished,
			out int proofreadingFinished)
		{
			// -1 marks "no row returned" by the procedure. Passing (-1, -1, -1) on to
			// GetProjectStatus yields ProofreadingFinished.
			translationInProgress = translationFinished = proofreadingFinished = -1;

			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "dbo.GetDocumentStatusesInProject";
			cmd.CommandType = System.Data.CommandType.StoredProcedure;

			using (ConnectionScope scope = new ConnectionScope())
			{
				cmd.Connection = scope.Connection;
				SqlParameter sqlParam = cmd.Parameters.Add("@ServerProjectGuid", System.Data.SqlDbType.UniqueIdentifier);
				sqlParam.Value = serverProjectGuid;

				SqlDataReader rdr = cmd.ExecuteReader();
				if (rdr.Read())
				{
					translationInProgress = rdr.GetInt32(0);
					translationFinished = rdr.GetInt32(1);
					proofreadingFinished = rdr.GetInt32(2);
				}
				// Call Close when done reading.
				rdr.Close();
			}
		}

		public static DocumentStatus GetProjectStatus(int translationInProgress, int translationFinished, int proofreadingFinished)
		{
			// The checks run in priority order: any document in progress makes the whole project
			// InProgress. For example, (0, 3, 5) gives TranslationFinished, and (0, 0, 0) gives
			// ProofreadingFinished. proofreadingFinished is never consulted.
			if (translationInProgress > 0)
			{
				return DocumentStatus.InProgress;
			}
			else if (translationFinished > 0)
			{
				return DocumentStatus.TranslationFinished;
			}
			else
			{
				return DocumentStatus.ProofreadingFinished;
			}
		}

		/// <summary>
		/// Returns a list of all the documents on a SQL server.
		/// </summary>
		/// <returns>The list of documents</returns>
		public static List<SQLDocumentTableEntry> GetDocumentList()
		{
			using (ConnectionScope scope = new ConnectionScope())
			{
				return Translation2SQLSerialiser.GetDocumentList(
					sqlProvider,
					scope.Connection);
			}
		}

		/// <summary>
		/// Returns a list of segments from a particular document.
		/// </summary>
		/// <param name="DocIdx">Id of the document whose segments are requested.</param>
		/// <returns>A list of all segments.</returns>
		public static List<SQLDocumentRowTableEntry> GetSegmentList(int DocIdx)
		{
			using (ConnectionScope scope = new ConnectionScope())
			{
				return Translation2SQLSerialiser.GetSegmentList(
					sqlProvider,
					scope.Connection, 
					DocIdx);
			}
		}

		/// <summary>
		/// Gets the name of the document, and the target language of the specified document.
		/// </summary>
		/// <param name="serverProjectGuid">Project GUID</param>
		/// <param name="documentGuid">GUID of the document whose parameters are returned</param>
		/// <param name="docName">out Name of the document.</param>
		/// <param name="targetLangCode">out Target language of the document.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public static void GetMainDocParams(Guid serverProjectGuid, Guid documentGuid, out string docName, out string targetLangCode)
		{
			try
			{
				using (RentaZoServerDtx context = RentaZoServerDtx.CreateForSelect())
				{
					// Both GUIDs must match, so a document from another project is treated like a
					// missing one.
					var result = context.Documents.Where(d => d.DocumentGuid == documentGuid &&
							 d.ProjectGuid == serverProjectGuid).
						Select(d => new { Name = d.Name, TargetLang = d.TargetLang }).Single();
					docName = result.Name;
					targetLangCode = result.TargetLang;
				}
			}
			catch (InvalidOperationException)
			{
				// Single throws InvalidOperationException for zero or several matches, and both
				// cases are reported as a deleted document. The rethrow keeps the method from
				// completing without assigning the out parameters, because the compiler cannot see
				// that the call above throws.
				ThrowDocumentDeletedException(documentGuid);
				throw;
			}
		}

		/// <summary>
		/// Checks whether the document is assigned to the specified user.
		/// </summary>
		/// <param name="serverProjectGuid">The GUID of the rentaZo project</param>
		/// <param name="documentGuid">The GUID of the document to check.</param>
		/// <param name="userGuid">GUID of the user to check.</param>
		/// <returns>True, if the specified document is assigned to the specified user for a task in the specified project.</returns>
		public static bool IsDocumentAssignedToUserWithinProject(Guid serverProjectGuid, Guid documentGuid, Guid userGuid)
		{
			using (RentaZoServerDtx context = RentaZoServerDtx.CreateForSelect())
			{
				// Holding any one of the three roles, translator or either reviewer, counts as
				// assigned.
				return context.Documents.Any(d => 
					d.ProjectGuid == serverProjectGuid &&
					d.DocumentGuid == documentGuid &&
					(d.TranslatorID == userGuid || 
					 d.Reviewer1ID == userGuid ||
					 d.Reviewer2ID == userGuid));
			}
		}

		/// <summary>
		/// Gets the status of the document, as stored in the DB.
		/// </summary>
		/// <param name="serverProjectGuid">GUID of the project the document should reside in</param>
		/// <param name="documentGuid">GUID of the document</param>
		/// <returns>The status.</returns>
		public static DocumentStatus GetDocumentStatus(Guid serverProjectGuid, Guid documentGuid)
		{
			try
			{
				using (RentaZoServerDtx context = RentaZoServerDtx.CreateForSelect())
				{
					// Besides a missing or duplicated row, a null DocumentStatus also throws
					// InvalidOperationException through .Value. That case is reported as a deleted
					// document as well.
					return (DocumentStatus)(context.Documents.Where(d => d.DocumentGuid == documentGuid &&
							 d.ProjectGuid == serverProjectGuid).
						Select(d => d.DocumentStatus).Single().Value);
				}
			}
			catch (InvalidOperationException)
			{
				// The rethrow preserves the original exception if the call above returns, and it
				// gives the compiler a path that does not fall through without a return value.
				ThrowDocumentDeletedException(documentGuid);
				throw;
			}
		}

		/// <summary>
		/// Throws a standard "document deleted" exception. Used internally a lot.
		/// </summary>
		/// <param name="documentGuid">GUID of the document that is not there anymore.</param>
		public static void ThrowDocumentDeletedException(Guid documentGuid)
		{
			Translation2SQLSerialiser.ThrowDocumentDeletedException();
		}

	}
}
