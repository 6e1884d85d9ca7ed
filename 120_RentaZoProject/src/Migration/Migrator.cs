/*
 * Runs data migration as a client job with a progress form, either for the whole application
 * (translation memories, termbases, corpora, light resources) or for one project, which also
 * converts its documents. CorrectVersionsForApplication asks each sub-migrator what is outdated,
 * shows AppMigrationForm on the parent form's thread, and passes the chosen lists to asyncConvert.
 * AsyncConvert is the project entry point. Both configure a fresh Migrator and run DoJob through
 * asyncConvertStart. DoJob splits a 900-point global progress bar into 100-point bands, one per
 * stage. The sub-migrators report progress back through the IMigraterContext members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Migration.Document;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.Controls.Job;
using RentaZo.Controls;
using System.IO;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common.GUI;
using System.Diagnostics;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using RentaZo.Common.Telemetry;
using RentaZo.DocConverters.ChainedConverter;
using LanguageData = RentaZo.Languages.LanguageData;
using Language = RentaZo.Languages.Language;


namespace RentaZo.Project.Migration
{
	public class Migrator : SimpleClientJobBase, IMigraterContext
	{
		/// <summary>
		/// Cleared only when one of the TM, TB, corpus or light-resource stages in DoJob throws;
		/// asyncConvertStart reads it after the job ends.
		/// </summary>
		bool success = true;
		
		private TMMigrater tmMigrator;
		private TBMigrater tbMigrator;
		private CorpusMigrater corpusMigrator;
		private LightResourceMigrater lightResourceMigrater;
		
		//needed for project migration
		private ProjectInfo projectInfo;
		/// <summary>
		/// Set only by AsyncConvert; ConvertAllDocuments and the project light-resource step use it
		/// as the project root.
		/// </summary>
		private string projectDirectory;
		private bool convertProjectLightResources;
		private bool convertDocuments;
		
		//we have more resources they are global in class
		private static List<TBGlobalInfo> tbinfos2convert;
		private static List<TMGlobalInfo> tminfos2convert;
		private static List<CorpusInfo> corpusInfos2convert;
		
		private static AppMigrationForm form;
		
		//needed for ask and convert in thread
		private static Bridarix.Utils.IParentForm parentForm;
		private static bool convertRes;

		private Migrator()
		{
			tmMigrator = new TMMigrater(this);
			tbMigrator = new TBMigrater(this);
			corpusMigrator = new CorpusMigrater(this);
			lightResourceMigrater = new LightResourceMigrater(this);
		}
		
		/// <summary>
		/// A marker file in the user's application data folder: if it exists, corpus migration is
		/// suppressed. Setting the property creates the file or deletes it, and does nothing if it
		/// is already in the requested state.
		/// </summary>
		internal static bool V6CorpusMigrationSuppressed
		{
			get
			{
				string appDirPath = System.IO.Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					AppDefines.ClientAppDirName);

				string toMigratePath = System.IO.Path.Combine(
					appDirPath,
					"Preferences-v80-corpus-nomigrate");

				return File.Exists(toMigratePath);
			}
			set
			{
				string appDirPath = System.IO.Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					AppDefines.ClientAppDirName);

				string toMigratePath = System.IO.Path.Combine(
					appDirPath,
					"Preferences-v80-corpus-nomigrate");

				if (!value && File.Exists(toMigratePath))
				{
					File.Delete(toMigratePath);
				}

				if (value && !File.Exists(toMigratePath))
				{
					// Create returns an open stream, which is disposed at once so that only the
					// empty file is left.
					File.Create(toMigratePath).Dispose();
				}
			}
		}
		
		public void WriteError(String text)
		{
			this.jobInfo.LogError(text);
		}
		
		public void WriteWarning(String text)
		{
			this.jobInfo.LogWarning(text);
		}
		
		public void WriteStatus(String text)
		{
			this.jobInfo.LogInfo(text);
		}
		
		public void ResetCurrentProgress()
		{
			jobInfo.CurrentProgress = 0;
		}

		#region IMigraterContext Members

		public bool Cancelled
		{
			get { return jobInfo.IsCancelled; }
		}

		/// <summary>
		/// Example: with CurrentProgress going from 4 to 5 and MaxProgress 20, the offset is
		/// 5*100/20 = 25, so a global value of 300 becomes 325.
		/// </summary>
		public void StepCurrentProgress()
		{
			jobInfo.CurrentProgress++;

			// convert current progress position (n / range) onto global range of 100 that the current range covers
			this.StepGlobalProgressInsideCurrent100Range((jobInfo.CurrentProgress * 100) / jobInfo.MaxProgress);
		}

		public void StepCurrentProgressWithoutGlobal()
		{
			jobInfo.CurrentProgress++;
		}

		public void SetCurrentProgressWithoutGlobal(int value)
		{
			jobInfo.CurrentProgress = value;
		}

		public void SetGlobalProgress(int value)
		{
			jobInfo.CurrentGlobalProgress = value;
		}

		/// <summary>
		/// Moves the global bar within the current hundred. Example: global 347 with offset 120 is
		/// clamped to 99, truncated to 300, and gives 399, so a stage never reaches the next band.
		/// </summary>
		public void StepGlobalProgressInsideCurrent100Range(int offset)
		{
			// trim value if it's over 99
			if (offset > 99)
			{
				offset = 99;
			}

			// truncate current value into a multiple of 100
			int newGlobalValue = ((jobInfo.CurrentGlobalProgress / 100) * 100);

			// offset by parameter (0-99)
			newGlobalValue += offset;

			// set global progress bar's new value
			jobInfo.CurrentGlobalProgress = newGlobalValue;
		}

		/// <summary>
		/// Starts a new range for the current bar, so StepCurrentProgress percentages are computed
		/// against this value.
		/// </summary>
		public void SetMaxProgress(int value)
		{
			jobInfo.CurrentProgress = 0;
			jobInfo.MaxProgress = value;
		}

		#endregion
		
		/// <summary>
		/// Each stage ends by setting global progress to the next multiple of 100, and after each
		/// stage a cancellation returns at once. Cancelling therefore also skips the application
		/// version update and the log.
		/// </summary>
		public override void DoJob()
		{
			// IMPORTANT: change this number when modifying the backup and conversion
			// logic (add or remove order of operations, for example)
			jobInfo.MaxGlobalProgress = 900;

			List<MigraterLogEntry> log = new List<MigraterLogEntry>();
			List<LightResourceMigraterLogEntry> lightResourceLog = new 
			List<LightResourceMigraterLogEntry>();
			
			try
			{
				//convert light resources
				lightResourceLog.AddRange(lightResourceMigrater.Convert());
				if (this.Cancelled)
				{
					return;
				}
				this.SetGlobalProgress(100);
				
				
				// backup TM directory before optimize, because optimizing can upgrades TM automaticly without real need
				// (see JIRA-1260)
				tmMigrator.Backup();
				if (this.Cancelled)
				{
					return;
				}
				this.SetGlobalProgress(200);
				
				// The TM, TB and corpus Convert calls take projectInfo by reference and may update
				// it before the later stages read it.
				log.AddRange(tmMigrator.Convert(ref projectInfo));
				if (this.Cancelled)
				{
					return;
				}
				this.SetGlobalProgress(300);
				
				
				// backup TB directory before optimize, because optimizing can upgrades TB automatically too 
				// (see JIRA-1260)
				tbMigrator.Backup();
				if (this.Cancelled)
				{
					return;
				}
				this.SetGlobalProgress(400);
				
				log.AddRange(tbMigrator.Convert(ref projectInfo));
				if (this.Cancelled)
				{
					return;
				}
				this.SetGlobalProgress(500);
				
				
				// backup corpus before doing the migration, because optimizing can upgrades corpus database too 
				// (see JIRA-1260)
				corpusMigrator.Backup();
				if (this.Cancelled)
				{
					return;
				}
				this.SetGlobalProgress(600);
				
				log.AddRange(corpusMigrator.Convert(ref projectInfo));
				if (this.Cancelled)
				{
					return;
				}
				this.SetGlobalProgress(700);
			}
			catch (Exception e)
			{
				this.success = false;

				throw e;
			}
			
			// This and the following steps run outside the try, so a failure here leaves success
			// unchanged.
			if (convertDocuments)
			{
				// the whole translation documents folder will be backed up during project backup in ProjectMigrater.Backup()
				// (won't be changed during project migration)
				ConvertAllDocuments();
			}
			if (this.Cancelled)
			{
				return;
			}
			this.SetGlobalProgress(800);
			
			if (convertProjectLightResources)
			{
				lightResourceMigrater.ConvertProjectLightResources(this.projectInfo, this.projectDirectory);
			}
			if (this.Cancelled)
			{
				return;
			}
			this.SetGlobalProgress(900);
			
			// The application version is recorded only after every stage has completed
			// uncancelled.
			if (!this.Cancelled)
			{
				LightResourceMigrater.SetVersionForApplication();
			}
			
			// making a migration log and write it out in Destkop folder
			if (tbMigrator.GetInfoCount() > 0
				|| tmMigrator.GetInfoCount() > 0 
				|| corpusMigrator.GetInfoCount() > 0
				|| lightResourceLog.Count > 0)
			{
				if (this.projectInfo == null)
				{
					createLog(log, lightResourceLog);
				}
			}
		}
		
		/// <summary>
		/// Reads each legacy document from the project's "Translation Documents" database, migrates
		/// it, and saves it into a new SqlCe project database. It then saves repetition entries and
		/// the properties of deleted and view documents. The legacy database is closed in finally,
		/// even on cancel or throw.
		/// </summary>
		private void ConvertAllDocuments() 
		{
			string conf = Path.Combine(projectDirectory, "Translation Documents");

			Translation2SQLCeSerialiser.OpenProjectDB(conf);

			try
			{
				bool isSourceRTL = LanguageData.IsRTL(projectInfo.LanguagePair.Source);

				using (SqlCeStorageService sqlStorage = SqlCeStorageService.CreateDatabase(projectDirectory, projectInfo.CoreInfo.ID, null))
				{
					ProjectTranslationDocumentInfoCollection translationInfos = projectInfo.TranslationInfos;

					// Three steps per document: after load, after migrate and after save. Example:
					// 10 documents give a range of 30.
					this.SetMaxProgress(translationInfos.Count * 3);

					List<IRepetitionDataSource> repList = new List<IRepetitionDataSource>();

					foreach (ProjectTranslationDocumentInfo info in translationInfos)
					{
						// Returning here disposes the new storage without saving repetitions or
						// the deleted and view entries.
						if (this.Cancelled)
						{
							return;
						}
						WriteStatus(String.Format(RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.LabelTextFormatTD"), info.Name));

						try
						{
							// load: ~ 1 tick

							LegacyTranslationDocData data = Translation2SQLCeSerialiser.Load(conf, info.DocumentGuid, info.Name, info.TargetLangCode);
							this.StepCurrentProgress();

							#region WriteWarning if document will not be able to be exported

							var filterName = info.DocumentInfo.StaticInfo.FilterName;
							
							// These documents are still migrated; the user only gets a warning
							// that they cannot be exported.
							if ((filterName == "RentaZo.DocConverters.StarTransit.TransitConverter")
								|| (filterName == "RentaZo.DocConverters.TTX.TTXConverter")
								|| (data.commonConfiguration is ChainedConverterConfiguration))
							{
								WriteWarning(String.Format(RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.DocumentWillNotExport"), info.Name));
							}

							#endregion

							// migrate: ~ 3 ticks

							bool targetIsRTL = LanguageData.IsRTL(new Language(data.TargetLangCode));

							// For a view document, the member document GUIDs are mapped to their
							// DocumentInfos through translationInfos; other documents pass null.
							TranslationDocumentCore doc = DocumentMigrator.MigrateDocument(data, info.DocumentInfo, this.projectDirectory, this.projectDirectory, out var serializableEx, info.IsView ? new ViewMemberDocumentContainer(info.ViewInfo.MemberDocuments.Select(g => translationInfos[g].DocumentInfo).ToArray()) : null, isSourceRTL, targetIsRTL);
							this.StepCurrentProgress();

							// save: ~ 80 ticks

							sqlStorage.SaveDocument(doc, null);

							// save tasks: all different size

							sqlStorage.SaveDocumentPropertiesAndExtraInfos(info.DocumentInfo,
								info.WorkflowInfo, serializableEx, null, null);

							// Each row of the migrated document gets a default repetition entry,
							// and all of them are written in one SaveRepetitions call after the
							// loop.
							var repForDoc = new RepetitionForDocument(info.TargetLangCode, info.DocumentGuid);
							foreach (TranslationRowImpl row in doc.Rows)
							{
								repForDoc[row.RowID] = default(RepetitionRowInfo);
							}
							repList.Add(repForDoc);
						}
						catch (Exception ex)
						{
							// A failed document is logged and skipped. It gets no repetition
							// entry, and its third progress step is not taken.
							WriteWarning($"Migration of document '{info.Name}' failed.");
							handleException(ex);
							Log.WriteError("Migration failed for document.", ex);
							continue;
						}

						this.StepCurrentProgress();
					}

					// Ticks: ~ 980 ticks

					sqlStorage.SaveRepetitions(projectInfo.CoreInfo.TargetLangCodes, repList);

					// Ticks: variable (0-4) per save

					foreach (ProjectTranslationDocumentInfo deletedInfo in projectInfo.DeletedTranslationInfos)
					{
						sqlStorage.SaveDocumentPropertiesAndExtraInfos(deletedInfo.DocumentInfo,
							deletedInfo.WorkflowInfo, null, null, null);
					}

					// Ticks: variable (~0-4) per save

					foreach (ProjectTranslationDocumentInfo viewInfo in projectInfo.ViewInfos)
					{
						sqlStorage.SaveDocumentPropertiesAndExtraInfos(viewInfo.DocumentInfo,
							viewInfo.WorkflowInfo, null, null, null);
					}
				}
			}
			finally
			{
				Translation2SQLCeSerialiser.CloseProjectDB();
			}
		}

		/// <summary>
		/// Writes the migration log as a text file on the Desktop and then starts a process on that
		/// file's path.
		/// </summary>
		private void createLog(List<MigraterLogEntry> log, List<LightResourceMigraterLogEntry> lightResourceLog) 
		{
  			//count the log files on Desktop
			DirectoryInfo dir = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			// The directory listing is taken once, before the loop. Example: if "X.txt" and "X
			// (1).txt" both exist, the loop tries "X (1).txt" next and settles on "X (2).txt".
			FileInfo[] logFiles = dir.GetFiles("*.txt");
			
			String logName = RentaZoResourceManager.Instance.GetString("Migrater.LogName") + ".txt";
			bool nameCrashes = false;
			int i = 1;
			
			//if _log_ alrady exists in any name, add iterator to end of the file name
			do {
				nameCrashes = false;
				
				//if any file has _log_ alrady in any name
				for(int j = 0; j < logFiles.Length; j++)
				{
					if (logFiles[j].Name == logName)
					{
						nameCrashes = true;
						break;
					}
				}
				
				if (nameCrashes)
				{
					logName = RentaZoResourceManager.Instance.GetString("Migrater.LogName") + " (" + i.ToString() + ").txt";
					i++;
				}
			} while (nameCrashes);
			
			StreamWriter w = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + logName, false);
			
			//headers
			if (lightResourceLog.Count > 0)
			{
				String header = RentaZoResourceManager.Instance.GetString("Migration.LightResources.LogHeader");
				w.WriteLine(header);
				
				for(int j = 0; j < lightResourceLog.Count; j++)
				{
					w.WriteLine(lightResourceLog[j].ToString());
				}
				
				w.WriteLine();
				w.WriteLine();
			}
			
			//content
			for(int j = 0; j < log.Count; j++)
			{
				w.WriteLine(log[j].ToString());
				w.WriteLine();
				w.WriteLine();
			}
			w.Close();
			
			ProcessStartInfo startInfo = new ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + logName);
	    	Process process = new Process();
	    	process.StartInfo = startInfo;
	    	process.Start();
  		}

		
		//asyncConvert: if no name conflict happens with the log file name, just write out the conversion infor also
		//creates the log in desktop folder
		private static bool asyncConvert(Bridarix.Utils.IParentForm owner, List<TBGlobalInfo> tbinfos, List<TMGlobalInfo> tminfos, List<CorpusInfo> corpusinfos, string tbBackupFolderPath, string tmBackupFolderPath, string corpusBackupFolderPath, string resourceFolderPath
		                        ) 
		{
			
			Migrator migrator = new Migrator();
			
			// TM list
			if (tminfos.Count > 0)
			{
				migrator.tmMigrator.BackupFolderPath = tmBackupFolderPath;
				migrator.tmMigrator.AddTM(tminfos);
			}
			
			// TB list
			if (tbinfos.Count > 0)
			{
				migrator.tbMigrator.BackupFolderPath = tbBackupFolderPath;
				migrator.tbMigrator.AddTB(tbinfos);
			}
			
			// Corpus list
			if (corpusinfos.Count > 0)
			{
				migrator.corpusMigrator.BackupFolderPath = corpusBackupFolderPath;
				migrator.corpusMigrator.AddCorpora(corpusinfos);
			}
			
			// Light Resources
			if (resourceFolderPath != null)
			{
				migrator.lightResourceMigrater.ResourceFolderPath = resourceFolderPath;
			}
			
			return asyncConvertStart(migrator, owner, RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.CaptionMisc"));
		}


		//For project migration
		public static bool AsyncConvert(Bridarix.Utils.IParentForm owner, List<TBGlobalInfo> tbinfos, List<TMGlobalInfo> tminfos, List<CorpusInfo> corpusinfos, string tbBackupFolderPath, string tmBackupFolderPath, string corpusBackupFolderPath, ProjectInfo projectInfo, string projectDirectory, bool need2convertProjectLightResources, bool need2convertDocuments, List<string> removalLog)
		{
			Migrator migrator = new Migrator();
			
			// TM list
			if (tminfos.Count > 0)
			{
				migrator.tmMigrator.BackupFolderPath = tmBackupFolderPath;
				migrator.tmMigrator.AddTM(tminfos);
			}
			
			// TB list
			if (tbinfos.Count > 0)
			{
				migrator.tbMigrator.BackupFolderPath = tbBackupFolderPath;
				migrator.tbMigrator.AddTB(tbinfos);
			}
			
			// Corpus list
			if (corpusinfos.Count > 0)
			{
				migrator.corpusMigrator.BackupFolderPath = corpusBackupFolderPath;
				migrator.corpusMigrator.AddCorpora(corpusinfos);
			}
			
			migrator.projectInfo = projectInfo;
			migrator.projectDirectory = projectDirectory;
			migrator.convertDocuments = need2convertDocuments;
			migrator.convertProjectLightResources = need2convertProjectLightResources;
			
			//log for removal
			foreach(string s in removalLog)
			{
				migrator.WriteWarning(s);
			}
			
			return asyncConvertStart(migrator, owner, RentaZoResourceManager.Instance.GetString("Project.Migration.Caption"));
		}
		
		/// <summary>
		/// Runs the job under a progress form and blocks until that form is closed. It returns true
		/// only if no stage threw and the job was not cancelled.
		/// </summary>
		private static bool asyncConvertStart(Migrator m, Bridarix.Utils.IParentForm owner, string caption)
		{
			m.jobInfo.Description = caption;

			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(m, owner);

			return m.success && !m.Cancelled;
		}

		#region methods that are using threads

		#region "Central method" that creates threads

		//if AppMigrationForm is needed, this method could be used, this method decides what to use for the conversion
		//thread
		public static bool CorrectVersionsForApplication()
		{
			tbinfos2convert = new List<TBGlobalInfo>();
			tminfos2convert = new List<TMGlobalInfo>();
			corpusInfos2convert = new List<CorpusInfo>();

			ulong tmSize = 0;
			ulong tbSize = 0;
			ulong corpusSize = 0;

			bool tmWarning = TMMigrater.CorrectVersionsForApplication(out tminfos2convert, out tmSize);
			bool tbWarning = TBMigrater.CorrectVersionsForApplication(out tbinfos2convert, out tbSize);
			bool corpusWarning = CorpusMigrater.CorrectVersionsForApplication(out corpusInfos2convert, out corpusSize);
			bool lightResourceMigraterWarning = LightResourceMigrater.CorrectVersionsForApplication();
			
			// The suppression marker only clears the corpus flag passed to the form;
			// corpusInfos2convert stays filled.
			if (V6CorpusMigrationSuppressed)
			{
				corpusWarning = false;
			}
			
			bool needMigration = tmWarning || tbWarning || corpusWarning || lightResourceMigraterWarning;

			if (!needMigration)
			{
				LightResourceMigrater.SetVersionForApplication();

				return true;
			}
			
			form = new AppMigrationForm(tmWarning, tbWarning, corpusWarning, lightResourceMigraterWarning, tmSize, tbSize, corpusSize);
		
			//find owner form
			parentForm = ThreadParentFormHelper.ApplicationMainForm;
			// When the main form is not visible, a parent form is created from the splash screen.
			if (!parentForm.Visible)
			{
				parentForm = ParentForm.CreateParentForm(RentaZo.Common.GUI.Splash.TheSplashForm);
			}
			
			form.ShowInTaskbar = parentForm == null ? true : false;

			//send doing the migration to thread
			parentForm.SyncInvoke(new Action(askAndConvertInThread));
			
			return convertRes;
		}
		
		/// <summary>
		/// Answering No makes the result false. If the user drops corpora and no TB, TM or
		/// light-resource work is left, the result is true without running a job.
		/// </summary>
		private static void askAndConvertInThread()
		{
			//ask for migration with message box
			if (form.ShowDialog(parentForm) == System.Windows.Forms.DialogResult.No) {
				convertRes = false;
				return;
			}
			
			if (!form.Need2MigrateCorpora)
			{
				corpusInfos2convert.Clear();
				
				// nothing has left 2 migrate
				if (tbinfos2convert.Count == 0 && tminfos2convert.Count == 0 && form.ResourceFolderPath == null)
				{
					convertRes = true;
					return;
				}
			}
			
			convertRes = asyncConvert(parentForm, tbinfos2convert, tminfos2convert, corpusInfos2convert, form.TBBackupFolderPath, form.TMBackupFolderPath, form.CorpusBackupFolderPath, form.ResourceFolderPath
			                         );
		}

		#endregion

		// returns directory size recursively
		public static ulong GetDirectorySize(string path)
		{
			ulong size = 0;
			if (!Directory.Exists(path))
				return size;

			string[] dirs = Directory.GetDirectories(path);

			foreach (string dir in dirs)
			{
				size += GetDirectorySize(dir);
			}
			
			//the current directory (file size)
			string[] files = Directory.GetFiles(path);
			
			foreach (string file in files)
			{
				size += (ulong)new FileInfo(file).Length;
			}

			return size;
		}
		#endregion
		

	}
	

}
