using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using CpPathHelper = RentaZo.Common.CpPathHelper;

namespace RentaZo.DocConverterFramework
{
	public class BasicImportExaminerAfterConfigurations<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
		where TGuiContext : IGuiContext
	{
		protected readonly List<ImportTask> importTasks;
		public ImportTask[] ImportTasks
		{
			get
			{
				return importTasks.ToArray();
			}
		}

		public BasicImportExaminerAfterConfigurations(ImportTask[] importTasks)
		{
			this.importTasks = new List<ImportTask>(importTasks);
			// Progress counts input tasks, even when one task expands into several.
			this.JobInfo.MaxGlobalProgress = importTasks.Length;
			this.jobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImportingExamining");
		}

		#region ImportExaminer Members

		public override void DoJob()
		{
			List<ImportTask> tasksAfterExamination = new List<ImportTask>();
			// Unlike BasicImportExaminer, tasks here run one at a time in input order, so no
			// sorting or locking is needed.
			foreach (ImportTask importTask in importTasks)
			{
				List<ImportTask> newTasks = examineOne(importTask);
				if (newTasks != null)
				{
					tasksAfterExamination.AddRange(newTasks);
				}
				this.JobInfo.CurrentGlobalProgress++;
			}
			importTasks.Clear();
			importTasks.AddRange(tasksAfterExamination);
		}

	    /// <summary>
        ///  For fixing Export Statistics bugs MuLi delimited importtask with multiple (incoming) languages if the intersect of the
        ///  common language codes is zero. Question: this problem can exists in a catch-all, without delimiters, anyways -
        ///  it will lead to an empty project...
        /// </summary>
        /// <param name="importTask"></param>
	    /// <returns>true, if the importTask converter is a MuLi and the computed 
	    ///          importTaskLanguageCodes vs IncomingLanguageCodes intersect is empty.</returns>
        protected bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask importTask)
	     {
	        // Only the MuLi delimited converter performs this check; every other config, or none,
	        // reports false.
	        if (importTask.ImportOptions.ImportConfig == null 
                || importTask.ImportOptions.ImportConfig.ConverterName != "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter")
	            return false;

	        var examiner = DocumentConverterFactory.GetExaminerByFilterName(importTask.ImportOptions.ImportConfig.ConverterName);
            if (examiner == null)
                return false;
	        var result = examiner.ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(importTask);
	        return result;
	    }
		private List<ImportTask> examineOne(ImportTask importTask)
		{
			var resultTasks = new List<ImportTask>();
			// Tasks marked as skipped produce no results and drop out of the job's task list.
			if (importTask.ImportOptions.Skip)
			{
				return new List<ImportTask>();
			}

            // Captured before UpdateEmbeddedObjectsConfigurations runs, because that call replaces
            // ImportConfig with the composite's top-level configuration.
            var topLevelCompositeConfig = importTask.ImportOptions.ImportConfig as ICompositeConfig;

            // up/down and update the config.
            UpdateEmbeddedObjectsConfigurations(importTask);

            IDocumentExaminer examiner = null;
			if (importTask.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.XLIFF)
			{    //get only MQ_HTML!
                #region BilingualExaminer_MQ_HTML
                // Bilingual MQ_HTML tasks bypass the filter configuration entirely.
                examiner = BilingualImporterFactory.GetImporter(ImportOptions.BilingualFormats.XLIFF, importTask, this.JobInfo);
                #endregion
			}
            else if (importTask.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.No)
            {   // HARDCODED, not a type check!
                #region Other_Bilingual_Handling
                // Every other bilingual format is examined by the Word converter's examiner,
                // whatever the actual format is.
                examiner = DocumentConverterFactory.GetExaminerByFilterName("RentaZo.DocConverters.MSWord.MSWordConverter");
                #endregion
            }
			else
			{
                if (importTask.ImportOptions.ImportConfig == null)
				{
					// Without filter configuration we can do nothing. An embedded object is left out; a file
					// goes on as failed, so the import worker leaves it and the import's report names it.
					if (importTask.IsEmbeddedObjectsImportTask)
					{
						importTask.ImportOptions.Skip = true;
						return new List<ImportTask>();
					}
					importTask.Status = ImportTask.ImportStatus.Error;
					importTask.ImportError = new System.ApplicationException("No filter configuration for the file.");
					return new List<ImportTask> { importTask };
				}
                else if (importTask.ImportOptions.ImportConfig is IChainedConfig)
				{
					IChainedConfig chainedConfig = importTask.ImportOptions.ImportConfig as IChainedConfig;
					// A chained config is examined by the examiner of its first filter in the
					// chain.
					examiner = DocumentConverterFactory.GetExaminerByFilterName(chainedConfig.GetFirstFilterConfiguration().ConverterName);
                }
                else
                {
					// Switch over to the examiner for the filter.
					examiner = DocumentConverterFactory.GetExaminerByFilterName(importTask.ImportOptions.ImportConfig.ConverterName);
                }
			}

			if (examiner != null)
			{
				// Let the examiner do its work
				List<ImportTask> resultTasksForOne = examiner.ExamineAfterUserConfigurations(importTask, this.JobInfo, 
					(ImportTask it, IProgressContext progress ) => { return ConvertControllerFactory.CreateConverterThroughController(it, progress); } );
				if (resultTasksForOne == null || resultTasksForOne.Count == 0)
				{
					throw new System.ApplicationException("No examination results for file.");
				}
				resultTasks.AddRange(resultTasksForOne);
				// If the importer returned a different set than the one we supplied
				// then dispose the original task, it has been replaced with the new ones.
				if (resultTasksForOne.Count > 1 || resultTasksForOne[0] != importTask)
				{
					importTask.Dispose();
				}

				// Check if any of the returning tasks have embedded objects
				// If yes, then work them off recursively (examineOne)
				foreach (ImportTask resultTask in resultTasksForOne)
				{
					if (resultTask.EmbeddedObjects.Length > 0)
					{
                        // Embedded tasks are reconfigured from the composite config captured
                        // before the config was replaced. This applies to the result task's
                        // embedded objects.
                        UpdateEmbeddedObjectsBasedOnCompositeFilterConfiguration(resultTask, topLevelCompositeConfig);

                        // Work off the array of embedded objects (calling examineOne
						// recursively - and get the returned array of the recursive methods.
						List<ImportTask> embeddedResultTasks = new List<ImportTask>();
						foreach (ImportTask embeddedTask in resultTask.EmbeddedObjects)
						{
						    // Telemetry is copied from the embedding task before recursion, so
						    // nested tasks inherit it.
						    DocumentImportTelemetryAspectHelper.UpdateTelemetryDataFromEmbeddingTask(embeddedTask, resultTask);
							List<ImportTask> newTask = examineOne(embeddedTask);
							embeddedResultTasks.AddRange(newTask);
						}

						// Set the processed array as the result
						resultTask.EmbeddedObjects = embeddedResultTasks.ToArray();
					}
				}
            }
			else
			{
				// Send back the task as the result without alterations
				resultTasks.Add(importTask);
			}
			return resultTasks;
		}

		private void UpdateEmbeddedObjectsConfigurations(ImportTask importTask)
		{
            DocumentConverterConfigurationBase topLevelImportConfiguration = importTask.ImportOptions.ImportConfig;

            var topLevelCompositeConfig = topLevelImportConfiguration as Sdk.ICompositeConfig;
            var topLevelChainedConfig = topLevelImportConfiguration as Sdk.IChainedConfig;
            var topLevelConfig = topLevelImportConfiguration;
            // topLevelConfig is the configuration itself, so this only triggers when ImportConfig
            // is null.
            if (topLevelCompositeConfig == null && topLevelChainedConfig == null && topLevelConfig == null)
            {
                // Should not happen
                return;
            }

            string topLevelConverterName = null;
            if (topLevelCompositeConfig != null)
            {
                topLevelConverterName = topLevelCompositeConfig.TopLevelConverterName;
            }
            else if (topLevelChainedConfig != null)
            {
                topLevelConverterName = topLevelChainedConfig.GetFirstFilterConfiguration().ConverterName;
            }
            else if (topLevelConfig != null)
            {
                topLevelConverterName = topLevelConfig.ConverterName;
            }
            else
            {
                // Should not happen
                return;
            }
            // Detection uses the override path with its version stripped, while the probe reads
            // the original path.
            string importPathWithoutVersion = CpPathHelper.GetImportPathWithoutVersion(importTask.ImportOptions.GetAspect<SourceFilePathOverrideAspect>()?.ImportPath ?? importTask.ImportOptions.OriginalPath);
            IDocumentExaminer examiner = BasicImportExaminer<TGuiContext>.GetExaminerByFileName(importPathWithoutVersion, importTask.ImportOptions.OriginalPath);
		    // The filter that would be picked from the file name alone; a different configured
		    // filter means the file is now read another way.
		    var oldTopLevelConverterFilterName = ((IDocumentConverter)examiner)?.FilterName;
            // We need to recalculate the embedded tasks if the main file task as changed. Examples: AIO Xliff -> Doc, XLF-FTX -> Doc, XLSX -> XML, XLSX -> CSV.
            if (oldTopLevelConverterFilterName != topLevelConverterName)
            {
                // The old embedded tasks came from the previous top-level filter and no longer
                // apply, so they are disposed and cleared.
                foreach (ImportTask embeddedTask in importTask.EmbeddedObjects)
                {
                    embeddedTask.Dispose();
                }
                importTask.EmbeddedObjects = new ImportTask[0];
            }
			foreach (ImportTask embeddedTask in importTask.EmbeddedObjects)
			{
				// Preview and target language settings are pushed down to embedded tasks so they
				// follow their parent.
				embeddedTask.ImportOptions.CreatePreview = importTask.ImportOptions.CreatePreview;
			}
		    foreach (ImportTask embeddedTask in importTask.EmbeddedObjects)
		    {
		        embeddedTask.ImportOptions.SetTargetLanguages(importTask.ImportOptions.PossibleTargetLangs, importTask.ImportOptions.TargetLangCodes);
		    }
            // Only composite configs carry per-embedded-object configurations; other configs stop
            // here.
            if (topLevelCompositeConfig == null)
            {
                return;
            }

            // Update embedded tasks
            importTask.FilterName = topLevelCompositeConfig.TopLevelConverterName;
            // The composite is replaced by its top-level configuration, keeping the existing
            // metadata.
            importTask.ImportOptions.SetImportConfigAndMetaData(topLevelCompositeConfig.TopLevelConfiguration, importTask.ImportOptions.ImportMetaData, true);
            
            // Embedded extraction is forced on so the composite's sub-filters have objects to
            // apply to.
            importTask.ImportOptions.ImportEmbeddedImages = true;
            importTask.ImportOptions.ImportEmbeddedObjects = true;
            UpdateEmbeddedObjectsBasedOnCompositeFilterConfiguration(importTask, topLevelCompositeConfig);
		}

        private void UpdateEmbeddedObjectsBasedOnCompositeFilterConfiguration(ImportTask importTask, Sdk.ICompositeConfig compositeConfig)
        {
            if (compositeConfig == null)
            {
                return;
            }
            
			foreach (ImportTask embeddedTask in importTask.EmbeddedObjects)
			{
                // When the parent's config came from a template, embedded tasks keep their own
                // settings unless theirs did not.
                if (importTask.ImportOptions.ImportConfigDeterminedByTemplate == false)
                {
					// Embedded tasks do not extract further nested objects under a user composite
					// config.
					embeddedTask.ImportOptions.ImportEmbeddedImages = false;
                    embeddedTask.ImportOptions.ImportEmbeddedObjects = false;

                    // Embedded task is handled with a user defined composite filter config
                    // Skip the task if no filter configurations found for it
                    DocumentConverterConfigurationBase configuration = embeddedTask.FilterName != null ?
                        compositeConfig.GetConfigurationForFilterPath(new List<string>() { importTask.FilterName, embeddedTask.FilterName}.ToArray()) :
                        null;
                    if (configuration == null)
                    {
                        // Embedded objects with no configuration for their filter path are skipped
                        // rather than failing the import.
                        embeddedTask.ImportOptions.Skip = true;
                    }
                    else
                    {
                        embeddedTask.FilterName = configuration.ConverterName;
                        embeddedTask.ImportOptions.SetImportConfigAndMetaData(configuration, new ImportMetaData(MetaDataType.Custom), true);
                    }
                }
				else if (embeddedTask.ImportOptions.ImportConfigDeterminedByTemplate == false)
				{
					// A template-determined parent drops embedded tasks whose own config was not
					// set by the template.
					embeddedTask.ImportOptions.Skip = true;
				}
			}
        }

		#endregion
	}
}
