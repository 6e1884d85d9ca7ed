using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Threading;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.IO.Abstractions;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;

namespace RentaZo.DocConverterFramework
{	
	// MQMULTI-28100 MuLi - Examination warnings
	/// <summary>
	/// Basic import examiner job, without
	/// examination behavior. It tries to return the correct
	/// IDocumentExaminer implementation for each ImportTask.
	/// </summary>
	public class BasicImportExaminer<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
		where TGuiContext : IGuiContext
	{
		/// <summary>
		/// Scheduler the parallel examination runs on; the constructor falls back to
		/// ImportWorker.TaskScheduler when none is given.
		/// </summary>
		public readonly TaskScheduler TaskScheduler;
		protected readonly List<ImportTask> importTasks;
		public ImportTask[] ImportTasks
		{
			get
			{
				// Returns a copy, so callers never see the list change while DoJob rebuilds it.
				return importTasks.ToArray();
			}
		}

        public BasicImportExaminer(ImportTask[] importTasks, TaskScheduler taskScheduler = null)
		{
			this.importTasks = new List<ImportTask>(importTasks);
			// Progress counts input tasks, not expanded results: one input expanding into many
			// tasks still advances progress by one.
			this.JobInfo.MaxGlobalProgress = importTasks.Length;
			this.jobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImportingExamining");

			TaskScheduler = taskScheduler ?? ImportWorker.TaskScheduler;
		}

		public override void DoJob()
		{
			// Each result carries the index of the input task it came from, so the parallel
			// results can be put back into input order.
			List<Tuple<ImportTask, int>> tasksAfterExamination = new List<Tuple<ImportTask, int>>();
			var importTasksWithOriginalPosition = new List<Tuple<ImportTask, int>>();
			for (int i = 0; i < importTasks.Count; i++)
				importTasksWithOriginalPosition.Add(new Tuple<ImportTask, int>(importTasks[i], i));
			
			// Inputs are examined concurrently, so examineOne and the examiners it calls must
			// tolerate running on several tasks at once.
			importTasksWithOriginalPosition.ExecuteParallel(importTaskWithOriginalPosition =>
			{
				var newTasks = examineOne(importTaskWithOriginalPosition.Item1);
				// The lock guards both the shared result list and the progress counter, which are
				// written from several worker threads.
				lock (tasksAfterExamination)
				{
					foreach (ImportTask importTask in newTasks)
					{
						tasksAfterExamination.Add(new Tuple<ImportTask, int>(importTask,importTaskWithOriginalPosition.Item2));
					}
					this.JobInfo.CurrentGlobalProgress++;
				}
			}, CancellationToken.None, TaskCreationOptions.LongRunning | TaskCreationOptions.PreferFairness, this.TaskScheduler);
			
			// Sorting on the original index restores input order after parallel completion.
			// Several results from one input share an index, and List.Sort is not stable, so their
			// relative order is not guaranteed.
			tasksAfterExamination.Sort(delegate(Tuple<ImportTask,int> x, Tuple<ImportTask,int> y) { return x.Item2.CompareTo(y.Item2); });
			importTasks.Clear();
			importTasks.AddRange(tasksAfterExamination.Select(x => x.Item1));
		}

		/// <summary>
		/// Method to deal with one import task. It can (almost) return 
		/// an unlimited number of return tasks which represent a composite 
		/// format (for example: zip, multi-column xls, messagebundle, multi-message outlook) 
		/// </summary>
		/// <param name="importTask"></param>
		/// <returns></returns>
		private IList<ImportTask> examineOne(ImportTask importTask)
		{
			// Stays null when no examiner matches, in which case the task is returned unchanged.
			IDocumentExaminer examiner = null;

			// If it's a bilingual
			if (importTask.ImportOptions.FileExtension.ToLower() != ".mqxliff"
				&& importTask.ImportOptions.FileExtension.ToLower() != ".mqxlz")
			{
				// Put back the default bilingual format to normal.
				importTask.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.No;

				// Give it a default import configuration if we can
				if (importTask.ImportOptions.ImportConfig == null)
				{
					// ExportStatistics worker could set the Forced XML config in the importTask as before (RentaZo.DocConverterFramework.ForcedAutoPickXmlConfigAspect),
					// but MuLi analysis is different, the converter selection compared to exportStat.  (TryGetDefault())
					string filtername = importTask.ImportOptions.GetAspect<ForcedAutoPickXmlConfigAspect>() != null ?
								 "RentaZo.DocConverters.XML.XMLConverter" :
								 null;
					// The forced XML aspect overrides detection by path; otherwise the converter
					// is chosen from the original path.
					var topLevelConverter = (filtername != null) ?
						DocumentConverterFactory.GetConverterByFilterName(filtername) :
						DocumentConverterFactory.GetConverter(importTask.ImportOptions.OriginalPath);
					if (topLevelConverter != null)
					{
						var topLevelConfig = topLevelConverter.GetDefaultConfiguration(importTask.ImportOptions.OriginalPath, null);
						if (topLevelConfig != null)
						{
							// The filter name is taken from the stored config, so it matches the
							// converter that actually produced the default configuration.
							importTask.ImportOptions.SetImportConfigAndMetaData(topLevelConfig, new ImportMetaData(Sdk.MetaDataType.None), true);
							importTask.FilterName = importTask.ImportOptions.ImportConfig.ConverterName;
						}
					}
				}

                // The telemetry default filter is recorded only once; a name already set by an
                // earlier pass is kept.
                if (importTask.ImportOptions.ImportConfig != null)
	                    {
	                        DocumentImportTelemetryAspectHelper.UpdateDocumentImportTelemetryAspect(importTask, aspect =>
	                                                               {
	                                                                   if( aspect.DefaultFilterName == null )
	                                                                    {
	                                                                        aspect.DefaultFilterName = importTask.ImportOptions.ImportConfig.LogicalFilterName;
	                                                                    }
	                                                                });
	                    }
				// Get the examiner
				if (importTask.ImportOptions.ImportConfig != null)
				{
					examiner = DocumentConverterFactory.GetExaminerByFilterName(importTask.ImportOptions.ImportConfig.ConverterName);
				}
				else
				{
					// Without a config, the file name decides, with the zip check as a fallback.
					examiner = GetExaminerByFileName(importTask.ImportOptions.OriginalPath);
				}
			}
			else if (importTask.ImportOptions.FileExtension.ToLower() == ".mqxliff"
				|| importTask.ImportOptions.FileExtension.ToLower() == ".mqxlz")
			{
				// Get the bilingual importer			
				examiner = BilingualImporterFactory.GetImporter(ImportOptions.BilingualFormats.XLIFF, importTask, this.JobInfo);
			}

			if (examiner != null)
			{
				// Let the examiner do its work
				List<ImportTask> resultTasks = examiner.ExamineFile(importTask, this.JobInfo, 
					(ImportTask it, IProgressContext progress ) => { return ConvertControllerFactory.CreateConverterThroughController(it, progress); });
				// An examiner must return at least the task it was given; an empty result is
				// treated as a failure for the whole job.
				if (resultTasks == null || resultTasks.Count == 0)
				{
					throw new ApplicationException("No examination results for file.");
				}
				// If the importer returned a different set than the one we supplied
				// then dispose the original task, it has been replaced with the new ones.
				if (resultTasks.Count > 1 || resultTasks[0] != importTask)
				{
					importTask.Dispose();
				}

				// Check if any of the returning tasks have embedded objects
				// If yes, then work them off recursively
				foreach (ImportTask resultTask in resultTasks)
				{
					// Embedded objects are examined depth first, and each result replaces the
					// original embedded array, so nesting of any depth is flattened one level at a
					// time.
					if (resultTask.EmbeddedObjects.Length > 0)
					{
						// Work off the array of embedded objects (calling examineOne
						// recursively - and get the returned array of the recursive methods.
                        List<ImportTask> processedEmbeddedObjects = new List<ImportTask>();

						foreach (ImportTask embeddedTask in resultTask.EmbeddedObjects)
						{
                            IList<ImportTask> recursivelyProcessedEmbeddedObjects = examineOne(embeddedTask);
                            processedEmbeddedObjects.AddRange(recursivelyProcessedEmbeddedObjects);
                        }

						// Set the processed array as the result
						resultTask.EmbeddedObjects = processedEmbeddedObjects.ToArray();
					}
				}

				// Return the composite array of results
				return resultTasks;
			}
			else
			{
				// Send back the task as the result without alterations
				return new ImportTask[] { importTask };
			}
		}

		/// <summary>
		/// Tries to get the right examiner for the supplied path.
		/// If no converter is found based on filename, checks if
		/// the file is a zip file, then the zip filter is returned.
		/// </summary>
		/// <param name="originalPath"></param>
		/// <param name="currentImportLocation"></param>
		/// <returns></returns>
		public static IDocumentExaminer GetExaminerByFileName(string originalPath, string currentImportLocation = null)
		{
			// Matching by name comes first; the zip probe opens the file, so it only runs when no
			// match is found.
			var result = DocumentConverterFactory.GetExaminerByFileName(originalPath);
			if (result == null)
			{
				// The probe reads currentImportLocation when given, because the original path may
				// not point at the file on disk.
				result = tryGetZipExaminer(currentImportLocation ?? originalPath);
			}
			return result;
		}

		/// <summary>
		/// Tries to open the file as a zip stream, and checks if the contained
		/// items are aligned correctly with the zip stream's boundaries.
		/// If so, then it is a zip file, and the appropriate examiner is returned.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private static IDocumentExaminer tryGetZipExaminer(string path)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			try
			{
				using (var fileStream = fileSystem.File.OpenRead(path))
				using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fileStream))
				{
					ICSharpCode.SharpZipLib.Zip.ZipEntry entry = null;
					// Walking every entry makes SharpZipLib parse the whole archive, so a non-zip
					// or truncated file throws before the zip examiner is returned.
					do
					{
						entry = zipStream.GetNextEntry();
					}
					while (entry != null);
				}

				return DocumentConverterFactory.GetExaminerByFilterName("RentaZo.DocConverters.ZipFilter.ZipFilter");
			}
			catch (Exception)
			{
			}
			return null;
		}
	}
}
