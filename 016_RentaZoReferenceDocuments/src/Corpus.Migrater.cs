using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Storage;

namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// The migration of a corpus of an older data version to the current one, for 018's LocalCorpusMigrator (written
	/// from it: no part holds it). The rows of each document are converted in place by the document migrater the
	/// factory gives for the corpus's data version and the document's type, with their preview files; the filter
	/// configuration stored with a document becomes its tag definition, an alignment's structural flag is taken from
	/// the converted rows; the older indexes are dropped and every document queued again for indexing; the corpus is
	/// then marked with the current data version.
	/// </summary>
	public sealed partial class Corpus
	{
		/// <summary>
		/// Makes the migrater of the corpus in the given folder; the corpus is opened when Migrate runs.
		/// </summary>
		public static ICorpusMigrater CreateMigrater(string path, ICorpusDocumentMigraterFactory documentMigraterFactory)
		{
			return new CorpusMigrater(path, documentMigraterFactory);
		}

		private void updateDocumentFilterConfig(SQLiteConnection conn, uint corpusDocumentId, byte[] tagDefinitionBytes)
		{
			using (SQLiteCommand cmd = createCommand(conn, "UpdateDocumentFilterConfig"))
			{
				cmd.Parameters["@filter_config"].Value = (object)tagDefinitionBytes ?? DBNull.Value;
				cmd.Parameters["@id"].Value = corpusDocumentId;
				cmd.ExecuteNonQuery();
			}
		}

		private void updateDocumentStructuralAlignment(SQLiteConnection conn, uint corpusDocumentId, bool structuralAlignment)
		{
			using (SQLiteCommand cmd = createCommand(conn, "UpdateStructuralAlignment"))
			{
				cmd.Parameters["@structural_alignment"].Value = structuralAlignment;
				cmd.Parameters["@id"].Value = corpusDocumentId;
				cmd.ExecuteNonQuery();
			}
		}

		private byte[] getDocumentFilterConfig(SQLiteConnection conn, uint corpusDocumentId)
		{
			using (SQLiteCommand cmd = createCommand(conn, "GetDocumentFilterConfig"))
			{
				cmd.Parameters["@id"].Value = corpusDocumentId;
				object value = cmd.ExecuteScalar();
				return value as byte[];
			}
		}

		private sealed class CorpusMigrater : ICorpusMigrater
		{
			private readonly string path;
			private readonly ICorpusDocumentMigraterFactory documentMigraterFactory;
			private readonly CorpusMigrationReport report = new CorpusMigrationReport();
			private Corpus corpus;
			private volatile bool cancelled;
			private volatile int currentProgress;

			public event MigrationStepChangedDelegate MigrationStepChanged;

			public CorpusMigrater(string path, ICorpusDocumentMigraterFactory documentMigraterFactory)
			{
				this.path = path;
				this.documentMigraterFactory = documentMigraterFactory;
			}

			/// <summary>
			/// The percentage of the documents done.
			/// </summary>
			public int CurrentProgress
			{
				get { return currentProgress; }
			}

			/// <summary>
			/// Stops the migration before the next document; the documents converted so far stay converted.
			/// </summary>
			public void Cancel()
			{
				cancelled = true;
			}

			public CorpusMigrationReport GetFinalReport()
			{
				return report;
			}

			public void Migrate()
			{
				try
				{
					onStep(CorpusMigrationStep.Prepare);
					// The older indexes hold the older segments: they are dropped, and every document is queued again below.
					string indexFolder = Path.Combine(path, indexSubFolderName);
					if (Directory.Exists(indexFolder))
						Directory.Delete(indexFolder, true);
					corpus = new Corpus(path, true);
					int dataVersion = corpus.properties.DataVersion;
					List<RefDocInfo> documents = corpus.ListDocuments(false);
					countDocuments(documents);
					if (cancelled)
					{
						report.CorpusMigrationResult = CorpusMigrationResult.Cancelled;
						return;
					}

					onStep(CorpusMigrationStep.MigrateDocument);
					List<RefDocInfo> migrated = new List<RefDocInfo>();
					for (int i = 0; i < documents.Count && !cancelled; i++)
					{
						if (migrateDocument(documents[i], dataVersion))
							migrated.Add(documents[i]);
						currentProgress = (i + 1) * 100 / documents.Count;
					}

					onStep(CorpusMigrationStep.UpdateIndexQueues);
					requeueDocuments(migrated);

					if (cancelled)
					{
						report.CorpusMigrationResult = CorpusMigrationResult.Cancelled;
						return;
					}

					onStep(CorpusMigrationStep.Finalizing);
					corpus.properties.DataVersion = Corpus.dataVersion;
					corpus.saveProperties();

					report.CorpusMigrationResult = report.DocMigrationErrors.Count == 0 ? CorpusMigrationResult.Success
						: migrated.Count == 0 && documents.Count != 0 ? CorpusMigrationResult.Failed
						: CorpusMigrationResult.PartialSuccess;
					onStep(CorpusMigrationStep.Finished);
				}
				catch (Exception ex)
				{
					Log.WriteError("Corpus migration failed: " + path, ex);
					report.CorpusMigrationResult = CorpusMigrationResult.Failed;
					report.FatalException = ex;
				}
			}

			public void Dispose()
			{
				if (corpus != null)
				{
					corpus.TryDisposeDirect();
					corpus = null;
				}
			}

			private void onStep(CorpusMigrationStep step)
			{
				if (MigrationStepChanged != null)
					MigrationStepChanged(step);
			}

			private void countDocuments(List<RefDocInfo> documents)
			{
				report.MonoLingDocCount = documents.Count(d => d.DocType == RefDocType.Monolingual);
				report.BiLingDocCount = documents.Count(d => d.DocType == RefDocType.Bilingual);
				report.AlignmentDocCount = documents.Count(d => d.DocType == RefDocType.Alignment);
				report.MonoLingDocsFailed = 0;
				report.MonoLingPreviewFailed = 0;
				report.BiLingDocsFailed = 0;
				report.BiLingPreviewFailed = 0;
				report.AlignmentDocsFailed = 0;
			}

			/// <summary>
			/// Converts the rows of one document in place (the same number of rows, each blob under its id), its
			/// preview files and its stored filter configuration; a failure is recorded in the report.
			/// </summary>
			private bool migrateDocument(RefDocInfo rdi, int dataVersion)
			{
				string legacyPreviewCopy = null;
				try
				{
					ICorpusDocumentMigrater documentMigrater = documentMigraterFactory.Create(dataVersion, rdi.DocType);
					uint storageDocId = corpus.getStorageDocumentId(rdi.CorpusId);
					CorpusBinaryRow[] legacyRows = corpus.storageService.RetrieveDocumentBinary(storageDocId);

					// The preview files stay in their folder: the older ones are converted from a copy.
					string previewFolder = null;
					if (rdi.DocType != RefDocType.Alignment)
					{
						previewFolder = corpus.getPreviewFolder(rdi.DocType, rdi.ID, false);
						if (Directory.Exists(previewFolder))
						{
							legacyPreviewCopy = IOHelper.GetUniqueSubfolder(TempPathHelper.GetTempPathC(), "cmp");
							IOHelper.RecursiveCopyDirectory(previewFolder, legacyPreviewCopy);
						}
					}

					Exception previewException;
					CorpusBinaryRow[] newRows = documentMigrater.Migrate(legacyRows, legacyPreviewCopy, previewFolder, out previewException,
						LanguageData.IsRTL(rdi.SourceLangCode), rdi.TargetLangCode != null && LanguageData.IsRTL(rdi.TargetLangCode));
					corpus.storageService.ReplaceDocumentBinary(storageDocId, legacyRows, newRows);
					report.SegmentsMigrated += newRows.Length;

					using (SQLiteConnection conn = new SQLiteConnection(corpus.connectionString, true))
					{
						conn.Open();
						corpus.updateDocumentFilterConfig(conn, rdi.CorpusId, documentMigrater.TagDefinitionFromFilterConfig(corpus.getDocumentFilterConfig(conn, rdi.CorpusId)));
						object structural = documentMigrater.GetDocProperty("StructuralAlignment");
						if (rdi.DocType == RefDocType.Alignment && structural is bool)
							corpus.updateDocumentStructuralAlignment(conn, rdi.CorpusId, (bool)structural);
					}

					if (previewException != null)
					{
						if (rdi.DocType == RefDocType.Monolingual)
							report.MonoLingPreviewFailed++;
						else
							report.BiLingPreviewFailed++;
						addError(rdi, previewException, false);
					}
					return true;
				}
				catch (Exception ex)
				{
					Log.WriteError("Corpus migration: document " + rdi.Name + " failed", ex);
					if (rdi.DocType == RefDocType.Monolingual)
						report.MonoLingDocsFailed++;
					else if (rdi.DocType == RefDocType.Bilingual)
						report.BiLingDocsFailed++;
					else
						report.AlignmentDocsFailed++;
					addError(rdi, ex, true);
					return false;
				}
				finally
				{
					if (legacyPreviewCopy != null && Directory.Exists(legacyPreviewCopy))
						Directory.Delete(legacyPreviewCopy, true);
				}
			}

			private void addError(RefDocInfo rdi, Exception ex, bool failedCompletely)
			{
				report.DocMigrationErrors.Add(new CorpusDocMigrationError
				{
					DocumentType = rdi.DocType,
					DocumentName = rdi.Name,
					DocumentGuid = rdi.ID,
					FailedCompletely = failedCompletely,
					Exception = ex
				});
			}

			/// <summary>
			/// Empties the index queues of the older rows and queues the converted rows of each document, with the
			/// contexts its document type gives, as adding a document does.
			/// </summary>
			private void requeueDocuments(List<RefDocInfo> migrated)
			{
				foreach (string queueTable in corpus.storageService.GetAllIndexQueueTables())
					corpus.storageService.RecreateIndexQueue(queueTable);

				foreach (RefDocInfo rdi in migrated)
				{
					uint storageDocId = corpus.getStorageDocumentId(rdi.CorpusId);
					DocumentRow[] rows = corpus.storageService.RetrieveDocument(storageDocId);
					StorageService.IStorageContextProvider contexts;
					if (rdi.DocType == RefDocType.Monolingual)
						contexts = new DocumentAdder.MonoLingContextProvider(rows.Select(r => new MonoLingRowData(r)).ToList());
					else if (rdi.DocType == RefDocType.Bilingual)
						contexts = new DocumentAdder.BiLingContextProvider(rows.Select(r => new BiLingRowData(r)).ToList());
					else
						contexts = new DocumentAdder.AlignmentContextProvider(rows.Select(r => new AlignmentDocumentRow(r)).ToList());

					corpus.indexManager.EnsureIndexes(rdi.SourceLangCode, rdi.DocType == RefDocType.Monolingual ? null : rdi.TargetLangCode);
					corpus.storageService.AddNewDocToIndexQueue(storageDocId, contexts);
				}
			}
		}
	}
}
