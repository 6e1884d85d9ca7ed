using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TBEngineWrapper;
using RentaZo.TMEngineWrapper;
using RentaZo.ApplicationFramework;
using RentaZo.Activator.Common;
using RentaZo.Application;
using RentaZo.Translation;
using RentaZo.Translation2SQL;
using RentaZo.Project;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;
using System.Drawing;
// The current names of what this older job names: the project's document and view records, the
// activation check, the serialiser and the document type table
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using TranslationViewInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using ActivationHandler = RentaZo.Common.Activation.ActivationHandler;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using DocTypeManager = RentaZo.ApplicationFramework.DocTypeManager;
// the older document database's version check (242's Translation2SQLCeSerialiser.IsFutureProject, out) is 018's
using LegacyTranslationDocData = RentaZo.Migration.Document.LegacyTranslationDocData;

namespace RentaZo.Project.Migration
{
	/// <summary>
	/// TMs, TBs, Light resources and projects conversion. 
	/// TBs are Smart Termbases, TMs are Smart Translation Memories.
	/// Backs up TBs and TMs and converts them to the new version.
	/// Errors are shown on screen.
	/// 
	/// Migration starts in two cases:
	/// 1.) On start of the application, through CorrectVersionsForApplication. 
	///     This will check Termbases and Translation Memories each in their folders. 
	///     Then if there are some TMs and TBs, request user for okay to continue and then migrate them to newest format.
	/// 2.) When user tries to open project that is in older version, through CorrectVersionsForProject.
	/// </summary>
	public class Migrater : RentaZo.Common.AsyncProcessingBase, IMigraterContext
	{
		// input from user:
		private TMMigrater tmMigrater;
		private TBMigrater tbMigrater;
		private LightResourceMigrater lightResourceMigrater;
		private List<TranslationDocInfo> tdinfos;
		private RentaZo.Project.ProjectInfo projectInfo;
		private string projectDirectory;
		private bool convertProjectLightResources;

		/// <summary>
		/// Global static variables used when corrections are in main thread.
		/// </summary>
		private static List<RentaZo.Termbase.Common.TBGlobalInfo> tbinfos2convert = null;
		private static List<RentaZo.TranslationMemory.Common.TMGlobalInfo> tminfos2convert = null;
		private static AppMigrationForm form = null;
		private static Form parentForm = null;
		private static bool convertRes;

		bool success = true;

		/// <summary>
		/// Private constructor.
		/// </summary>
		/// <param name="owner">Form that owns the progress form.</param>
		private Migrater(Form owner)
			: base(owner)
		{
			simpleProgressMode = false;
			tmMigrater = new TMMigrater(this);
			tbMigrater = new TBMigrater(this);
			lightResourceMigrater = new LightResourceMigrater(this);
		}

		~Migrater()
		{
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Both lists are handed on unchecked to the TM and TB migraters, so their handling of an
		/// empty list applies here.
		/// </summary>
		private void addTBTM(List<TBGlobalInfo> tbinfos, List<TMGlobalInfo> tminfos)
		{
			tmMigrater.AddTM(tminfos);
			tbMigrater.AddTB(tbinfos);
		}

		private void addTD(List<TranslationDocInfo> tdinfos, RentaZo.Project.ProjectInfo projectInfo, string projectDirectory)
		{
			this.tdinfos = tdinfos;
			this.projectInfo = projectInfo;
			this.projectDirectory = projectDirectory;
		}

		/// <summary>
		/// Sets progress bar value
		/// </summary>
		/// <param name="newProgress">New value to be set.</param>
		public void SetProgress(int newProgress)
		{
			// Only the local bar moves; the global bar is passed back at its current value, and no
			// flush is forced.
			this.setBothProgresses(newProgress, this.GlobalProgress, false);
		}

		/// <summary>
		/// Steps progress bar.
		/// </summary>
		public void StepProgress()
		{
			this.stepProgress(false);
		}

		/// <summary>
		/// Sets last progressbars maximum.
		/// </summary>
		/// <param name="maxProgress"></param>
		public void SetMaxProgress(int maxProgress)
		{
			this.setMaxProgress(maxProgress);
		}

		/// <summary>
		/// Writes error with red text color.
		/// </summary>
		/// <param name="Text">text to be written.</param>
		public void writeError(string text)
		{
			// With no progress form the error is dropped and success stays true, so hasError is
			// not set by it.
			if (this.progressForm != null)
			{
				this.progressForm.SafeSetLastLineText(text, Color.Red);
				this.progressForm.SafeAppendLine("");
				success = false;
			}
		}

		/// <summary>
		/// Writes warning with blue text color.
		/// </summary>
		/// <param name="text">Text to be written.</param>
		public void writeWarning(string text)
		{
			if (this.progressForm != null)
			{
				this.progressForm.SafeSetLastLineText(text, System.Drawing.Color.Blue);
				this.progressForm.SafeAppendLine("");
				// Warnings are counted only when a progress form exists, like errors.
				this.warningCount++;
			}
		}

		/// <summary>
		/// Writes information text with black text color.
		/// </summary>
		/// <param name="text">Text to be written.</param>
		public void writeStatus(string text)
		{
			if (this.progressForm != null)
			{
				this.progressForm.SafeSetLastLineText(text);
				this.progressForm.SafeAppendLine("");
			}
		}

		/// <summary>
		/// Resets the progressbar to 0 and the maximum to 0 if resetAll is true.
		/// </summary>
		/// <param name="resetAll">Resets both progressbars if true.</param>
		public void ResetProgress(bool resetAll)
		{
			this.resetProgress(resetAll);
		}

		/// <summary>
		/// Returns true if action has been canceled.
		/// </summary>
		public bool Cancelled
		{
			get { return this.cancelled; }
		}

		/// <summary>
		/// Steps progress bar.
		/// </summary>
		public void StepProgress(bool forceFlush)
		{
			this.stepProgress(forceFlush);
		}

		/// <summary>
		/// Steps global progress bar.
		/// </summary>
		public void StepGlobalProgress(int step)
		{
			// The local bar keeps its current value; step is added to the global bar with no bound
			// check against its maximum of 100.
			this.setBothProgresses(this.Progress, this.GlobalProgress + step, false);
		}

		/// <summary>
		/// Sets progress of both progress bars.
		/// </summary>
		/// <param name="progress">Progress of local progress bar.</param>
		/// <param name="progressForAll">Progress of global progress bar.</param>
		/// <param name="forceFlush">Forces the flushing.</param>
		public void SetBothProgresses(int progress, int progressForAll, bool forceFlush)
		{
			this.setBothProgresses(progress, progressForAll, forceFlush);
		}

		#region IMigraterContext Members

		// What the resource migraters call on the job running them (the built Migrator implements the same
		// interface over its job info): here over this job's progress form, its log lines and its two bars.

		public void WriteError(string text)
		{
			this.writeError(text);
		}

		public void WriteWarning(string text)
		{
			this.writeWarning(text);
		}

		public void WriteStatus(string text)
		{
			this.writeStatus(text);
		}

		public void StepCurrentProgress()
		{
			this.StepProgress();
		}

		public void StepCurrentProgressWithoutGlobal()
		{
			this.StepProgress();
		}

		public void SetCurrentProgressWithoutGlobal(int value)
		{
			this.SetProgress(value);
		}

		/// <summary>
		/// The global bar of this job runs to 100 (see convert): the offset (0-99, trimmed) is its position.
		/// </summary>
		public void StepGlobalProgressInsideCurrent100Range(int offset)
		{
			if (offset > 99)
			{
				offset = 99;
			}
			this.setBothProgresses(this.Progress, offset, false);
		}

		#endregion

		/// <summary>
		/// Converts TB, TM, Light Resources
		/// </summary>
		private void convert()
		{
			// Clears the label and both bars, then fixes the global maximum at 100 so
			// StepGlobalProgress steps read as percentages.
			this.updateProgressLabelText(" ");
			this.resetProgress(true);
			this.setMaxProgressForAll(100);

			/**
			 * First we do all the conversion, and colect logs (can be errors, can be successes)
			 * then we create log file on Desktop
			 */
			List<MigraterLogEntry> log = new List<MigraterLogEntry>(); // will be create before complete method call
			List<LightResourceMigraterLogEntry> lightResourceLog = new List<LightResourceMigraterLogEntry>();  //same

			try
			{
				// Light resources are converted first, then each TM and TB set is backed up before
				// it is converted; a cancel between steps returns at once, skipping the version
				// stamp and the log.
				lightResourceLog.AddRange(lightResourceMigrater.Convert());
				if (this.cancelled) return;

				tmMigrater.Backup();
				if (this.cancelled) return;
				// projectInfo goes by ref, so the TM migrater may replace it before the TB
				// migrater sees it.
				log.AddRange(tmMigrater.Convert(ref projectInfo));
				if (this.cancelled) return;
				tbMigrater.Backup();
				if (this.cancelled) return;
				log.AddRange(tbMigrater.Convert(ref projectInfo));
				if (this.cancelled) return;

			}
			catch (Exception ex)
			{
				this.success = false;
				// success is cleared before rethrow, but throw ex resets the stack trace of the
				// original exception.
				throw ex;
			}

			if (tdinfos != null)
			{
				DocumentTypeMapping dtm = DocTypeManager.DocumentTypeMappingTable[typeof(RentaZo.Translation.TranslationDocument)];
			}
			if (this.convertProjectLightResources)
			{
				this.lightResourceMigrater.ConvertProjectLightResources(projectInfo, projectDirectory);
			}

			//then we create log file on Desktop:
			this.writeStatus(" ");
			// hasError mirrors success, which writeError and the catch above clear.
			this.hasError = !this.success;
			if (!this.cancelled)
			{
				// The application version is stamped only when not cancelled, so a cancelled run
				// is offered again on the next start.
				LightResourceMigrater.SetVersionForApplication();
			}

			// A log is written only for application migration (projectInfo null) and only when
			// there was something to convert.
			if (tbMigrater.GetInfoCount() > 0 || tmMigrater.GetInfoCount() > 0 || lightResourceLog.Count > 0)
			{
				if (projectInfo == null)
				{
					createLog(log, lightResourceLog);
				}
			}
		}

		/// <summary>
		/// Creates log file on Desktop and opens it.
		/// </summary>
		/// <param name="log">List of TM/TB Migration log collected while converting</param>
		/// <param name="lightResourceLog">List of Light resources Migration log</param>
		private void createLog(List<MigraterLogEntry> log, List<LightResourceMigraterLogEntry> lightResourceLog)
		{
			// Get names of the existing text files so that no log file is overwritten
			DirectoryInfo directory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			// Only existing .txt names on the desktop are checked; the first free name of the form
			// "Name.txt", "Name (1).txt", "Name (2).txt" is used.
			FileInfo[] allfiles = directory.GetFiles("*.txt");
			string filename = RentaZoResourceManager.Instance.GetString("Migrater.LogName") + ".txt";
			bool fileExists = false;
			int i;
			int num = 1;
			do
			{
				fileExists = false;
				// Names are compared with ==, which is case-sensitive, while Windows file names
				// are not.
				for (i = 0; i < allfiles.Length; i++)
				{
					if (allfiles[i].Name == filename)
					{
						fileExists = true;
						break;
					}
				}
				if (fileExists)
				{
					filename = RentaZoResourceManager.Instance.GetString("Migrater.LogName") + " (" + num.ToString() + ").txt";
					num++;
				}
			} while (fileExists);

			// Create text file
			StreamWriter sw = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + filename, false);
			// First write lightResources log
			if (lightResourceLog.Count > 0)
			{
				string headline = RentaZoResourceManager.Instance.GetString("Migration.LightResources.LogHeader");
				sw.WriteLine(headline);
				for (i = 0; i < lightResourceLog.Count; i++)
				{
					sw.WriteLine(lightResourceLog[i].ToString());
				}
				sw.WriteLine();
				sw.WriteLine();
			}

			int num2;
			// Each TM/TB entry is followed by two blank lines, matching the gap after the light
			// resource block.
			for (num2 = 0; num2 < log.Count; num2++)
			{
				sw.WriteLine(log[num2].ToString());
				sw.WriteLine();
				sw.WriteLine();
			}
			sw.Close();

			ProcessStartInfo p = new ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + filename);
			Process proc = new Process();
			proc.StartInfo = p;
			proc.Start();
		}

		/// <summary>
		/// Starts the migration with progress form and handles cancel possibility.
		/// </summary>
		/// <param name="owner">Form that will be disabled as long as migrator is working.</param>
		/// <param name="tbinfos">List of TB infos.</param>
		/// <param name="tminfos">List of TM infos.</param>
		/// <param name="tbBackupFolderPath">Path for TB backup folder, can be null if there aren't any TBs.</param>
		/// <param name="tmBackupFolderPath">Path for TM backup folder, can be null if there aren't any TMs.</param>
		/// <param name="resourceFolderPath">Path for resources folder, can be null if there aren't any resources</param>
		/// <returns>True if migration didn't get canceled.</returns>
		private static bool asyncConvert(Form owner, List<TBGlobalInfo> tbinfos, List<TMGlobalInfo> tminfos, 
			string tbBackupFolderPath, string tmBackupFolderPath, string resourceFolderPath)
		{
			Migrater convertObject = new Migrater(owner);
			// Backup paths are set only when the list is non-empty, since the form may give null
			// for a kind with nothing to back up; tbinfos and tminfos must not be null.
			if (tminfos.Count > 0)
			{
				convertObject.tmMigrater.BackupFolderPath = tmBackupFolderPath;
				convertObject.tmMigrater.AddTM(tminfos);
			}
			if (tbinfos.Count > 0)
			{
				convertObject.tbMigrater.BackupFolderPath = tbBackupFolderPath;
				convertObject.tbMigrater.AddTB(tbinfos);
			}
			// A null resource path leaves the light resource migrater's folder as it was.
			if (resourceFolderPath != null)
			{
				convertObject.lightResourceMigrater.ResourceFolderPath = resourceFolderPath;
			}
			return asyncConvertStart(convertObject, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.CaptionMisc"));
		}

		/// <summary>
		/// Starts the migration of project with progress form and handles cancel possibility.
		/// </summary>
		/// <param name="owner">Form that will be disabled as long as migrator is working.</param>
		/// <param name="tbinfos">List of TB infos.</param>
		/// <param name="tminfos">List of TM infos.</param>
		/// <param name="tdinfos">List of TD infos.</param>
		/// <param name="projectInfo">Project info.</param>
		/// <param name="projectDirectory">Path of project directory.</param>
		/// <param name="need2convertProjectLightResources">True if project's light resources need to be converted.</param>
		/// <returns>True if migration didn't get canceled.</returns>
		private static bool asyncConvert(Form owner, List<TBGlobalInfo> tbinfos, List<TMGlobalInfo> tminfos,
			List<TranslationDocInfo> tdinfos, ProjectInfo projectInfo, string projectDirectory, bool need2convertProjectLightResources)
		{
			Migrater convertObject = new Migrater(owner);
			// Unlike the application overload, backup folder paths are never set here.
			convertObject.addTBTM(tbinfos, tminfos);

			convertObject.addTD(tdinfos, projectInfo, projectDirectory);
			convertObject.convertProjectLightResources = need2convertProjectLightResources;
			return asyncConvertStart(convertObject, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.CaptionProject"));
		}

		/// <summary>
		/// Asynhronously starts conversion and waits for closing ProgressForm.
		/// </summary>
		/// <param name="m">Migrater object to be used for migration.</param>
		/// <param name="caption">Caption of ProgressForm window.</param>
		/// <returns>True if migrator task is successful, false if it was canceled.</returns>
		private static bool asyncConvertStart(Migrater m, string caption)
		{
			// convert runs on a background thread behind the progress form; this call blocks until
			// that form closes.
			m.execInBackgroundWithProgress(new RentaZo.Common.AsyncProcessingBase.SimpleProcessingDelegate(m.convert), caption);
			m.waitForClosingProgressForm();
			// Only cancellation yields false; a run that logged errors still returns true.
			return !m.cancelled;
		}

		/// <summary>
		/// Corrects versions for particular app resource folders IF they need to.
		/// Checks apps TMs and TBs, and shows AppMigrationForm.
		/// If there is nothing to convert, the version is set for the application.
		/// </summary>
		/// <returns>False if conversion is necessary, and user doesn't want to continue.</returns>
		public static bool CorrectVersionsForApplication()
		{
			tbinfos2convert = new List<TBGlobalInfo>();
			tminfos2convert = new List<TMGlobalInfo>();

			bool oldVersionsInTBTM = false;
			bool oldVersionsInResources = false;
			ulong tbSize = 0;
			ulong tmSize = 0;

			// Each checker fills its list and total size through out parameters, so the lists
			// created above are replaced.
			bool parameter1 = TMMigrater.CorrectVersionsForApplication(out tminfos2convert, out tmSize);
			bool parameter2 = TBMigrater.CorrectVersionsForApplication(out tbinfos2convert, out tbSize);
			bool parameter3 = LightResourceMigrater.CorrectVersionsForApplication();

			oldVersionsInTBTM = (parameter1 || parameter2);
			oldVersionsInResources = parameter3;

			// Nothing old: the version is stamped and startup continues without asking the user.
			if (!oldVersionsInTBTM && !oldVersionsInResources)
			{
				//if there is no old version, we set conversionNeeded setting to false, and stop being bothered:
				LightResourceMigrater.SetVersionForApplication();
				return true;
			}
			// there are old version tms/tbs; exit if there is no license for the translation environment
			Edition ed = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			if (ed == null)
			{
				// Without a TranslationEnvironment edition the process ends here instead of
				// returning false.
				Environment.Exit(0);
			}

			form = new AppMigrationForm(parameter1, parameter2, false, parameter3, tmSize, tbSize, 0);

			// If main form is not visible or set to 'ShowInTaskbar=false' then the migration form
			// appears behind it in hidden (has title bar but no visual representation in the taskbar or alt+tab)
			// So we set the migration form's 'ShowInTaskbar' property accordingly
			// If migration runs in thread, use Invoke
			bool threaded = true;
			// parentForm is static, so when already set the dialog is marshalled to its thread by
			// Invoke; otherwise the main window is used and the call runs directly.
			if (parentForm == null)
			{
				parentForm = RentaZoApp.Instance.MainWindow;
				threaded = false;
			}
			// With no main window the dialog must show in the taskbar, or it can end up hidden
			// behind other windows.
			form.ShowInTaskbar = (parentForm == null);

			if (threaded)
				parentForm.Invoke(new SimpleDelegate(askAndConvertInThread));
			else
				askAndConvertInThread();

			return convertRes;
		}

		/// <summary>
		/// Asks for user consent for content migration, and converts afterwards.
		/// Runs through Invoke on the parent form if one was already set, otherwise directly.
		/// Used by CorrectVersionsForApplication.
		/// </summary>
		private static void askAndConvertInThread()
		{
			// Only No declines; any other result, including closing the dialog, starts the
			// conversion.
			if (form.ShowDialog(parentForm) == DialogResult.No)
			{
				convertRes = false;
				return;
			}

			// The result is passed back through the static convertRes, which
			// CorrectVersionsForApplication returns after Invoke or the direct call.
			convertRes = asyncConvert(parentForm, tbinfos2convert, tminfos2convert, form.TBBackupFolderPath, form.TMBackupFolderPath, form.ResourceFolderPath);
		}

		/// <summary>
		/// Corrects versions for project: project file, tms, tbs and resources
		/// </summary>
		/// <param name="owner">Owner must be provided. If we try to "convert" project from server, there isn't always a owner (we're still in metadata server)</param>
		/// <param name="filePath">file path</param>
		/// <param name="projectDirectory">project directory</param>
		/// <param name="projectInfo">project info</param>
		/// <returns>False if cancelled, true otherwise; or if conversion is not needed.</returns>
		public static bool CorrectVersionsForProject(Form owner, string filePath, string projectDirectory, out ProjectInfo projectInfo)
		{
			projectInfo = null;
			try
			{
				// Any deserialisation failure or a null result counts as cancel, so the project is
				// not opened.
				projectInfo = (ProjectInfo)SerializationHelper.DeserializeXML(typeof(ProjectInfo), filePath);
			}
			catch
			{
				return false;
			}
			if (projectInfo == null)
			{
				return false;
			}

			// projects sometimes deserialize badly; see if we're in such case
			if (projectInfo.CoreInfo.Name == null)
			{
				// A missing core name marks a bad deserialisation; the file is read again and
				// passed through Convert.
				// (the older ProjectInfo.Convert is in no part: the current ProjectInfo converts the older elements
				// while it is read, in its backward-compatibility setters such as __TMProjectInfos)
				projectInfo = (ProjectInfo)SerializationHelper.DeserializeXML(typeof(ProjectInfo), filePath);
			}

			// we will remove old version TBs/TMs and their relations if user accepts conversion to new version
			List<TBGlobalInfo> oldVersionTBs = new List<TBGlobalInfo>();

			List<TBProjectInfo> tbProjectInfosToDelete = new List<TBProjectInfo>();
			List<TBProjectInfo> tbProjectInfosToDelete2 = new List<TBProjectInfo>();
			bool oldVersionInTb = false;
			bool oldVersionInTbTm = false;
			bool futureVersionInTbTm = false;
			// A missing version or one below 4.0.100 marks an older project file whose light
			// resources must be converted.
			bool futureProjectFile = projectInfo.CoreInfo.Version == null
				|| !projectInfo.CoreInfo.Version.IsVersionMinimum(new RentaZoVersion(4, 0, 100));
	
			foreach (TBProjectInfo tbpi in projectInfo.TBProjectInfos)
			{
				switch (tbpi.GlobalInfo.Type)
				{
					case ResourceType.Local:
						{
							// A lower recorded version is checked against the engine: a legacy
							// exception or any other failure marks the TB for conversion, while a
							// non-legacy version exception marks it as a newer TB to drop.
							if (tbpi.GlobalInfo.Version < TBGlobalInfo.CurrentVersion)
							{
								try
								{
									RentaZo.TBEngineWrapper.TermBase.AssertCompatibleVersion(tbpi.GlobalInfo.Directory);
								}
								catch (RentaZo.TBEngineWrapper.TBVersionException ex)
								{
									if (ex.Legacy)
									{
										oldVersionTBs.Add(tbpi.GlobalInfo);
										oldVersionInTbTm = true;
									}
									else
									{
										tbProjectInfosToDelete.Add(tbpi);
										futureVersionInTbTm = true;
									}
								}
								catch (Exception)
								{
									oldVersionTBs.Add(tbpi.GlobalInfo);
									oldVersionInTbTm = true;
								}
							}
							else if (tbpi.GlobalInfo.Version > TBGlobalInfo.CurrentVersion)
							{
								tbProjectInfosToDelete.Add(tbpi);
								futureVersionInTbTm = true;
							}
							break;
						}
					case ResourceType.Remote:
						{
							// not handling TB legacy versions
							if (tbpi.GlobalInfo.Version != TBGlobalInfo.CurrentVersion)
							{
								tbProjectInfosToDelete2.Add(tbpi); // delete TBs from project, we're not using light TBs anymore.
							}
							break;
						}
				}
			}

			List<TMGlobalInfo> oldVersionTMs = new List<TMGlobalInfo>();

			List<TMProjectInfo> tmProjectInfosToDelete = new List<TMProjectInfo>();
			List<TMProjectInfo> tmProjectInfosToDelete2 = new List<TMProjectInfo>();
			foreach (TMProjectInfo tmpi in projectInfo.TMProjectInfos)
			{
				switch (tmpi.GlobalInfo.Type)
				{
					case ResourceType.Local:
						{
							if (tmpi.GlobalInfo.Version < TMVersions.CurrentVersion)
							{
								TMInfo tmgi = null;

								try
								{
									// If reading the TM info throws, the entry is dropped and the
									// loop skips to the next TM.
									tmgi = RentaZo.TMEngineWrapper.TranslationMemory.GetInfo(tmpi.GlobalInfo.Directory);
								}
								catch (Exception)
								{
									// means it's not even TM
									tmProjectInfosToDelete2.Add(tmpi);
									continue;
								}
								// If the engine reports the current version, only the stale
								// version in the project file is corrected and nothing is
								// converted.
								if (tmgi.Version != TMVersions.CurrentVersion)
									// legacy version, mark for conversion
								{
									oldVersionTMs.Add(tmpi.GlobalInfo);
									oldVersionInTbTm = true;
								}
								else
								{
									// just fix the version info
									tmpi.GlobalInfo.Version = TMVersions.CurrentVersion;
								}
							}
							else if (tmpi.GlobalInfo.Version > TMVersions.CurrentVersion)
							{
								tmProjectInfosToDelete2.Add(tmpi);
								futureVersionInTbTm = true;
							}
							break;
						}
					case ResourceType.Remote:
						{
							// not handling TM legacy versions, can be deleted
							if (tmpi.GlobalInfo.Version != TMVersions.CurrentVersion)
							{
								tmProjectInfosToDelete.Add(tmpi); // delete TMs from project, we're not using light TMs anymore.
							}
							break;
						}
				}
			}

			// there could be some translation documents in this project...
			// temp conversion to guids
			List<TranslationDocInfo> toDelete = new List<TranslationDocInfo>();
			// Documents and views with an empty guid get a fresh one before any later step looks
			// them up.
			foreach (TranslationDocInfo tdi in projectInfo.TranslationInfos)
			{
				if (tdi.DocumentGuid == Guid.Empty)
				{
					tdi.DocumentGuid = Guid.NewGuid();
				}
			}
			foreach (TranslationViewInfo tvi in projectInfo.ViewInfos)
			{
				if (tvi.DocumentGuid == Guid.Empty)
				{
					tvi.DocumentGuid = Guid.NewGuid();
				}
			}

      string docDirectory = Path.Combine(Path.Combine(projectDirectory, "Translation Documents"), "TranslationDocData.sdf");
      // A translation document database from a newer format stops opening the project before any
      // prompt or change.
      if (File.Exists(docDirectory) && LegacyTranslationDocData.IsFutureProject(Path.Combine(projectDirectory, "Translation Documents")))
				{
					string title = RentaZoResourceManager.Instance.GetString("Project.Migrate.TranslationDocumentBadVersion.Caption");
					string message = RentaZoResourceManager.Instance.GetString("Project.Migrate.TranslationDocumentBadVersion.Text");
					System.Windows.Forms.MessageBox.Show(owner, message, title,MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			
				// The user must accept dropping newer resources and then converting old ones; a
				// refusal of either returns false with the project info left unchanged.
				if (futureVersionInTbTm)
				{
					string caption = RentaZoResourceManager.Instance.GetString("Project.Migration.Caption");
					string text = RentaZoResourceManager.Instance.GetString("Project.MigrationProject.RemoveFutureResource.Text");
					if (MessageBox.Show(owner, text, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
					{
						return false; // cancelled; (future version TB/TM found)
					}
				}

				if (oldVersionInTbTm)
				{
					string caption = RentaZoResourceManager.Instance.GetString("Project.Migration.Caption");
					string text = RentaZoResourceManager.Instance.GetString("Project.MigrationProject.Text");
					if (MessageBox.Show(owner, text, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
					{
						return false; // cancelled; user didn't say he wants to convert
					}
				}

				// remove from project info references to old version TB and TM; they will be handled in the new project
				if (oldVersionInTbTm || oldVersionInTb || futureVersionInTbTm)
				{
					foreach (TMProjectInfo tmpi in tmProjectInfosToDelete)
					{
						projectInfo.TMProjectInfos.Remove(tmpi);
					}
					foreach (TMProjectInfo tmpi in tmProjectInfosToDelete2)
					{
						projectInfo.TMProjectInfos.Remove(tmpi);
					}
					foreach (TBProjectInfo tbpi in tbProjectInfosToDelete)
					{
						projectInfo.TBProjectInfos.Remove(tbpi);
					}
					foreach (TBProjectInfo tbpi in tbProjectInfosToDelete2)
					{
						projectInfo.TBProjectInfos.Remove(tbpi);
					}

					// The last argument makes the background run also convert project light
					// resources when the project file is older.
					return asyncConvert(owner, oldVersionTBs, oldVersionTMs, toDelete, projectInfo, projectDirectory, futureProjectFile);
				}
				else
				{
					foreach (TMProjectInfo tmpi in tmProjectInfosToDelete)
					{
						projectInfo.TMProjectInfos.RemoveAll(tmpi.Guid);
					}
					foreach (TMProjectInfo tmpi in tmProjectInfosToDelete2)
					{
						projectInfo.TMProjectInfos.Remove(tmpi);
					}

					// remove light TBs from the project
					foreach (TBProjectInfo tbpi in tbProjectInfosToDelete2)
					{
						// Light TBs are removed by guid here.
						projectInfo.TBProjectInfos.Remove(tbpi.Guid);
					}

					//if project file is of an older format, its light resources are converted as well
					if (futureProjectFile)
					{
						// Without a progress form this migrater gets no owner, so the project
						// light resources are converted on the calling thread.
						LightResourceMigrater lrMigrater = new LightResourceMigrater(null);
						lrMigrater.ConvertProjectLightResources(projectInfo, projectDirectory);
					}
					return true;
				}
		}

		/// <summary>
		/// Gets directory size (including all its subdirectories recursively);
		/// </summary>
		/// <param name="path">Path of the directory.</param>
		/// <returns></returns>
		public static ulong GetDirectorySize(string path)
		{
			ulong size = 0;

			// A missing directory counts as size 0 rather than throwing.
			if (!Directory.Exists(path))
			{
				return size;
			}

			String[] subPaths = Directory.GetDirectories(path);
			foreach (String subPath in subPaths)
			{
				size += GetDirectorySize(subPath);
			}

			String[] paths = Directory.GetFiles(path);	// get files in directory
			foreach (String file in paths)
			{
				// Sizes add up in ulong, so large folders cannot overflow a signed long.
				size += (ulong)(new FileInfo(file)).Length;
			}
			return size;
		}

		/// <summary>
		/// Generates a list of all files and empty directories.
		/// </summary>
		/// <param name="directory">Path for directory you'd like to search in.</param>
		/// <returns>A list of files and empty directories.</returns>
		private List<string> GenerateFileList(string directory)
		{
			List<string> returnList = new System.Collections.Generic.List<string>();    //The list to return, all files and empty directories.

			bool empty = true;
			foreach (string file in Directory.GetFiles(directory))
			{
				returnList.Add(file);
				empty = false;
			}

			//If the directory has neither files nor subdirectories add the directory to the return list, if not leave it out.
			if (empty && Directory.GetDirectories(directory).Length == 0)
			{
				returnList.Add(directory + "/");
			}

			//This recursively goes through every directory.
			foreach (string dir in Directory.GetDirectories(directory))
			{
				returnList.AddRange(GenerateFileList(dir));
			}

			return returnList;
		}

		/// <summary>
		/// Zips given directory to the destination directory.
		/// Progress is showed in the progress bar.
		/// </summary>
		/// <param name="inputFolderPath">Directory that is being zipped.</param>
		/// <param name="outputFilePath">Directory where the zip is made.</param>
		public void ZipFiles(string inputFolderPath, string outputFilePath)
		{
			// This Method Zips the directory using SharpZipLib
			List<string> fileList = GenerateFileList(inputFolderPath); //Generate list of all files.
			FileStream curZipStream;
			// Entry names are made relative to the parent folder, keeping the input folder's own
			// name as the top level in the archive; for "C:\a\b" the trim is 5 characters, giving
			// "b\...".
			int TrimLength = inputFolderPath.Length - Path.GetFileName(inputFolderPath).Length;

			//Actual Zipping
			ZipEntry curZipEntry;
			// Integer division spreads 100 steps over the entries: 3 entries give 33 each,
			// reaching 99. An empty list would divide by zero, but GenerateFileList always returns
			// at least the directory itself.
			int localProgress = 100 / fileList.Count;
			using (ZipOutputStream zipstream = new ZipOutputStream(File.Create(outputFilePath)))
			{
				foreach (string file in fileList)
				{
					curZipEntry = new ZipEntry(file.Remove(0, TrimLength));
					zipstream.PutNextEntry(curZipEntry);

					//if its not a directory we handle the file, if its a directory it has already been made with the line above.
					if (!file.EndsWith("/"))
					{
						curZipStream = File.OpenRead(file);
						byte[] dataArray = new byte[curZipStream.Length];
						// A single Read is assumed to fill the whole file buffer, and the whole
						// file is held in memory.
						curZipStream.Read(dataArray, 0, dataArray.Length);
						zipstream.Write(dataArray, 0, dataArray.Length);
						curZipStream.Close();
					}

					this.SetProgress(this.Progress + localProgress); // update progress bar
				}
				zipstream.Finish();
				zipstream.Close();
			}
		}
	}
}
