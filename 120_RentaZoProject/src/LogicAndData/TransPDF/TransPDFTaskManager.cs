/*
 * Tracks one project's PDF-to-XLIFF and XLIFF-to-PDF conversion tasks, keeps them in an XML store
 * in the project directory, and links each task's document references to work units queued with
 * the client work unit manager. The store is read from disk once per manager and then kept in
 * memory. Public mutators call load first and save afterwards, and ListTasks hands out the live
 * objects, so edits to them reach disk on the next save. While conversion is pending, a document
 * reference holds a work unit id. FinishImport swaps that id for the imported document id and the
 * remote target id, then deletes the finished work units. Deleting tasks removes their local work
 * units, drops them from the store, and then deletes their remote files through a logged-in
 * client.
 */
using RentaZo.Controls.TransPDF.Client;
using RentaZo.Controls.TransPDF.WorkUnit;
using RentaZo.Controls.Utils;
using RentaZo.Controls.WorkUnit;
using RentaZo.Common;
using RentaZo.Common.AsyncWorkUnit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace RentaZo.Project.LogicAndData.TransPDF
{
	class TransPDFTaskManager
	{
		/// <summary>
		/// Shared by every manager: the file name is fixed, and the project directory is passed on
		/// each load and save.
		/// </summary>
		private static readonly ProjectDataFileHelper<TransPDFTaskStore> dataHelper
			= new ProjectDataFileHelper<TransPDFTaskStore>(@"TransPDFTaskStore.xml");

		/// <summary>
		/// Null until the first load, and still null if the project directory did not exist then;
		/// once set, it is never re-read from disk.
		/// </summary>
		private TransPDFTaskStore taskStore = null;
		private ProjectDocument projectDocument;

		public TransPDFTaskManager(ProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;
		}

		/// <summary>
		/// Removes the first reference whose pending work unit id matches and deletes that work
		/// unit locally. The removal reaches disk only if the task is an instance held by the
		/// loaded store, such as one returned by ListTasks.
		/// </summary>
		public void DeleteDocumentReference(TransPDFTask task, Guid workUnitId)
		{
			load();

			for (int idx = 0; idx < task.DocumentReferences.Count; idx++)
			{
				TransPDFTask.DocumentReference docReference = task.DocumentReferences[idx];

				if (docReference.WorkUnitId.HasValue && docReference.WorkUnitId.Value == workUnitId)
				{
					ClientWorkUnitManager.Instance.DeleteWorkUnits("local client",
						new List<Guid> { workUnitId });

					task.DocumentReferences.RemoveAt(idx);
					// Stopping at the first match also avoids stepping over the element that
					// shifts into idx after RemoveAt.
					break;
				}
			}

			save();
		}

		/// <summary>
		/// Saving in finally keeps the store removal made in deleteTasksAsync even if remote
		/// deletion throws afterwards.
		/// </summary>
		public async Task DeleteTasksAsync(List<Guid> ids)
		{
			load();
			try
			{
				await deleteTasksAsync(ids);
			}
			finally
			{
				save();
			}
		}

		/// <summary>
		/// Edits the references of the task argument itself, so the saved result depends on that
		/// object belonging to the loaded store.
		/// </summary>
		public void FinishImport(TransPDFTask task,
			List<ImportResultMeta> importResultMeta)
		{
			load();

			TransPDFTask taskToSave = taskStore.Tasks.FirstOrDefault(t => t.Id == task.Id);

			List<Guid> workUnitsToDelete = new List<Guid>();
			// Collects only the work units whose import succeeded; failed or unmatched references
			// keep their work unit and stay pending.
			updateDocumentReferencesAfterImport(task, importResultMeta, workUnitsToDelete);

			ClientWorkUnitManager.Instance.DeleteWorkUnits(
				"local client", workUnitsToDelete);

			save();
		}

		public List<TransPDFExportPersistentWorkUnitInfo> ListExportWorkUnits(TransPDFTask task)
		{
			IEnumerable<PersistentWorkUnitInfo> workUnits = listWorkUnits("TransPDFExport");
			List<TransPDFExportPersistentWorkUnitInfo> result =
				listWorkUnitsOfTask<TransPDFExportPersistentWorkUnitInfo>(task.DocumentReferences, workUnits);

			return result;
		}

		public List<TransPDFImportPersistentWorkUnitInfo> ListImportWorkUnits(TransPDFTask task)
		{
			IEnumerable<PersistentWorkUnitInfo> workUnits = listWorkUnits("TransPDFImport");
			List<TransPDFImportPersistentWorkUnitInfo> result =
				listWorkUnitsOfTask<TransPDFImportPersistentWorkUnitInfo>(task.DocumentReferences, workUnits);

			return result;
		}

		/// <summary>
		/// Same lookup as the single-task overload, but over the references of several tasks at
		/// once.
		/// </summary>
		public List<TransPDFImportPersistentWorkUnitInfo> ListImportWorkUnits(List<TransPDFTask> tasks)
		{
			IEnumerable<PersistentWorkUnitInfo> workUnits = listWorkUnits("TransPDFImport");
			IEnumerable<TransPDFTask.DocumentReference> documentReferences
				= tasks.SelectMany(t => t.DocumentReferences);
			List<TransPDFImportPersistentWorkUnitInfo> result =
				listWorkUnitsOfTask<TransPDFImportPersistentWorkUnitInfo>(documentReferences, workUnits);

			return result;
		}

		public List<TransPDFTask> ListTasks()
		{
			return listTasks();
		}

		public List<TransPDFTask> ListTasks(List<Guid> ids)
		{
			return listTasks(ids);
		}

		/// <summary>
		/// Returns the subset of documentIds that are imported documents of some task; for example,
		/// ids {A, B} with only A imported gives {A}.
		/// </summary>
		public HashSet<Guid> SelectTransPDFDocuments(IEnumerable<Guid> documentIds)
		{
			List<TransPDFTask> tasks = listTasks();

			HashSet<Guid> transPDFDocuments = new HashSet<Guid>();
			foreach (TransPDFTask task in tasks)
				foreach (TransPDFTask.DocumentReference docReference in task.DocumentReferences)
				{
					if (documentIds.Contains(docReference.ImportedDocumentId))
						transPDFDocuments.Add(docReference.ImportedDocumentId);
				}

			return transPDFDocuments;
		}

		/// <summary>
		/// Creates one task with one import work unit and one pending reference per target
		/// language. Work units are queued before the task is stored, and documentsToReimport is
		/// looked up by language code.
		/// </summary>
		public void StartPdfToXliffConversionTask(string documentName, string pdfPath,
			List<string> targetLangCodes, Dictionary<string, Guid> documentsToReimport = null)
		{
			TransPDFTask task = createTransPDFTask(documentName, targetLangCodes);
			foreach (string targetLangCode in targetLangCodes)
			{
				TransPDFImportPersistentWorkUnitInfo wu = createImportWorkUnit(documentName, pdfPath,
					targetLangCode, documentsToReimport);
				ClientWorkUnitManager.Instance.QueueWorkUnit(wu);
				task.DocumentReferences.Add(new TransPDFTask.DocumentReference
				{
					SourceLangCode = projectDocument.SourceLangCode,
					TargetLangCode = targetLangCode,
					WorkUnitId = wu.WorkUnitId
				});
			}

			addTaskToStore(task);
		}

		/// <summary>
		/// Uses the imported document's reference to find its remote target id. Returns silently
		/// when documentId is not an imported document of any task; otherwise it creates a new
		/// single-reference task for the export.
		/// </summary>
		public void StartXliffToPdfConversionTask(Guid documentId, string documentName,
			string xliffPath)
		{
			TransPDFTask.DocumentReference docReference = getDocReference(documentId);
			if (docReference == null)
				return;

			TransPDFExportPersistentWorkUnitInfo exportWorkUnit = createExportWorkUnit(documentName,
				xliffPath, docReference.TransPDFTargetId);
			ClientWorkUnitManager.Instance.QueueWorkUnit(exportWorkUnit);

			TransPDFTask newTask = createTransPDFTask(documentName,
				new List<string> { docReference.TargetLangCode });
			newTask.DocumentReferences.Add(new TransPDFTask.DocumentReference
			{
				SourceLangCode = projectDocument.SourceLangCode,
				TargetLangCode = docReference.TargetLangCode,
				WorkUnitId = exportWorkUnit.WorkUnitId
			});

			addTaskToStore(newTask);
		}

		/// <summary>
		/// Loads at most once; later calls return early even if the file has changed on disk.
		/// </summary>
		private void load()
		{
			if (taskStore != null)
				return;

			if (!Directory.Exists(projectDocument.ProjectDirectory))
				return;

			taskStore = dataHelper.LoadData(projectDocument.ProjectDirectory);
		}

		/// <summary>
		/// Writes the whole store, not just the changed task.
		/// </summary>
		public void save()
		{
			dataHelper.SaveData(taskStore, projectDocument.ProjectDirectory);
		}

		private void updateDocumentReferencesAfterImport(TransPDFTask task,
			List<ImportResultMeta> importResultMeta, List<Guid> workUnitsToDelete)
		{
			List<TransPDFImportPersistentWorkUnitInfo> importWorkUnits = ListImportWorkUnits(task);

			foreach (TransPDFTask.DocumentReference docReference in task.DocumentReferences)
			{
				if (!docReference.WorkUnitId.HasValue)
					continue;

				TransPDFImportPersistentWorkUnitInfo importWorkUnit = importWorkUnits
					.FirstOrDefault(w => w.WorkUnitId == docReference.WorkUnitId.Value);

				// Guid.Empty means no successful result matched, so the reference is left pending
				// and its work unit is kept.
				Guid newDocumentId = getImportedDocumentId(docReference, importWorkUnit, importResultMeta);
				if (newDocumentId == Guid.Empty)
					continue;

				workUnitsToDelete.Add(docReference.WorkUnitId.Value);
				copyDataFromWorkUnitAfterImport(docReference, newDocumentId, importWorkUnit);
			}
		}

		private Guid getImportedDocumentId(TransPDFTask.DocumentReference docReference,
			TransPDFImportPersistentWorkUnitInfo importWorkUnit,
			List<ImportResultMeta> importResultMeta)
		{
			// Matched against ImportResultMeta.SourcePath by plain string equality, so both sides
			// must build the path the same way.
			string sourcePath = Path.Combine(
				ClientWorkUnitManager.Instance.StoragePath,
				importWorkUnit.ResultFilename);

			// A result counts only if it has the same path and also a mapping for this reference's
			// target language.
			ImportResultMeta meta = importResultMeta
				.Where(irm => irm.SourcePath == sourcePath
					&& irm.TargetLangGuidMapping.Any(lgm => lgm.Key == docReference.TargetLangCode))
				.FirstOrDefault();

			if (meta != null && meta.IsSuccessful)
				return meta.TargetLangGuidMapping
					.First(lgm => lgm.Key == docReference.TargetLangCode).Value;

			return Guid.Empty;
		}

		private void copyDataFromWorkUnitAfterImport(TransPDFTask.DocumentReference docReference,
			Guid importedDocumentId, TransPDFImportPersistentWorkUnitInfo importWorkUnit)
		{
			docReference.ImportedDocumentId = importedDocumentId;
			docReference.TransPDFTargetId = importWorkUnit.TransPDFData.TargetId;
			// Clearing the id marks the reference as completed; deleteRemoteFilesAsync and
			// listWorkUnitIdsOfTasks branch on this.
			docReference.WorkUnitId = null;
		}

		private void addTaskToStore(TransPDFTask task)
		{
			load();
			taskStore.Tasks.Add(task);
			save();
		}

		private TransPDFExportPersistentWorkUnitInfo createExportWorkUnit(string documentName,
			string xliffPath, int targetId)
		{
			return new TransPDFExportPersistentWorkUnitInfo
			{
				ConnectedObjectId = projectDocument.ProjectGuid,
				Deadline = DateTime.UtcNow.AddDays(3),
				DisplayedFilename = documentName,
				SourceFile = xliffPath,
				Submitted = DateTime.UtcNow,
				WorkUnitId = Guid.NewGuid(),
				TransPDFData =
				{
					TargetId = targetId
				}
			};
		}

		private TransPDFImportPersistentWorkUnitInfo createImportWorkUnit(string documentName,
			string pdfPath, string targetLangCode, Dictionary<string, Guid> documentsToReimport = null)
		{
			TransPDFImportPersistentWorkUnitInfo result = new TransPDFImportPersistentWorkUnitInfo
			{
				ConnectedObjectId = projectDocument.ProjectGuid,
				Deadline = DateTime.UtcNow.AddDays(3),
				DisplayedFilename = documentName,
				SourceFile = pdfPath,
				Submitted = DateTime.UtcNow,
				SourceLangCode = projectDocument.SourceLangCode,
				TargetLangCode = targetLangCode,
				WorkUnitId = Guid.NewGuid(),
			};

			// A reimport target is set only when the dictionary has an entry for this exact
			// language code.
			if (documentsToReimport != null && documentsToReimport.TryGetValue(targetLangCode, out Guid id))
				result.DocumentToReimport = id;

			return result;
		}

		private TransPDFTask createTransPDFTask(string documentName, List<string> targetLangCodes)
		{
			string name = documentName;
			// Compares counts only, and the suffix uses the first code: with three project
			// languages, ["de"] gives "Doc (de)", while all three give "Doc".
			if (targetLangCodes.Count() != projectDocument.TargetLangCodes.Count)
				name += $" ({targetLangCodes.First()})";

			return new TransPDFTask
			{
				Name = name
			};
		}

		private async Task deleteRemoteFilesAsync(IEnumerable<TransPDFTask> tasks, Dictionary<Guid, int> targetIdMappings)
		{
			// Skips the remote login when no task has any reference.
			if (tasks.All(t => t.DocumentReferences == null || t.DocumentReferences.Count <= 0))
				return;

			TransPDFClient client = await TransPDFClientFactory.LoginAsync();
			try
			{
				foreach (TransPDFTask task in tasks)
					foreach (TransPDFTask.DocumentReference docReference in task.DocumentReferences)
					{
						// A pending reference has a remote target only if its work unit finished
						// and appears in targetIdMappings; unfinished ones are skipped. A
						// completed reference uses its stored TransPDFTargetId.
						if (docReference.WorkUnitId.HasValue)
						{
							if (targetIdMappings.TryGetValue(docReference.WorkUnitId.Value, out int targetId))
								await deleteRemoteFileSilentlyAsync(client, targetId);
						}
						else
							await deleteRemoteFileSilentlyAsync(client, docReference.TransPDFTargetId);
					}
			}
			finally
			{
				await client.LogoutAsync();
			}
		}

		/// <summary>
		/// Ignoring each failure lets the remaining files still be deleted in the same session.
		/// </summary>
		private async Task deleteRemoteFileSilentlyAsync(TransPDFClient client, int targetId)
		{
			try
			{
				await client.DeleteFileAsync(targetId);
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch
			{
				// Intentionally swallow the error.
			}
		}

		private async Task deleteTasksAsync(List<Guid> taskIds)
		{
			// Tasks to delete are captured before the store is changed, because they are still
			// needed for remote deletion afterwards.
			List<TransPDFTask> deletedTasks = listTasks()
				.Where(t => taskIds.Contains(t.Id))
				.ToList();
			if (deletedTasks.Count() <= 0)
				return;

			List<Guid> workUnitIds = listWorkUnitIdsOfTasks(taskIds);
			// Mappings come from the local work units, so they are read before DeleteWorkUnits
			// removes them.
			Dictionary<Guid, int> targetIdMappings = getWorkUnitTargetIdMappings();

			ClientWorkUnitManager.Instance.DeleteWorkUnits(
				"local client", workUnitIds);

			// Changes only the in-memory store; DeleteTasksAsync writes it to disk.
			taskStore.Tasks.RemoveAll(t => taskIds.Contains(t.Id));

			await deleteRemoteFilesAsync(deletedTasks, targetIdMappings);
		}

		/// <summary>
		/// Returns the first reference across all tasks whose ImportedDocumentId matches, or null.
		/// </summary>
		private TransPDFTask.DocumentReference getDocReference(Guid documentId)
		{
			List<TransPDFTask> tasks = listTasks();
			foreach (TransPDFTask task in tasks)
				foreach (TransPDFTask.DocumentReference docReference in task.DocumentReferences)
				{
					if (docReference.ImportedDocumentId == documentId)
						return docReference;
				}

			return null;
		}

		/// <summary>
		/// Maps work unit id to remote target id for export and import work units whose status is
		/// Finished or later.
		/// </summary>
		private Dictionary<Guid, int> getWorkUnitTargetIdMappings()
		{
			Dictionary<Guid, int> result = new Dictionary<Guid, int>();

			IEnumerable<TransPDFExportPersistentWorkUnitInfo> exportWUs
				= listWorkUnits("TransPDFExport").Cast<TransPDFExportPersistentWorkUnitInfo>()
					.Where(w => w.Status >= PersistentWorkUnitMeta.Statuses.Finished);
			foreach (TransPDFExportPersistentWorkUnitInfo exportWU in exportWUs)
				result.Add(exportWU.WorkUnitId, exportWU.TransPDFData.TargetId);

			IEnumerable<TransPDFImportPersistentWorkUnitInfo> importWUs
				= listWorkUnits("TransPDFImport").Cast<TransPDFImportPersistentWorkUnitInfo>()
					.Where(w => w.Status >= PersistentWorkUnitMeta.Statuses.Finished);
			foreach (TransPDFImportPersistentWorkUnitInfo importWU in importWUs)
				result.Add(importWU.WorkUnitId, importWU.TransPDFData.TargetId);

			return result;
		}

		private List<TransPDFTask> listTasks()
		{
			load();
			// Returns the store's live list, so callers that change it change the store.
			return taskStore.Tasks;
		}

		private List<TransPDFTask> listTasks(IEnumerable<Guid> ids)
		{
			load();
			// A new filtered list, but it holds the same task objects as the store.
			return taskStore.Tasks
				.Where(t => ids.Contains(t.Id))
				.ToList();
		}

		private List<Guid> listWorkUnitIdsOfTasks(List<Guid> taskids)
		{
			List<TransPDFTask> tasks = listTasks(taskids);

			List<Guid> result = new List<Guid>();
			foreach (TransPDFTask task in tasks)
				foreach (TransPDFTask.DocumentReference docReference in task.DocumentReferences)
				{
					if (docReference.WorkUnitId.HasValue)
						result.Add(docReference.WorkUnitId.Value);
				}

			return result;
		}

		private IEnumerable<PersistentWorkUnitInfo> listWorkUnits(string workUnitType)
		{
			ListWorkUnitsSimpleFilter filter = new ListWorkUnitsSimpleFilter
			{
				ConnectedObjectId = projectDocument.ProjectGuid,
				WorkUnitType = workUnitType
			};
			return ClientWorkUnitManager.Instance.ListLocalWorkUnits(filter);
		}

		private List<T> listWorkUnitsOfTask<T>(IEnumerable<TransPDFTask.DocumentReference> docReferences,
			IEnumerable<PersistentWorkUnitInfo> workUnits)
		{
			// Each reference is paired with the work unit that has its id, or null. OfType drops
			// nulls and work units of other types, so completed references (null WorkUnitId) never
			// appear in the result.
			return docReferences
				.Select(t => workUnits.SingleOrDefault(w => w.WorkUnitId == t.WorkUnitId))
				.OfType<T>()
				.Cast<T>()
				.ToList();
		}
	}
}
