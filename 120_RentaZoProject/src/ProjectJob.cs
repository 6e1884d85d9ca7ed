using System;
using System.Collections.Specialized;
using System.IO;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.SharedData;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment.SRX;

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

			projectDocument = new ProjectDocument(new TranslationMemoryJob());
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
			WindowManager.Instance.OnSaveDocument(projectDocument, projectDocument.ProjectDirectory);
		}

		/// <summary>
		/// Adds the given documents to the project. It creates for every given document TranslationInfo.
		/// </summary>
		///	<param name="docPaths">The virtual paths of the packages.</param>
		///	<param name="converterNames">The names of the converters to process the documents.</param>
		///	<param name="filterConfigs">The filter configurations filled with the file filter settings. If it is null means no filters.</param>
		public bool[] ImportTranslationDocuments(string[] docPaths, string[] converterNames, object[] filterConfigs)
    {
      bool[] results;
      // Runs the import synchronously on the caller's thread; results receives one flag per
      // document.
      TranslationDocImportController.ExecuteInCallersThread(TranslationDocImportControllerBase.ImportModeEnum.Normal, projectDocument, docPaths, converterNames, filterConfigs, out results);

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

				// The temporary file sits beside the TMX with a .tmp extension, and the log beside
				// it with .log, so the TMX directory must be writable.
				string tmpFilePath = Path.ChangeExtension(tmxPath, "tmp");
				string allLogs = String.Empty;
				Stream fileStream = null;
				StreamReader tmpfileReader = null;
				StreamWriter tmpFileWriter = null;

				LocalTMImporter localTMImporter = null;
				TMXImporter tmxImporter = null;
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
					globalTMInfo = new TMGlobalInfo(TMType.local, projectTMName, projectTMPath, string.Empty, projectDocument.LanguagePair, 
            string.Empty, string.Empty, string.Empty, string.Empty, false, string.Empty, string.Empty, false, false, string.Empty, false, false);
					tmProjInfo = new TMProjectInfo();
					tmProjInfo.GlobalInfo = globalTMInfo;
					projectDocument.TranslationEnvironment.TranslationMemoryManager.CreateLocal(globalTMInfo);
          // The memory is registered as non-project only while the import runs and is removed from
          // that registration in the finally block.
          projectDocument.TranslationEnvironment.TranslationMemoryManager.AddAsNotProject(globalTMInfo);

          // import the TMX into it
					fileStream = File.OpenRead(tmxPath);
					tmpFileWriter = new StreamWriter(Path.ChangeExtension(tmxPath, "log"));
					tmxImporter = new TMXImporter(globalTMInfo, fileStream, tmpFileWriter, tmpFilePath, false);
					localTMImporter = new LocalTMImporter(null, true, globalTMInfo, projectDocument.TranslationEnvironment.TranslationMemoryManager, tmxImporter, tmpFileWriter);
					localTMImporter.Run();
					// The importer reports failure through HasError rather than throwing, so it is
					// turned into an exception to reach the catch block.
					if (localTMImporter.HasError)
					{
						throw new Exception(localTMImporter.Message);
					}

          // add the pair as an existing translation memory
					projectDocument.TranslationEnvironment.TranslationMemoryManager.AddToProject(globalTMInfo);
          // Only successfully imported memories are added, so TMProjectInfos holds exactly the
          // memories for which result is true.
          projectDocument.TMProjectInfos.Add(tmProjInfo);
					result[i] = true;
				}
				catch (Exception e)
				{           
					if (localTMImporter != null)
					{
						allLogs += localTMImporter.Message;
					}
          allLogs += e.Message + "\n";

					// The exception is rethrown after its message is collected, so one failing TMX
					// stops the loop and later paths are never imported; the finally block still
					// logs and cleans up.
					throw;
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
						// ignored so it cannot replace an exception already being rethrown.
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
					if (globalTMInfo != null)
					{
            try
            {
              // The memory is always removed from the non-project registration here, on success
              // and on failure; on success it stays added to the project via AddToProject above.
              projectDocument.TranslationEnvironment.TranslationMemoryManager.RemoveAsNotProject(globalTMInfo);
            }
            catch {}
					}
					if (localTMImporter != null)
					{
						// On failure the importer message is appended twice, once in the catch
						// block and again here.
						allLogs += localTMImporter.Message;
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
        this.projectDocument.TranslationEnvironment.SegmentationHandler.SourceSegmentationLanguage.LongName : 
        this.projectDocument.TranslationEnvironment.SegmentationHandler.TargetSegmentationLanguage.LongName;
      
      StringCollection slr = srxImporter.LanguageRuleNames;
      LanguageRule lr = srxImporter.LanguageRules.GetLanguageRuleByName(myLanguageName);

			// The rule is applied only when the file contains a rule named after the segmentation
			// language's long name; otherwise the call does nothing and reports nothing.
			if (slr.Contains(myLanguageName) && lr != null)
			{
				if (source)
				{
					projectDocument.TranslationEnvironment.SegmentationHandler.SourceFilePath = projectDocument.ProjectDirectory + @"\Configuration\SourceSegmentationRules.msr";
					// Rules are stored in the detailed form only when the SRX file itself is not
					// detailed.
					projectDocument.TranslationEnvironment.SegmentationHandler.SourceSegmentationRulesData = RentaZo.TranslationEnvironment.SRX.LanguageRule.ToSegmentationRulesData(lr, !srxImporter.DetailedSRX);
					// The rules are written to the Configuration folder before the regex list is
					// rebuilt from the in-memory data.
					SerializationHelper.SerializeBinary(projectDocument.TranslationEnvironment.SegmentationHandler.SourceSegmentationRulesData, projectDocument.TranslationEnvironment.SegmentationHandler.SourceFilePath);
					projectDocument.TranslationEnvironment.SegmentationHandler.UpdateSourceRegexList();
				}
				else
				{
					projectDocument.TranslationEnvironment.SegmentationHandler.TargetFilePath = projectDocument.ProjectDirectory + @"\Configuration\TargetSegmentationRules.msr";
					projectDocument.TranslationEnvironment.SegmentationHandler.TargetSegmentationRulesData = RentaZo.TranslationEnvironment.SRX.LanguageRule.ToSegmentationRulesData(lr, !srxImporter.DetailedSRX);
					SerializationHelper.SerializeBinary(projectDocument.TranslationEnvironment.SegmentationHandler.TargetSegmentationRulesData, projectDocument.TranslationEnvironment.SegmentationHandler.TargetFilePath);
					projectDocument.TranslationEnvironment.SegmentationHandler.UpdateTargetRegexList();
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
			StatisticsController controller = StatisticsController.CreateStatisticsController(projectDocument.TranslationEnvironment.TranslationMemoryManager, this.projectDocument);
			controller.Scope = ScopeManager.Scope.Project;
			controller.Analysis = analysis;
			controller.AnalysisByTM = analyzisByTM;
			controller.Homogenity = homogenity;
			controller.IncludeTarget = includeTarget;
			controller.ShowCounts = showCounts;
			controller.ShowResultsForEachFile = showResultsPerFile;
			controller.StatusReport = statusReport;
			if (useTradosWordCounting)
			{
				controller.wordCountingOptions.fillTRADOSSettings();
			}
			else
			{
				controller.wordCountingOptions.fillRentaZoSettings();
			}
			// The word counting options must be filled before calculating, since the two fill
			// methods set them for the chosen counting style.
			return controller.CalculateStatistics(true);
		}

		/// <summary>
		/// Pre-translates the virtual project documents.
		/// </summary>
		///	<param name="mode">Pre-translate mode (all, none, only locked, only invalidates).</param>
		///	<param name="acceptance">Pretranslate acceptance (leave empty, update all, only update empty).</param>
		///	<param name="fragmensSearch">Perform fragment search.</param>
		///	<param name="goodMathRate">Match rate for good matches.</param>
		///	<param name="autoSplitJoin">Include split and joins.</param>
		public void PreTranslateProject(PreTranslateController.PreTranslateMode mode, 
			PreTranslateController.PreTranslateAcceptance acceptance, bool fragmensSearch, 
			int goodMathRate, bool autoSplitJoin)
		{
			PreTranslateController controller = PreTranslateController.CreatePreTranslateController(projectDocument.TranslationEnvironment.TranslationMemoryManager, 
				projectDocument, mode, acceptance, fragmensSearch, goodMathRate, autoSplitJoin);
			controller.preTranslateForScope();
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
					projectDocument.TranslationEnvironment.TranslationMemoryManager.UnregisterLocal(info.GlobalInfo.Guid, false);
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
