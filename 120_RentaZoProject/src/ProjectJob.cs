using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.TranslationMemory.Import;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.TranslationEnvironment.SRX;
using Log = Bridarix.Utils.Log;
// The older job's choices: the pre-translation mode of the server dialog, and the acceptance level the local pre-translation takes.
using PreTranslateMode = RentaZo.Networking.Common.ServerProject.PreTranslateMode;
using PreTranslateAcceptance = RentaZo.Common.PreTranslateAcceptance;

namespace RentaZo.Project
{
	/// <summary>
	/// This class implements an interface to the translation project functions. To create a ProjectJob object the 
	/// language pair, the project directory and the project name should be specified. Translation documents, TMX files 
	/// and segmentation rules can be imported, statistics calculated and the project pre-translated.
	/// </summary>
	public class ProjectJob : IDisposable
	{

		private ProjectDocument projectDocument;

		public ProjectDocument ProjectDocument
		{
			get
			{
				return projectDocument;
			}
			set
			{
        projectDocument = value;
			}
		}
    private object objectToLockForSingleThreadUsage = new object();

		/// <summary>
		/// The project's segmentation handler: the translation environment of the project's target language holds it.
		/// </summary>
		private SegmentationHandler segmentationHandler
		{
			get
			{
				return projectDocument.TranslationEnvironments[projectDocument.LanguagePair.Target.LangCode].SegmentationHandler;
			}
		}

		/// <summary>
		/// The constructor.
		/// </summary>
		///	<param name="languagePair">The handled language pair.</param>
		///	<param name="projectDirectory">The virtual project directory.</param>
		///	<param name="projectName">The project name.</param>
		public ProjectJob(LanguagePair languagePair, string projectDirectory, string projectName)
		{
			if (languagePair == null)
			{
				throw new ArgumentNullException("languagePair");
			}
			// A missing directory is reported as ArgumentNullException as well, with the message
			// telling the two cases apart.
			if (projectDirectory == null || !Directory.Exists(projectDirectory))
			{
				throw new ArgumentNullException("projectDirectory", "Parameter is null or path does not exist.");
			}
			if (projectName == null)
			{
				throw new ArgumentNullException("projectName", "Project name is needed.");
			}

			projectDocument = new ProjectDocument();
			projectDocument.LanguagePair = languagePair;
			projectDocument.ProjectDirectory = projectDirectory;
			projectDocument.Name = projectName;
			projectDocument.CreationDate = DateTime.Now;
			// Global settings are inherited after the pair, directory and name are set.
			projectDocument.InheritGlobalSettings();
		}

		/// <summary>
		/// Saves the project through the window manager.
		/// </summary>
		public void Save()
		{
			MainWindowManager.Instance.OnSaveDocument(projectDocument, projectDocument.ProjectDirectory);
		}

		/// <summary>
		/// Adds the given documents to the project. It creates for every given document TranslationInfo.
		/// </summary>
		///	<param name="docPaths">The virtual paths of the packages.</param>
		///	<param name="converterNames">The names of the converters to process the documents.</param>
		///	<param name="filterConfigs">The filter configurations filled with the file filter settings. If it is null means no filters.</param>
		public bool[] ImportTranslationDocuments(string[] docPaths, string[] converterNames, object[] filterConfigs)
    {
      bool[] results = new bool[docPaths.Length];
      // Runs the import on the caller's thread, through the local import (examiners, then the
      // import worker); results receives one flag per document.
      List<string> targetLangs = projectDocument.TargetLangCodes;
      LocalImportController controller = new LocalImportController(projectDocument, null) { BasePath = docPaths.Length > 0 ? Path.GetDirectoryName(docPaths[0]) : null };
      List<ImportTask> tasks = new List<ImportTask>();
      for (int i = 0; i < docPaths.Length; i++)
      {
        ImportOptions importOptions = new ImportOptions(docPaths[i], Path.GetFileName(docPaths[i]), targetLangs, targetLangs, targetLangs);
        // The given filter configuration, else the named converter's default one; with neither,
        // the examiners choose the filter.
        DocumentConverterConfigurationBase config = filterConfigs != null ? filterConfigs[i] as DocumentConverterConfigurationBase : null;
        if (config == null && converterNames != null && converterNames[i] != null)
        {
          config = DocumentConverterFactory.GetConverterByFilterName(converterNames[i]).GetDefaultConfiguration(docPaths[i]);
        }
        if (config != null)
        {
          importOptions.SetImportConfigAndMetaData(config, new ImportMetaData(MetaDataType.Custom, null));
          importOptions.FilterConfigProvidedByUser = true;
        }
        tasks.Add(new ImportTask(projectDocument.SourceLangCode, importOptions,
          new TranslationDocImportOptions(new DocumentMatchForReimport[0], targetLangs),
          new DocumentImportTelemetryAspect { ProjectGuid = projectDocument.ProjectGuid, ImportSource = "client" })
        {
          IsLocalProjectTranslationDocImport = true
        });
      }
      if (tasks.Count > 0 && controller.Prepare(tasks, ThreadParentFormHelper.ApplicationMainForm))
      {
        ClientJobExecuter.ExecuteNoProgressForm(controller, null);
        for (int i = 0; i < docPaths.Length; i++)
        {
          results[i] = controller.ImportResultMetas.Any(m => m.SourcePath == docPaths[i] && m.IsSuccessful);
        }
      }

      // The project is saved after every import, whatever the individual results.
      Save();
      return results;
		}

		/// <summary>
		/// Imports the given tmx files into the project opened.
		/// </summary>
		///	<param name="tmxPaths">The tmx file paths.</param>
		public bool[] ImportTMXFiles(string[] tmxPaths)
		{
			// An empty array yields a one-element array holding false, so the result length does
			// not match the input length in that case; a null array throws NullReferenceException.
			if (tmxPaths.Length < 1)
			{
				return new bool[] {false};
			}
			bool[] result = new bool[tmxPaths.Length];

			for (int i = 0; i < tmxPaths.Length; i++)
			{
        string tmxPath = tmxPaths[i];

				// The temporary file sits beside the TMX with a .tmp extension, so the TMX directory
				// must be writable.
				string tmpFilePath = Path.ChangeExtension(tmxPath, "tmp");
				string allLogs = String.Empty;
				Stream fileStream = null;
				StreamReader tmpfileReader = null;
				StreamWriter tmpFileWriter = null;

				LocalTMImporter localTMImporter = null;
				ITMParser tmxParser = null;
				TMGlobalInfo globalTMInfo = null;
				TMProjectInfo tmProjInfo = null;

				try
				{
          // determine a name for this translation memory
					string projectTMName = projectDocument.Name + Path.GetFileNameWithoutExtension(tmxPath);
					string projectTMPath = projectDocument.ProjectDirectory + @"\Translation Memories\" + projectTMName;
					// The folder is created before the memory is created inside it;
					// CreateDirectory does nothing when the folder already exists.
					Directory.CreateDirectory(projectDocument.ProjectDirectory + @"\Translation Memories");

          // create the translation memory
					globalTMInfo = new TMGlobalInfo(TMType.Local, projectTMName, projectTMPath, string.Empty, projectDocument.LanguagePair, 
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, false, false, false, false, false, DateTime.Now, DateTime.Now);
					tmProjInfo = new TMProjectInfo();
					tmProjInfo.GlobalInfo = globalTMInfo;
					// Creating the memory registers it among the local memories.
					TMFunctions.CreateLocal(globalTMInfo);

          // import the TMX into it
					fileStream = File.OpenRead(tmxPath);
					tmxParser = new TMTmxParser(globalTMInfo, TMFunctions.GetMetaScheme(globalTMInfo), fileStream, true);
					localTMImporter = new LocalTMImporter(globalTMInfo, null, tmxParser);
					ClientJobExecuter.ExecuteNoProgressForm(localTMImporter, null);
					// The import job reports failure through its job info rather than throwing, so it
					// is turned into an exception to reach the catch block.
					if (localTMImporter.JobInfo.HadException)
					{
						throw localTMImporter.JobInfo.Exception;
					}

          // add the pair as an existing translation memory
					ProjectTMManager.Instance.AddToProject(globalTMInfo, projectDocument.LanguagePair.Target.LangCode);
          // Only successfully imported memories are added, so TMProjectInfos holds exactly the
          // memories for which result is true.
          projectDocument.TMProjectInfos.Add(tmProjInfo);
					result[i] = true;
				}
				catch (Exception e)
				{           
          allLogs += e.Message + "\n";

					// The failure is recorded after its message is collected, so one failing TMX
					// does not stop the loop and later paths are still imported; the finally block
					// logs and cleans up.
					result[i] = false;
				}
				finally
				{
					if (tmpfileReader != null)
					{
						tmpfileReader.Close();
					}
					try
					{
						// The temporary file is deleted on every path, and a failure to delete is
						// ignored so it cannot stop the remaining imports.
						File.Delete(tmpFilePath);
					}
					catch
					{
					}
					if (fileStream != null)
					{
						fileStream.Close();
					}
					if (tmpFileWriter != null)
					{
						tmpFileWriter.Close();
					}
					Log.WriteInfo(allLogs);
				}
			}
			
      // make the first TM primary
      if (projectDocument.TMProjectInfos.Count > 0)
			{
				projectDocument.TMProjectInfos[0].IsPrimary = true;
			}

			return result;
		}

		/// <summary>
		/// Imports the segmentation rule as project settings from the given file path.
		/// </summary>
		/// <param name="filePath">The srx file path.</param>
		/// <param name="source">The rule to use for source, or target. True - source, False - target.</param>
		public void ImportSegmentationRule(string filePath, bool source)
		{
			SRXImporter srxImporter = new SRXImporter();
			srxImporter.OpenSRXFile(filePath);
			srxImporter.Import();
			
      string myLanguageName = source ? 
        this.segmentationHandler.SourceSegmentationLanguage.LongName : 
        this.segmentationHandler.TargetSegmentationLanguage.LongName;
      
      StringCollection slr = srxImporter.LanguageRuleNames;
      LanguageRule lr = srxImporter.LanguageRules.GetLanguageRuleByName(myLanguageName);

			// The rule is applied only when the file contains a rule named after the segmentation
			// language's long name; otherwise the call does nothing and reports nothing.
			if (slr.Contains(myLanguageName) && lr != null)
			{
				if (source)
				{
					segmentationHandler.SourceFilePath = projectDocument.ProjectDirectory + @"\Configuration\SourceSegmentationRules.msr";
					// Rules are stored in the detailed form only when the SRX file itself is not
					// detailed.
					segmentationHandler.SourceSegmentationRulesData = RentaZo.TranslationEnvironment.SRX.LanguageRule.ToSegmentationRulesData(lr, !srxImporter.DetailedSRX);
					// The rules are written to the Configuration folder before the regex list is
					// rebuilt from the in-memory data.
					SerializationHelper.SerializeBinary(segmentationHandler.SourceSegmentationRulesData, segmentationHandler.SourceFilePath);
					segmentationHandler.UpdateSourceRegexList();
				}
				else
				{
					segmentationHandler.TargetFilePath = projectDocument.ProjectDirectory + @"\Configuration\TargetSegmentationRules.msr";
					segmentationHandler.TargetSegmentationRulesData = RentaZo.TranslationEnvironment.SRX.LanguageRule.ToSegmentationRulesData(lr, !srxImporter.DetailedSRX);
					SerializationHelper.SerializeBinary(segmentationHandler.TargetSegmentationRulesData, segmentationHandler.TargetFilePath);
					segmentationHandler.UpdateTargetRegexList();
				}
			}
		}

		/// <summary>
		/// Calculates the statistics for the project according to the given options.
		/// </summary>
		///	<param name="analysis">TAnalysis needed or not.</param>
		///	<param name="analyzisByTM">Analysis by TM or not.</param>
		///	<param name="homogenity">Homogenity counting needed.</param>
		///	<param name="includeTarget">Target word counting should be included.</param>
		///	<param name="showCounts">Should show counts or not.</param>
		///	<param name="showResultsPerFile">Separate counts for the documents need.</param>
		///	<param name="statusReport">Need status report.</param>
		///	<param name="useTradosWordCounting">Tratos word counting settings should be used or not.</param>
		///	<returns>Returns the statistics results.</returns>
		public StatisticsResult.StatInfo CalculateStatisticsForProject(bool analysis, bool analyzisByTM, bool homogenity, 
			bool includeTarget, bool showCounts, bool showResultsPerFile, bool statusReport, bool useTradosWordCounting)
		{
			StatisticsOptions options = new StatisticsOptions();
			options.Analysis = analysis;
			options.AnalysisBySource = analyzisByTM;
			options.Homogeneity = homogenity;
			options.CountTarget = includeTarget;
			options.ShowCounts = showCounts;
			options.ResultsPerDocument = showResultsPerFile;
			options.StatusReport = statusReport;
			// The word counting style, as the statistics dialog stores it: 1 the program's own, 2 Trados.
			options.WordCountMode = useTradosWordCounting ? (short)2 : (short)1;
			PreTranslateAndStatisticsController controller = new PreTranslateAndStatisticsController(this.projectDocument, Scope.Project, options, true);
			// The checks the statistics dialog runs before calculating (the rights on the memories).
			if (!controller.RunChecks())
			{
				return null;
			}
			return (StatisticsResult.StatInfo)ClientJobExecuter.ExecuteNoProgressForm(controller, null);
		}

		/// <summary>
		/// Pre-translates the virtual project documents.
		/// </summary>
		///	<param name="mode">Pre-translate mode (all, none, only locked, only invalidates).</param>
		///	<param name="acceptance">Pretranslate acceptance (leave empty, update all, only update empty).</param>
		///	<param name="fragmensSearch">Perform fragment search.</param>
		///	<param name="goodMathRate">Match rate for good matches.</param>
		///	<param name="autoSplitJoin">Include split and joins.</param>
		public void PreTranslateProject(PreTranslateMode mode, 
			PreTranslateAcceptance acceptance, bool fragmensSearch, 
			int goodMathRate, bool autoSplitJoin)
		{
			// The local pre-translation fills the rows not yet translated and those a better match
			// improves; it has no run that overwrites every row.
			if (mode != PreTranslateMode.Incremental)
			{
				throw new NotSupportedException("Only incremental pre-translation is supported for a local project.");
			}
			// The pre-translation takes the good match rate from the project's memory settings.
			projectDocument.TMDefaultSettings.GoodMatchThreshold = (byte)goodMathRate;
			PreTranslateOptions options = new PreTranslateOptions();
			options.Acceptance = acceptance;
			options.AutoSplitJoin = autoSplitJoin;
			options.FragmentAssemblySettings = fragmensSearch ? RentaZo.Controls.Application.UserSettings.TheFragmentAssemblySettings.GetSettings() : null;
			PreTranslateAndStatisticsController controller = new PreTranslateAndStatisticsController(projectDocument, projectDocument.TranslationInfos.ToArray(), options);
			ClientJobExecuter.ExecuteNoProgressForm(controller, null);
		}

		/// <summary>
		/// Opens the given TranslationDocument.
		/// </summary>
		///	<param name="index">The translation document's index in the TranslationInfos array.</param>
		///	<returns>The TranslationDocument was opened.</returns>
		public TranslationDocument OpenTranslationDocument(int index)
		{
			// Valid indexes run from 0 to TranslationInfos.Count - 1; with no documents every
			// index is rejected.
			if (index < 0 || index > projectDocument.TranslationInfos.Count - 1)
			{
				throw new ArgumentOutOfRangeException("index", "Document index does not exist.");
			}
			return projectDocument.OpenTranslationDocument(projectDocument.TranslationInfos[index]);
		}

    /// <summary>
    /// Saves and closes the given TranslationDocument.
    /// </summary>
    public void CloseTranslationDocument(TranslationDocument document)
    {
      if (document == null)
      {
        throw new ArgumentNullException("document");
      }
      // The document is saved before closing so edits are not lost when it is closed.
      projectDocument.SaveDocument(document);
      projectDocument.CloseDocument(document);
    }

		/// <summary>
		/// Dispose function. Unregisters the translation memories and removes the project directory.
		/// </summary>
    public void Dispose()
    {
			// Unregister local TMs.
			foreach (TMProjectInfo info in projectDocument.TMProjectInfos)
			{
				// A failure to unregister one memory is ignored so the remaining memories are
				// still unregistered.
				try
				{
					TMFunctions.UnregisterAndDeleteLocal(info.GlobalInfo.Guid, false);
				}
				catch
				{
				}
			}

			// The project is closed before its directory is deleted so the files are released.
			projectDocument.OnCloseDocument();

			// Delete the whole project directory.
			try
			{
				// The whole project directory is removed recursively, including the directory
				// passed to the constructor; a failure is only logged.
				Directory.Delete(projectDocument.ProjectDirectory, true);
			}
			catch
			{
				Log.WriteError(String.Format("Unable to remove temporary project directory '{0}'.", projectDocument.ProjectDirectory));
			}

    }			

	}

}
