using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.Import;
using RentaZo.Termbase.Import;
using RentaZo.Termbase.General.Import;
using RentaZo.Common.ResFx;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common.Utils;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;

namespace RentaZo.Termbase
{
	/// <summary>
	/// This class implements basic termbase import operation.
	/// </summary>
	public class TBImporter : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		/// <summary>
		/// Set only when a zip was picked; DoJob then extracts the archive in full and disposes its
		/// temp folder.
		/// </summary>
		private ZipTempInfo zipTempInfo = null;

		private class ZipTempInfo
		{
			public string ZipPath { get; set; }
			public string TempPath { get; set; }
			public IDisposable TempFolder { get; set; }

			public ZipTempInfo( string zipPath, string tempPath, IDisposable tempFolder )
			{
				ZipPath = zipPath;
				TempPath = tempPath;
				TempFolder = tempFolder;
			}
		}

		/// <summary>
		/// Starts an import operation. The operation shows the open file dialog for the user to pick up a file to import. 
		/// </summary>
		/// <param name="owner">Owner window for the import dialogs.</param>
		/// <param name="info">Info class for the termbase.</param>
		public static void Import( Form owner, TBGlobalInfo info )
		{
			Import( owner, info, null );
		}

		/// <summary>
		/// Starts an import operation that will use already existing import handler.
		/// </summary>
		/// <remarks>
		/// 	<para>
		/// 	If you need to import several files to a single tb, use this overload.
		/// 	Instantiate a remote or local TB import handler and pass it to consecutive method calls.
		/// 	</para>
		/// 	<para>
		/// 	Any TB import exception is bubbled up without closing the import handler. Catch these
		/// 	exceptions to close the import handler. TB import handler is closed by transaction, no
		/// 	"nonfatal" exceptions can be used to continue imports.
		/// 	</para>
		/// </remarks>
		/// <param name="owner">
		/// Owner window for the import dialogs.
		/// </param>
		/// <param name="info">
		/// Info class for the termbase.
		/// </param>
		/// <param name="externalImportHandler">
		/// An external TB import handler. You need to take care of closing it.
		/// You can pass a null reference to get an import handler that starts and closes
		/// its own transaction silently.
		/// </param>
		public static void Import( Form owner, TBGlobalInfo info, ITBImportHandler externalImportHandler )
		{
			var ofd = new OpenFileDialog();

			ofd.InitialDirectory = UserApplicationData.Instance.DocumentPath;
			ofd.Filter =
				RentaZoResourceManager.Instance.GetString( "FileNameFilters.CSV" ) + " (*.csv)|*.csv|" +
				RentaZoResourceManager.Instance.GetString( "FileNameFilters.TSV" ) + " (*.txt, *.tsv)|*.txt;*.tsv|" +
				RentaZoResourceManager.Instance.GetString( "FileNameFilters.TMX" ) + " (*.tmx)|*.tmx|" +
				RentaZoResourceManager.Instance.GetString( "FileNameFilters.ExcelFiles" ) + " (*.xls, *.xlsx)|*.xls;*.xlsx|" +
				RentaZoResourceManager.Instance.GetString( "FileNameFilters.MultitermFiles" ) + " (*.xml)|*.xml|" +
				RentaZoResourceManager.Instance.GetString( "FileNameFilters.TBX" ) + " (*.tbx)|*.tbx|" +
				RentaZoResourceManager.Instance.GetString( "FileNameFilters.ZIP" ) + " (*.zip)|*.zip|" +
				RentaZoResourceManager.Instance.GetString( "FileNameFilters.AllSupported" ) + "|*.csv;*.txt;*.tsv;*.tmx;*.xls;*.xlsx;*.xml;*.tbx;*.zip"
				;

			// Index 8 is the last filter, "all supported" (filter indexes start at 1).
			ofd.FilterIndex = 8;

			if( DialogResult.OK != ofd.ShowDialog( owner ) )
			{
				ofd.Dispose();
				return;
			}

			UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName( ofd.FileNames[ 0 ] );

			var fileToImport = ofd.FileName;

			// The user might want to import a TB archive with attachments.
			bool isZip = Path.GetExtension(fileToImport).ToLowerInvariant() == ".zip";

			string zipPath = null;
			string zipAbsolutePath = null;
			IDisposable tempFolder = null;

			if(isZip)
			{
				zipPath = fileToImport;

				try
				{
					tempFolder = createTempFolder(out zipAbsolutePath);

					// Attachments are skipped here because this pass only finds the data file;
					// DoJob extracts everything later.
					unzip(zipPath, zipAbsolutePath, false);

					List<string> csvs = Directory.EnumerateFiles(zipAbsolutePath, "*.csv", SearchOption.TopDirectoryOnly).ToList();
					List<string> xmls = Directory.EnumerateFiles(zipAbsolutePath, "*.xml", SearchOption.TopDirectoryOnly).ToList();

					// A zip must hold either CSV or XML at its top level, not both.
					if(csvs.Any() && xmls.Any())
						throw new UserException(ExceptionMessageSources.DevelopmentError, "TBImport.MultipleFileFormats");

					if(csvs.Count == 1)
					{
						fileToImport = csvs.Single();
					}
					else if(xmls.Count == 1)
					{
						fileToImport = xmls.Single();

						// We will be working with the media page directly.
						if(info.IsRemote())
							tempFolder.Dispose();
					}
					else if(csvs.Count > 1)
						throw new UserException(ExceptionMessageSources.DevelopmentError, "TBImport.MultipleCSV");
					else if(xmls.Count > 1)
						throw new UserException(ExceptionMessageSources.DevelopmentError, "TBImport.MultipleXML");
					else
						throw new UserException(ExceptionMessageSources.DevelopmentError, "TBImport.InvalidZIP");
				}
				catch
				{
					// Releases the temp folder on any failure before rethrowing, because no job
					// exists yet to clean it up.
					tempFolder?.Dispose();
					ofd.Dispose();

					throw;
				}
			}

			try
			{
				ITermbaseParser parser = null;
				TBImporter importer = null;
				string descr = null;
				JobBaseWithExecutionContext<IGuiContextProgressForm> job = null;

				switch (getTBImportTypeFromPath(fileToImport))
				{
					case TermbaseImportType.CSV:
						parser = new GUI.Import.CSVImporter(fileToImport, info);
						descr = TBJobInfoDescriptionProvider.GetDescription(info.Name,
							TBJobInfoDescriptionProvider.Actions.Import,
							TBJobInfoDescriptionProvider.FileFormats.Csv);
						break;
					case TermbaseImportType.Excel:
						parser = new ExcelImporter(fileToImport, info);
						descr = TBJobInfoDescriptionProvider.GetDescription(info.Name,
							TBJobInfoDescriptionProvider.Actions.Import,
							TBJobInfoDescriptionProvider.FileFormats.Excel);
						break;
					case TermbaseImportType.Multiterm:
						descr = TBJobInfoDescriptionProvider.GetDescription(info.Name,
							TBJobInfoDescriptionProvider.Actions.Import,
							TBJobInfoDescriptionProvider.FileFormats.Multiterm);

						// Here we are going to start two different processes.
						// One for client side, one for server side.
						if (info.IsLocal())
						{
							var gii = TBFunctions.Registry.GetInfo(info.Guid, info.Type);

							// For a zip the job gets the archive path, not the extracted XML.
							job = new MultitermLocalImporterJob(gii, externalImportHandler, isZip ? zipPath : fileToImport, true, true);

							job.JobInfo.JobStatusChanged +=
								i =>
								{
									// The temp folder is kept until the job finishes, because the
									// job runs after this method returns.
									if(i.IsExecutionFinished)
										tempFolder?.Dispose();
								};
						}
						else
						{
							if (info.TBType == TBType.LanguageTerminal)
							{
								throw new NotSupportedException("This operation is not supported for Language Terminal resources.");
							}

							// External import handler unneeded.
							((IDisposable)externalImportHandler)?.Dispose();
							externalImportHandler = null;

							if(!isZip)
							{
								// A bare XML is packed with its media folder into a zip in a fresh
								// temp folder so the server job receives one archive.
								tempFolder = createTempFolder(out zipAbsolutePath);
								zipPath = zipMultiterm(zipAbsolutePath, fileToImport);
								isZip = true;
							}

							// isZip was just set to true, so the last argument is always false on
							// this path.
							job = new MultitermImporterClientJobMonitoringServerJob(info.Url, zipPath, fileToImport, info.Guid, true, true, !isZip);

							job.JobInfo.JobStatusChanged +=
								i =>
								{
									if(i.IsExecutionFinished)
										tempFolder?.Dispose();
								};
						}
						break;
					case TermbaseImportType.TBX:
						descr = TBJobInfoDescriptionProvider.GetDescription(info.Name,
							TBJobInfoDescriptionProvider.Actions.Import,
							TBJobInfoDescriptionProvider.FileFormats.Tbx);

						// External import handler unneeded.
						((IDisposable)externalImportHandler)?.Dispose();
						externalImportHandler = null;

						// Here we are going to start two different processes, as above.
						if (info.IsLocal())
						{
							var gii = TBFunctions.Registry.GetInfo(info.Guid, info.Type);

							// The TBX import always uses en-us as culture and UI culture, whatever
							// the user's locale.
							var options = new TBXImportOptions() { Culture = new CultureInfo("en-us"), MultitermImportMode = true, UICulture = new CultureInfo("en-us") };
							job = new TBXLocalImporterJob(gii, options, fileToImport);
						}
						else
						{
							if (info.TBType == TBType.LanguageTerminal)
							{
								throw new NotSupportedException("This operation is not supported for Language Terminal resources.");
							}

							var options = new TBXImportOptions() { Culture = new CultureInfo("en-us"), MultitermImportMode = true, UICulture = new CultureInfo("en-us") };
							job = new TBXImporterClientJobMonitoringServerJob(info.Guid, info.Url, fileToImport, options);
						}
						break;
					default:
						descr = TBJobInfoDescriptionProvider.GetDescription(info.Name,
							TBJobInfoDescriptionProvider.Actions.Import,
							TBJobInfoDescriptionProvider.FileFormats.Tmx);
						parser = new TBTmxParserWithImportSettingsForm(owner, info, fileToImport, fileToImport + ".log", false);
						break;
				}

				if (parser != null)
				{
					// A false result from Init ends the import quietly, for example when the user
					// cancels a settings form.
					if (!parser.Init())
					{
						tempFolder?.Dispose();
						return;
					}

					importer = new TBImporter(owner, info, fileToImport, externalImportHandler, parser);

					if (descr != null)
						importer.JobInfo.Description = descr;

					if (isZip)
					{
						importer.zipTempInfo = new ZipTempInfo(zipPath, zipAbsolutePath, tempFolder);
					}

					// If an external import handler is passed along, then the TBImporter instance
					// should not make any decisions concerning stopping the import.
					if (externalImportHandler != null)
						ClientJobExecuter.ExecuteWithProgressForm(importer, owner, false, false);
					else
						ClientJobExecuter.ExecuteWithHideableProgress(importer, owner, true, true, null);
				}
				else
				{
					if (descr != null)
						job.JobInfo.Description = descr;

					// In this case, we are running a job locally and a next
					// job remotely which will handle the real file processing.
					ClientJobExecuter.ExecuteWithHideableProgress(job, owner, true, true, null);
				}
			}
			catch (Exception ex)
			{
				if (ex is TBReadOnlyException)
				{
					MessageBox.Show( owner, RentaZoResourceManager.Instance.GetString( 
						"TermBase.TBGlobalSettingsControl.CSVImportReadOnly.Text" ),
						AppDefines.AppName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning );
				}
				else
					if ( ex is Bridarix.Utils.Threading.ExclusionException ||
						ex is TBExclusionException ||
						( ex is TBIdentifiedException && ex.InnerException is TBExclusionException ) )
					{
						System.Windows.Forms.MessageBox.Show( owner, RentaZoResourceManager.Instance.GetString( 
							"TermBase.TBGlobalSettingsControl.CSVImportExclusion.Text" ),
							AppDefines.AppName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning );
					}
					else
					{
						RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessExceptionWithResId( ex, "Common.InitFailed", false );
					}

				// Releases the temp folder on failure, because no job completion event will do it.
				tempFolder?.Dispose();
			}
			finally
			{
				ofd?.Dispose();
			}
		}

		/// <summary>
		/// Create a temporary folder in an effective scope.
		/// </summary>
		/// <param name="tempPath">Absolute path of the temp folder.</param>
		/// <returns>The disposable object. Dispose to release the scope.</returns>
		private static IDisposable createTempFolder(out string tempPath)
		{
			return TempPathHelper.GetTempFolderForScope(out tempPath);
		}

		/// <summary>
		/// Extract all entries from given zip archive to the given directory.
		/// </summary>
		/// <param name="zipPath">Path of the original zip file.</param>
		/// <param name="destinationPath">Path of the destination folder.</param>
		/// <param name="unzipAttachments">True if you want to unzip attachment\ folder files.</param>
		private static void unzip( string zipPath, string destinationPath, bool unzipAttachments = true )
		{
			ZipInputStream zipInputStream = null;

			try
			{
				zipInputStream = new ZipInputStream( File.OpenRead( zipPath ) );
				ZipEntry zipEntry;

				while ((zipEntry = zipInputStream.GetNextEntry()) != null)
				{
					// Entry names are compared using a backslash, so this only matches archives
					// that store paths with '\'.
					if (unzipAttachments || !zipEntry.Name.StartsWith(@"attachment\"))
					{
						// The resolver maps the entry name to a path under destinationPath.
						string fileName = ZipEntryPathResolver.Resolve(destinationPath, zipEntry.Name);
						if (!Directory.Exists(Path.GetDirectoryName(fileName)))
							Directory.CreateDirectory(Path.GetDirectoryName(fileName));

						// Entries ending in '/' are directories; only their folder is created.
						if (!zipEntry.Name.EndsWith("/")) //if a file ends with '/' it's a directory
						{
							using (FileStream streamWriter = new FileStream(fileName, FileMode.Create, FileAccess.Write))
							{
								int size;
								byte[] data = new byte[1024 * 64];
								do
								{
									size = zipInputStream.Read(data, 0, data.Length);
									streamWriter.Write(data, 0, size);
								} while (size > 0);
								streamWriter.Close();
							}
						}
					}
				}
			}
			catch
			{
				// Whatever the exception cause, the file is likely not valid.
				throw new UserException(ExceptionMessageSources.DevelopmentError, "TBImport.InvalidZIP");
			}
			finally
			{
				zipInputStream?.Close();
			}
		}

		/// <summary>
		/// Create a ZIP archive for a XML file with all its related files.
		/// </summary>
		/// <param name="destinationFolder">Folder where the ZIP archive is placed.</param>
		/// <param name="xmlPath">Path to the source XML file.</param>
		/// <returns>Path of the resulting zip file.</returns>
		private static string zipMultiterm(string destinationFolder, string xmlPath)
		{
			// The zip takes the XML's base name, e.g. terms.xml becomes terms.zip in
			// destinationFolder.
			string zipPath = Path.Combine(destinationFolder, Path.ChangeExtension(Path.GetFileNameWithoutExtension(xmlPath), ".zip"));

			using (var outputStream = new ZipOutputStream(File.Create(zipPath)))
			{
				outputStream.SetLevel(9);

				var filesToZip = new List<string> { Path.GetFileName(xmlPath) };

				// Media sit next to the XML in "media_<name>" and are stored under that same
				// relative name so the server can pair them with the XML.
				string mediaDirName = "media_" + Path.GetFileNameWithoutExtension(xmlPath);
				string directory = Path.Combine(Path.GetDirectoryName(xmlPath), mediaDirName);

				// Add media folder if there is one.
				if (Directory.Exists(directory))
					filesToZip = filesToZip.Concat(Directory.EnumerateFiles(directory).Select(f => Path.Combine(mediaDirName, Path.GetFileName(f)))).ToList();

				foreach (string filePath in filesToZip)
				{
					outputStream.PutNextEntry(new ZipEntry(filePath));

					using (FileStream fs = File.OpenRead(Path.Combine(Path.GetDirectoryName(xmlPath), filePath)))
					{
						int sourceBytes;
						byte[] buffer = new byte[4096];

						do
						{
							sourceBytes = fs.Read(buffer, 0, buffer.Length);
							outputStream.Write(buffer, 0, sourceBytes);
						} while (sourceBytes > 0);
					}
				}

				// Finish/Close arent needed strictly as the using statement does this automatically
				outputStream.Finish();
				outputStream.Close();
			}

			return zipPath;
		}

		protected ITermbaseParser tbParser;
		protected TBGlobalInfo tbInfo;
		protected ITBImportHandler tbHandler;
		protected int phases;
		protected string fileToImport;
		protected ProjectTBManager tbManager;

		public TBImporter( Form owner, TBGlobalInfo tbInfo, string fileToImport, ITBImportHandler tbHandlerp, 
			ITermbaseParser tbParser )
		{
			this.tbHandler = tbHandlerp;
			this.tbParser = tbParser;
			this.phases = tbParser.Phases;
			this.tbInfo = tbInfo;
			this.fileToImport = fileToImport;

			tbParser.ImportStarted += tbImporter_ImportStarted;
			tbParser.EntryImported += tbImporter_EntryImported;
			tbParser.ImportFinished += tbImporter_ImportFinished;
			tbParser.SectionProcessed += handleSectionProcessed;
			tbParser.PhaseStarted += handlePhaseStarted;
			tbParser.PhaseFinished += handlePhaseFinished;
			tbParser.FinalMessage += handleFinalMessage;
			tbParser.LogMessage += handleLogMessage;
			tbParser.LogWarning += handleLogWarning;

			tbParser.SetProgressContext(JobInfo);
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Import.TB.Caption");
			// Several phases move global progress one step per phase; a single phase shows it as a
			// percentage.
			JobInfo.HasNonGradualGlobalProgress = phases > 1;
			JobInfo.JobTypeId = JobTypeIds.ImportTB;
		}

        /// <summary>
        /// Handles import-started event
        /// </summary>
		protected void tbImporter_ImportStarted(object sender)
		{
		}

        /// <summary>
        /// Handles import-finished event
        /// </summary>
		protected void tbImporter_ImportFinished(object sender)
		{
			// Commit uploads the last partial batch, so it must run after the last EntryImported
			// event.
			tbHandler.Commit();
		}

        /// <summary>
        /// Handles entry-imported event
        /// </summary>
		/// <param name="entry">The imported entry</param>
		protected void tbImporter_EntryImported(object sender, TBEntry entry)
		{
			tbHandler.AddEntry(entry);
		}
		
		/// <summary>
		/// Handler of the custom SectionProcessed event.
		/// </summary>
		/// <param name="sender">Object that raised the event.</param>
		/// <param name="percent">Percentage of finished work.</param>
		protected virtual void handleSectionProcessed( object sender, int percent )
		{
			JobInfo.MaxProgress = 100;
			JobInfo.CurrentProgress = percent;

			// With one phase, global progress follows section progress; otherwise
			// handlePhaseFinished moves it by steps.
			if( phases == 1 )
			{
				JobInfo.MaxGlobalProgress = 100;
				JobInfo.CurrentGlobalProgress = percent;
			}
		}

		protected virtual void handlePhaseStarted( object sender, string name, bool reset )
		{
			JobInfo.StatusNewPhase( name );
			JobInfo.LogInfo( CommonProgressTexts.PhaseStarted );
			
			if ( GuiContext != null && tbParser.PreProcessingFinished )
				GuiContext.MakeProgressFormHideable();
		}

		protected virtual void handlePhaseFinished( object sender, bool step )
		{
			JobInfo.CurrentProgress = 0;
			JobInfo.CurrentGlobalProgress++;
			JobInfo.LogInfo( CommonProgressTexts.PhaseFinished );
		}

		protected virtual void handleFinalMessage( object sender, string message )
		{
			JobInfo.LogInfo( string.Format( RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ImportedFrom"),
				fileToImport ) );
		}
		
		private void handleLogMessage( object sender, string message )
		{
			JobInfo.LogInfo( message );
		}

		private void handleLogWarning( object sender, string message )
		{
			JobInfo.LogWarning( message );
		}

		/// <summary>
		/// Performs the tb import.
		/// </summary>
		/// <exception cref="Exception">
		/// Any exception is bubbled up to the caller.
		/// </exception>
		public override void DoJob()
		{
			if ( phases == 1 )
				JobInfo.MaxGlobalProgress = 100;
			else
				JobInfo.MaxGlobalProgress = phases;

			JobInfo.MaxProgress = 100;

			bool ownHandler = false;

			// No handler from outside means this job opens one and must close it in finally.
			if (tbHandler == null)
			{
				TBDirectAccessHelper.InitTBImportHandler( tbInfo, out tbHandler, false );

				ownHandler = true;
			}

			try
			{
				if(zipTempInfo != null)
				{
					// Extracts the whole zip again, attachments included, because the parser needs
					// the media files.
					unzip(zipTempInfo.ZipPath, zipTempInfo.TempPath);
				}

				tbParser.TBImportHandler = tbHandler;
				tbParser.Import();
			}
			finally
			{
				if (ownHandler)
					TBDirectAccessHelper.UnInitTBImportHandler( tbInfo, ref tbHandler );

				if(zipTempInfo != null)
					zipTempInfo.TempFolder?.Dispose();
			}
		}

		/// <summary>
		/// For now it's based on the extension of the filename.
		/// </summary>
		private static TermbaseImportType getTBImportTypeFromPath( string file )
		{
			switch (Path.GetExtension(file).ToLower(CultureInfo.InvariantCulture))
			{
				default:
					return TermbaseImportType.CSV;
				case ".tmx":
					return TermbaseImportType.Tmx;
				case ".xls":
				case ".xlsx":
					return TermbaseImportType.Excel;
				case ".xml":
					return TermbaseImportType.Multiterm;
				case ".tbx":
					return TermbaseImportType.TBX;
			}
		}
	}
}
