/*
 * Prepares embedded tasks once examination is done: for each top-level task with embedded objects,
 * every embedded task gets an export path from its document name, a source path from its relative
 * path, and new translation options carrying reimport candidates from the optional callback and no
 * update match.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ImportExport
{
	public class ProjectImportExaminerStaticMethods
	{
		public static void FixEmbeddedDocumentImportTasks(List<ImportTask> importTasks, Func<ImportTask, ImportTask, IEnumerable<DocumentMatchForReimport>> getDocumentMatchForEmbeddedReimport)
		{
			// Set up export path for embedded documents
			foreach (var task in importTasks.Where(x => x.EmbeddedObjects.Length > 0))
			{
				foreach (var embeddedTask in task.EmbeddedObjects)
				{
					embeddedTask.ImportOptions.SetAspect(new ExportPathOverrideAspect(embeddedTask.ImportOptions.DocumentName, false));
					embeddedTask.ImportOptions.SetAspect(new SourceFilePathOverrideAspect(embeddedTask.ImportOptions.DocumentRelativePath, true));

					if (getDocumentMatchForEmbeddedReimport != null)
					{
						// The callback receives the parent and the embedded task, and the embedded
						// task's current target languages are passed alongside its reimport
						// candidates.
						embeddedTask.ImportOptions.SetAspect(new TranslationDocImportOptions(getDocumentMatchForEmbeddedReimport(task, embeddedTask), embeddedTask.ImportOptions.TargetLangCodes) { MatchForUpdate = null });
					}
					else
					{
						embeddedTask.ImportOptions.SetAspect(new TranslationDocImportOptions() { MatchForUpdate = null });
					}
				}
			}
		}
	}
}
