/*
 * Imports a TIPP package, which is a zip archive, into a new project, or writes a response package
 * when the package is rejected. BeginWizard drives the flow. The constructor checks the file
 * extension, then parseEnvelope reads the archive twice: first it collects the entry names of the
 * nested resources.zip into bilingual, reference and TM lists, then it parses manifest.xml for
 * languages, task type and resource locations. If the envelope passes, CreateNewProject builds the
 * ProjectDocument from the parsed languages, the project form is shown, and ImportContents runs
 * this job, whose DoJob extracts the package to a temporary folder and imports documents, TMs and
 * reference files. The resource lists, language codes and descriptor filled during parsing are the
 * state every later step reads, so parsing must come first.
 */
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using RentaZo.Project.Telemetry;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.TranslationMemory.Import;
using RentaZo.Translation.Storage;
using RentaZo.Utils.Zip;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using RentaZo.Languages;
using TempPathHelper = Bridarix.Utils.TempPathHelper;

namespace RentaZo.Project.LogicAndData.TIPPPackage
{
	public class TIPPPackageImportController : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		/// <summary>
		/// Wraps one stream as an IStaticDataSource so that ZipFile.Add can take the generated
		/// manifest straight from memory instead of from a file.
		/// </summary>
		private class CustomStaticDataSource : IStaticDataSource
		{
			private Stream stream;

			public Stream GetSource()
			{
				return stream;
			}

			public void SetStream(Stream inputStream)
			{
				stream = inputStream;
				// Rewinds the stream so the zip update reads the manifest from its first byte;
				// otherwise reading would start wherever the writer left the position.
				stream.Position = 0L;
			}
		}

		/// <summary>
		/// Tracks which manifest section the streaming parser is in. File, ReferenceFile and
		/// Location elements, and the Creator child fields, mean something only in the right state.
		/// </summary>
		private enum ManifestParts
		{
			None,
			BilingualFile,
			GlobalDescriptor,
			Creator,
			ReferenceFile,
			Resources,
			ResourceSectionBilingual,
			ResourceSectionReference,
			ResourceSectionTM,
			TaskRequest,
			TMFile
		}

		/// <summary>
		/// Holds the request manifest's GlobalDescriptor, Creator and Tool values, which
		/// generateResponseManifest echoes back inside InResponseTo. Any value not found stays null
		/// and is written as an empty string.
		/// </summary>
		private class GlobalDescriptor
		{
			public string UniquePackageID;

			public string Name;

			public string ID;

			public string Date;

			public string TaskType;

			public string ToolName;

			public string ToolID;

			public string ToolVersion;
		}

		/// <summary>
		/// Each setter stores a value only while its field is still null, so the first problem
		/// found in the manifest decides the message, response and comment. For example, a package
		/// that has an unsupported task type and also a missing resource reports only the task
		/// type.
		/// </summary>
		private class ResponseData
		{
			private string errorMessage;

			private string response;

			private string comment;

			public string ErrorMessage
			{
				get
				{
					return errorMessage;
				}
				set
				{
					if (errorMessage == null)
					{
						errorMessage = value;
					}
				}
			}

			public string Response
			{
				get
				{
					return response;
				}
				set
				{
					if (response == null)
					{
						response = value;
					}
				}
			}

			public string Comment
			{
				get
				{
					return comment;
				}
				set
				{
					if (comment == null)
					{
						comment = value;
					}
				}
			}
		}

		/// <summary>
		/// Filled by importLanguageFiles from the document import job, and shown by ImportContents
		/// even when the job was cancelled or failed.
		/// </summary>
		private ImportReport[] docImportReports;

		private TIPPPackageImportController.GlobalDescriptor globalDescriptor;

		/// <summary>
		/// Every TM that createTM has created, so that ImportContents can unregister and delete
		/// them all when the job is cancelled or fails.
		/// </summary>
		private List<TMGlobalInfo> importedTMs;

		private string projectName;

		/// <summary>
		/// Full entry names inside resources.zip, keeping their folder prefix, e.g.
		/// "bilingual/doc1.xlf". They resolve against the extracted "resources" folder and are
		/// checked against manifest Location values.
		/// </summary>
		private List<string> resBilingual;

		private TIPPPackageImportController.ResponseData responseData;

		private List<string> resReference;

		private List<string> resTM;

		/// <summary>
		/// Three-letter code converted from the manifest's SourceLanguage. It stays null if the
		/// element is missing or its code is unknown.
		/// </summary>
		private string sourceLangCode;

		/// <summary>
		/// Set only when the version attribute is digits, one dot, digits: "1.5" is kept, but
		/// "1.5.1" and "v1.5" are ignored.
		/// </summary>
		private string tippVersion;

		public DocumentConverterConfigurationBase Config { get; private set; }

		public ImportMetaData ImportMetaData { get; private set; }

		/// <summary>
		/// Set by parseEnvelope to true exactly when resources.zip holds at least one reference
		/// entry.
		/// </summary>
		public bool ImportReference { get; private set; }

		public bool ImportTM { get; set; }

		public string PackagePath { get; private set; }

		public ProjectDocument ProjectDocument { get; private set; }

		/// <summary>
		/// Destination folder for reference copies; importReferenceFiles creates it if it is
		/// missing.
		/// </summary>
		public string ReferenceFilesPath { get; set; }

		/// <summary>
		/// Known target codes from the manifest, stored as a set so that repeats collapse. TM
		/// creation and document import use only the first code the set enumerates.
		/// </summary>
		public HashSet<string> TargetLangCodes { get; private set; }

		/// <summary>
		/// The extension check ignores case, so "a.TIPP" passes, while "a.zip" throws an
		/// ApplicationException, which BeginWizard sends to the general exception handler. The file
		/// itself is not opened here.
		/// </summary>
		public TIPPPackageImportController(string packagePath, string projectName)
		{
			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("TIPPPackageImportWizard.DialogTitle");
			if (!Path.GetExtension(packagePath).Equals(".tipp", StringComparison.OrdinalIgnoreCase))
			{
				throw new ApplicationException("TIPP package should have the extension 'tipp'.");
			}
			globalDescriptor = new TIPPPackageImportController.GlobalDescriptor();
			importedTMs = new List<TMGlobalInfo>();
			this.projectName = projectName;
			resBilingual = new List<string>();
			resReference = new List<string>();
			resTM = new List<string>();
			responseData = new TIPPPackageImportController.ResponseData();
			ImportReference = false;
			PackagePath = packagePath;
			TargetLangCodes = new HashSet<string>();
		}

		/// <summary>
		/// Must be called before ImportContents, which throws when Config is null; both values are
		/// passed on to the document import job.
		/// </summary>
		public void SetConfigAndImportMetaData(DocumentConverterConfigurationBase config, ImportMetaData importMetaData)
		{
			Config = config;
			ImportMetaData = importMetaData;
		}

		/// <summary>
		/// Returns true, with the project file path, only when the form was confirmed and the job
		/// was neither cancelled nor failed. Every other path returns false and leaves
		/// finalProjectPath null.
		/// </summary>
		public static bool BeginWizard(string packagePath, string projectName, out string finalProjectPath)
		{
			finalProjectPath = null;
			NewProjectForm newProjectForm = null;
			try
			{
				newProjectForm = new NewProjectForm();
				TIPPPackageImportController controller = new TIPPPackageImportController(packagePath, projectName);
				// False means the manifest was rejected and a response package was already offered
				// to the user; a missing manifest or resources throws instead.
				if (!controller.parseEnvelope())
				{
					return false;
				}
				// Uses the source and target codes just parsed, so it has to follow parseEnvelope.
				controller.CreateNewProject();
				newProjectForm.Initialize(controller);
				if (newProjectForm.ShowDialog() == DialogResult.Cancel || controller.JobInfo.IsCancelled || controller.JobInfo.HadException)
				{
					// Undoes a partial project: the document is closed only if it inherited global
					// settings, and a project directory that ImportContents may have created is
					// cleaned up.
					ProjectDocument projectDocument = controller.ProjectDocument;
					if (projectDocument.InheritGlobalSettingsCalled)
					{
						projectDocument.OnCloseDocument();
					}
					if (!string.IsNullOrEmpty(projectDocument.ProjectDirectory) && Directory.Exists(projectDocument.ProjectDirectory))
					{
						projectDocument.OnCleanup(projectDocument.ProjectDirectory);
					}
					return false;
				}
				IRentazoTelemetryLogger service = ServiceProviderServiceExtensions.GetService<IRentazoTelemetryLogger>(MSDependencyContainer.Instance.ServiceProvider);
				service.TrackEvent(CreateProjectEvent.FromProjectInfo(controller.ProjectDocument.ProjectInfo, CreateProjectEvent.ProjectCreationType.TippPackage));
				// The path is read before the document is closed; the reference is then cleared so
				// the controller keeps no closed document.
				finalProjectPath = controller.ProjectDocument.GetProjectFilePath();
				controller.ProjectDocument.OnCloseDocument();
				controller.ProjectDocument = null;
				return true;
			}
			catch (TIPPPackageImportException ex)
			{
				MessageBox.Show(ThreadParentFormHelper.ApplicationMainForm, ex.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			catch (ZipException)
			{
				MessageBox.Show(ThreadParentFormHelper.ApplicationMainForm, RentaZoResourceManager.Instance.GetString("TIPPPackageImportController.ZipError"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			catch (Exception exception)
			{
				((Bridarix.Utils.Application.ExceptionHandler)RentaZo.Controls.Application.ExceptionHandler.Instance).ProcessException(exception, true);
				return false;
			}
			finally
			{
				if (newProjectForm != null)
				{
					newProjectForm.Dispose();
				}
			}
		}

		/// <summary>
		/// Makes sure the project directory and its storage database exist, turns saving on and
		/// saves once. Only then does it run the job, and only when the package has at least one
		/// bilingual resource; with none it returns true without importing TMs or reference files.
		/// </summary>
		public bool ImportContents(Form ownerForm)
		{
			if (Config == null)
			{
				throw new ArgumentNullException("config");
			}
			if (!Directory.Exists(ProjectDocument.ProjectDirectory))
			{
				Directory.CreateDirectory(ProjectDocument.ProjectDirectory);
			}
			if (ProjectDocument.StorageService == null)
			{
				ProjectDocument.StorageService = SqlCeStorageService.CreateDatabase(ProjectDocument.ProjectDirectory, ProjectDocument.ProjectGuid, ProjectDocument.GetTranslationDocumentProjectContext());
			}
			ProjectDocument.blockSaving = false;
			ProjectDocument.AutoSave();
			if (resBilingual.Count > 0)
			{
				ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);
				// The job's exception is reported after the progress form has closed, and the
				// import reports are still shown afterwards.
				if (base.JobInfo.HadException)
				{
					((Bridarix.Utils.Application.ExceptionHandler)RentaZo.Controls.Application.ExceptionHandler.Instance).ProcessException(jobInfo.Exception, true);
				}
				ImportReportHandler.ShowImportReport(docImportReports, ownerForm);
				// Rolls back every TM created during this run, so a cancelled or failed import
				// leaves no orphan TMs registered.
				if (base.JobInfo.IsCancelled || base.JobInfo.HadException)
				{
					foreach (TMGlobalInfo importedTM in importedTMs)
					{
						TMFunctions.UnregisterAndDeleteLocal(importedTM.Guid, checkIfInUse: true, stopIfLocked: true);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Global progress has two fixed steps, documents and manifest copy, plus one per TM when
		/// ImportTM is set and one per reference file when ImportReference is set. For example, 2
		/// TMs and 3 reference files give 2 + 2 + 3 = 7.
		/// </summary>
		public override void DoJob()
		{
			base.JobInfo.MaxGlobalProgress = 2;
			if (ImportTM)
			{
				base.JobInfo.MaxGlobalProgress += resTM.Count;
			}
			if (ImportReference)
			{
				base.JobInfo.MaxGlobalProgress += resReference.Count;
			}
			using (TempPathHelper.GetTempFolderForScope(out string tempFolderPath))
			{
				// The package is extracted first, then its nested resources.zip is extracted into
				// "resources", so entry names such as "tm/main.tmx" resolve under that folder.
				extractFile(PackagePath, tempFolderPath);
				string text = Path.Combine(tempFolderPath, "resources");
				extractFile(Path.Combine(tempFolderPath, "resources.zip"), text);
				base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.ImportDoc"));
				// A cancelled document import ends the job here, before the manifest copy, TMs and
				// references, and also skips the final AutoSave.
				if (!importLanguageFiles(text))
				{
					return;
				}
				JobInfo obj = base.JobInfo;
				obj.CurrentGlobalProgress++;
				base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.CopyManifest"));
				// Each imported document's storage directory gets its own copy of the manifest. An
				// IOException, such as an existing manifest.xml there, only logs a warning and the
				// loop goes on.
				foreach (ProjectTranslationDocumentInfo current in ProjectDocument.TranslationInfos)
				{
					try
					{
						File.Copy(Path.Combine(tempFolderPath, "manifest.xml"), Path.Combine(current.DocumentInfo.GetDocumentStorageDirectoryPath(ProjectDocument.ProjectDirectory), "manifest.xml"));
					}
					catch (IOException)
					{
						base.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.Failed"));
					}
				}
				JobInfo obj2 = base.JobInfo;
				obj2.CurrentGlobalProgress++;
				// When TMs are not wanted or the package has none, one empty TM named after the
				// project is created and attached instead; a failure here is only a warning.
				if (!ImportTM || resTM.Count == 0)
				{
					base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.CreateTM"));
					try
					{
						createTM("TM for " + ProjectDocument.Name, out var createdTM);
						addTMToProject(createdTM);
						JobInfo obj3 = base.JobInfo;
						obj3.CurrentProgress++;
					}
					catch (Exception)
					{
						base.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.Failed"));
					}
				}
				else if (ImportTM)
				{
					base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.ImportTM"));
					// Only TM entries that really exist in the extracted folder count as present;
					// the others are skipped below with a warning.
					Dictionary<string, string> existingTMs = getExistingTMs(text);
					foreach (string tmResource in resTM)
					{
						// Each TM has three local progress steps: create, import and attach to the
						// project.
						base.JobInfo.MaxProgress = 3;
						base.JobInfo.CurrentProgress = 0;
						string tmFile = Path.Combine(text, tmResource);
						base.JobInfo.LogInfo(Path.GetFileName(tmResource));
						// A missing TM still advances global progress, so the bar can reach its
						// maximum.
						if (!existingTMs.ContainsKey(tmResource))
						{
							base.JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.FileDoesntExist"), tmFile));
							JobInfo obj4 = base.JobInfo;
							obj4.CurrentGlobalProgress++;
							continue;
						}
						// Holds the new TM's guid so that a failure after creation can delete it.
						// If createTM itself throws, the guid stays empty and nothing is deleted;
						// a failed TM does not advance global progress.
						Guid empty = Guid.Empty;
						try
						{
							createTM(Path.GetFileNameWithoutExtension(tmResource), out var tmGlobalInfo);
							empty = tmGlobalInfo.Guid;
							JobInfo obj5 = base.JobInfo;
							obj5.CurrentProgress++;
							// The importer's count of entries skipped because of a language
							// mismatch; a non-zero count is reported but does not stop the import.
							int num = importTM(tmGlobalInfo, tmFile);
							if (num > 0)
							{
								base.JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.SkippedTMEntries"), num));
							}
							JobInfo obj6 = base.JobInfo;
							obj6.CurrentProgress++;
							addTMToProject(tmGlobalInfo);
							JobInfo obj7 = base.JobInfo;
							obj7.CurrentProgress++;
							JobInfo obj8 = base.JobInfo;
							obj8.CurrentGlobalProgress++;
						}
						catch (Exception)
						{
							if (Guid.Empty != empty)
							{
								TMFunctions.UnregisterAndDeleteLocal(empty, checkIfInUse: true, stopIfLocked: true);
							}
							base.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.Failed"));
						}
					}
				}
				// Global progress moves by the whole reference count at once after copying,
				// whether or not each copy succeeded.
				if (ImportReference)
				{
					base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.ImportReference"));
					importReferenceFiles(text);
					JobInfo obj9 = base.JobInfo;
					obj9.CurrentGlobalProgress += resReference.Count;
				}
			}
			ProjectDocument.AutoSave();
		}

		/// <summary>
		/// Attaches the TM both to the document's TM list and through ProjectTMManager, in each
		/// case under the TM's own target language.
		/// </summary>
		private void addTMToProject(TMGlobalInfo tmGlobalInfo)
		{
			ProjectDocument.TMProjectInfos.Add(TMProjectInfo.CreateNewBasedOnGlobalInfo(null, null, tmGlobalInfo, tmGlobalInfo.LanguagePair.Target.LangCode));
			ProjectTMManager.Instance.AddToProject(tmGlobalInfo, tmGlobalInfo.LanguagePair.Target.LangCode);
		}

		/// <summary>
		/// The project directory is ProjectsPath combined with the project name; it is not created
		/// here but in ImportContents. Language codes come from the parsed manifest, and
		/// descriptive fields are left empty.
		/// </summary>
		public void CreateNewProject()
		{
			ProjectDocument = new ProjectDocument();
			ProjectDocument.Name = projectName;
			ProjectDocument.ProjectDirectory = Path.Combine(UserApplicationData.Instance.ProjectsPath, ProjectDocument.Name);
			ProjectDocument.ProjectInfo.CoreInfo.SourceLangCode = sourceLangCode;
			ProjectDocument.ProjectInfo.CoreInfo.TargetLangCodes = TargetLangCodes.ToList();
			ProjectDocument.ProjectInfo.CoreInfo.Description = string.Empty;
			ProjectDocument.ProjectInfo.CoreInfo.Domain = string.Empty;
			ProjectDocument.ProjectInfo.CoreInfo.Subject = string.Empty;
			ProjectDocument.ProjectInfo.CoreInfo.ClientID = string.Empty;
		}

		/// <summary>
		/// Builds a local TM for the source language and the first target code; First() throws
		/// InvalidOperationException if no target was parsed. The TM is added to importedTMs only
		/// after TMFunctions.CreateLocal returns, so a TM whose creation throws is never rolled
		/// back.
		/// </summary>
		private void createTM(string tmName, out TMGlobalInfo tmGlobalInfo)
		{
			LangCodePair langCodePair = new LangCodePair(sourceLangCode, TargetLangCodes.First());
			tmName = findUniqueTMName(tmName);
			tmGlobalInfo = new TMGlobalInfo(TMType.Local, tmName, Path.Combine(AppPreferences.Instance.TMPath, tmName), null, new LanguagePair(langCodePair.SourceLangCode, langCodePair.TargetLangCode), ProjectDocument.Domain, ProjectDocument.Subject, ProjectDocument.Description, "", ProjectDocument.ClientID, ProjectDocument.ProjectID, false, true, false, true, false, true, false, DateTime.UtcNow, DateTime.UtcNow, TMOperationsHelper.GetTmEngineTypeForSourceLanguage(langCodePair.SourceLangCode));
			TMFunctions.CreateLocal(tmGlobalInfo);
			importedTMs.Add(tmGlobalInfo);
		}

		/// <summary>
		/// Tries the plain name first, then appends 1, 2 and so on. For example, if "Glossary" and
		/// "Glossary1" are registered, it returns "Glossary2".
		/// </summary>
		private static string findUniqueTMName(string originalName)
		{
			int num = 0;
			string resourceNameIfNewImported;
			do
			{
				resourceNameIfNewImported = getResourceNameIfNewImported(originalName, num++);
			}
			while (TMFunctions.Registry.ResourceWithNameExists(resourceNameIfNewImported));
			return resourceNameIfNewImported;
		}

		/// <summary>
		/// A counter of zero keeps the name unchanged; any higher counter is appended with no
		/// separator.
		/// </summary>
		private static string getResourceNameIfNewImported(string originalNameOfResource, int uniqueNameCounter)
		{
			string text = originalNameOfResource;
			if (uniqueNameCounter > 0)
			{
				text = $"{originalNameOfResource}{uniqueNameCounter}";
			}
			return text;
		}

		/// <summary>
		/// Keys are the TM entry names whose extracted file exists on disk; DoJob uses only the
		/// keys.
		/// </summary>
		private Dictionary<string, string> getExistingTMs(string tempFolder)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (string tmResource in resTM)
			{
				string path = Path.Combine(tempFolder, tmResource);
				if (File.Exists(path))
				{
					dictionary.Add(tmResource, TargetLangCodes.First());
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Maps every bilingual entry to the first target code and runs a document import job
		/// embedded in this job, waiting for it. The reports are kept either way, and false is
		/// returned only on cancellation, not on failure.
		/// </summary>
		private bool importLanguageFiles(string resFolder)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (string bilingualResource in resBilingual)
			{
				dictionary.Add(bilingualResource, TargetLangCodes.First());
			}
			TIPPPackageDocumentImportJob importJob = new TIPPPackageDocumentImportJob(ProjectDocument, PackagePath, resFolder);
			importJob.Prepare(dictionary, Config, ImportMetaData);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importJob, true, false, false);
			docImportReports = importJob.Reports;
			if (importJob.JobInfo.IsCancelled)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs a local importer over a parser for the extracted TM file as an embedded job, and
		/// returns how many entries the parser skipped for a bad language.
		/// </summary>
		private int importTM(TMGlobalInfo tmGlobalInfo, string tmFile)
		{
			TMTmxParser tmxParser = new TMTmxParser(tmGlobalInfo, TMFunctions.GetMetaScheme(tmGlobalInfo), tmFile, tokenizingRequired: false);
			LocalTMImporter importer = new LocalTMImporter(tmGlobalInfo, null, tmxParser);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importer, false, false, true);
			return tmxParser.LogCountSkippedBadLang;
		}

		/// <summary>
		/// Reads the archive twice because ZipInputStream only moves forward, and the resource
		/// lists from the first pass must exist before manifest Location values can be checked.
		/// Setting ZipStrings.CodePage to UTF-8 makes entry names decode as UTF-8. Names are
		/// matched exactly, so the entries must sit at the archive root with lower-case names.
		/// </summary>
		private bool parseEnvelope()
		{
			bool resourcesFound = false;
			bool manifestFound = false;
			ZipStrings.CodePage = Encoding.UTF8.CodePage;
			using (FileStream baseInputStream = new FileStream(PackagePath, FileMode.Open))
			{
				using (ZipInputStream zipInputStream = new ZipInputStream(baseInputStream))
				{
					ZipEntry nextEntry = zipInputStream.GetNextEntry();
					while (nextEntry != null)
					{
						if (nextEntry.Name.Equals("resources.zip"))
						{
							try
							{
								parseResourcesFromStream(zipInputStream);
							}
							catch (Exception arg)
							{
								// Wrapped as ApplicationException, so BeginWizard reports it
								// through the general handler and not as a package message.
								throw new ApplicationException("Could not find resources in the TIPP file. " + arg);
							}
							resourcesFound = true;
							ImportReference = resReference.Count > 0;
							break;
						}
						nextEntry = zipInputStream.GetNextEntry();
					}
				}
			}
			if (!resourcesFound)
			{
				throw new TIPPPackageImportException(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.MissingResources"));
			}
			using (FileStream baseInputStream2 = new FileStream(PackagePath, FileMode.Open, FileAccess.Read))
			{
				using (ZipInputStream zipInputStream2 = new ZipInputStream(baseInputStream2))
				{
					for (ZipEntry nextEntry2 = zipInputStream2.GetNextEntry(); nextEntry2 != null; nextEntry2 = zipInputStream2.GetNextEntry())
					{
						if (nextEntry2.Name.Equals("manifest.xml"))
						{
							try
							{
								if (!parseManifestFromStream(zipInputStream2))
								{
									return false;
								}
							}
							catch (Exception arg2)
							{
								throw new ApplicationException("Could not parse manifest file in the TIPP package. " + arg2);
							}
							manifestFound = true;
							break;
						}
					}
				}
			}
			if (!manifestFound)
			{
				throw new TIPPPackageImportException(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.MissingManifest"));
			}
			return true;
		}

		/// <summary>
		/// Walks the manifest with a forward-only reader, using manifestParts as a small state
		/// machine. Errors are recorded in responseData and flag instead of stopping, so the reader
		/// still collects the languages and descriptor that the response manifest needs. If any
		/// error was recorded, the user is offered a response package and false is returned.
		/// </summary>
		private bool parseManifestFromStream(Stream manifestStream)
		{
			bool flag = false;
			XmlReader xmlReader = XmlReader.Create(manifestStream);
			ManifestParts manifestParts = ManifestParts.None;
			while (xmlReader.Read())
			{
				if (xmlReader.IsStartElement())
				{
					if (xmlReader.Name.Equals("TIPPManifest"))
					{
						string attribute = xmlReader.GetAttribute("version");
						if (attribute != null && new Regex("^[0-9]+[.]{1}[0-9]+$").IsMatch(attribute))
						{
							tippVersion = xmlReader.GetAttribute("version");
						}
					}
					else if (xmlReader.Name.Equals("GlobalDescriptor"))
					{
						manifestParts = ManifestParts.GlobalDescriptor;
					}
					else if (xmlReader.Name.Equals("UniquePackageID"))
					{
						// Read moves onto the element's text node, whose Value is the content;
						// Name, ID and similar fields below depend on the same step.
						if (xmlReader.Read())
						{
							globalDescriptor.UniquePackageID = xmlReader.Value;
						}
					}
					else if (xmlReader.Name.Equals("Creator"))
					{
						manifestParts = ManifestParts.Creator;
					}
					else if (xmlReader.Name.Equals("Name"))
					{
						// The Tool element has no case of its own, so ToolName, ToolID and
						// ToolVersion inside Creator/Tool still see the Creator state and are
						// kept.
						if (xmlReader.Read() && manifestParts == ManifestParts.Creator)
						{
							globalDescriptor.Name = xmlReader.Value;
						}
					}
					else if (xmlReader.Name.Equals("ID"))
					{
						if (xmlReader.Read() && manifestParts == ManifestParts.Creator)
						{
							globalDescriptor.ID = xmlReader.Value;
						}
					}
					else if (xmlReader.Name.Equals("Date"))
					{
						if (xmlReader.Read() && manifestParts == ManifestParts.Creator)
						{
							globalDescriptor.Date = xmlReader.Value;
						}
					}
					else if (xmlReader.Name.Equals("ToolName"))
					{
						if (xmlReader.Read() && manifestParts == ManifestParts.Creator)
						{
							globalDescriptor.ToolName = xmlReader.Value;
						}
					}
					else if (xmlReader.Name.Equals("ToolID"))
					{
						if (xmlReader.Read() && manifestParts == ManifestParts.Creator)
						{
							globalDescriptor.ToolID = xmlReader.Value;
						}
					}
					else if (xmlReader.Name.Equals("ToolVersion"))
					{
						if (xmlReader.Read() && manifestParts == ManifestParts.Creator)
						{
							globalDescriptor.ToolVersion = xmlReader.Value;
						}
					}
					else if (xmlReader.Name.Equals("TaskType"))
					{
						if (xmlReader.Read())
						{
							globalDescriptor.TaskType = xmlReader.Value;
						}
						// Only the last path segment is compared. For example, a TaskType ending
						// in "/tasks/translate-strict-bitext" passes, while one ending in
						// "/tasks/translate-generic-bitext" or a missing TaskType is rejected.
						if (globalDescriptor.TaskType == null || !xmlReader.Value.Substring(xmlReader.Value.LastIndexOf('/') + 1).Equals("translate-strict-bitext"))
						{
							responseData.ErrorMessage = RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.NotTranslateStrictBitext");
							responseData.Response = "Unsupported Task Type";
							responseData.Comment = "The task type of this TIPP package is not supported. Currently rentaZo supports the Translate-Strict-Bitext task type only.";
							flag = true;
						}
					}
					else if (xmlReader.Name.Equals("Resources"))
					{
						manifestParts = ManifestParts.Resources;
					}
					else if (xmlReader.Name.Equals("Bilingual"))
					{
						manifestParts = ManifestParts.ResourceSectionBilingual;
					}
					else if (xmlReader.Name.Equals("Reference"))
					{
						manifestParts = ManifestParts.ResourceSectionReference;
					}
					else if (xmlReader.Name.Equals("Tm"))
					{
						manifestParts = ManifestParts.ResourceSectionTM;
					}
					else if (xmlReader.Name.Equals("ResourceSection"))
					{
						// Handles the ResourceSection form, where a name attribute of "bilingual",
						// "reference" or "tm" chooses the section; any other name leaves the state
						// at Resources, so its files are not checked.
						manifestParts = ManifestParts.Resources;
						string attribute2 = xmlReader["name"];
						if (attribute2 != null)
						{
							if (attribute2.Equals("bilingual"))
							{
								manifestParts = ManifestParts.ResourceSectionBilingual;
							}
							else if (attribute2.Equals("reference"))
							{
								manifestParts = ManifestParts.ResourceSectionReference;
							}
							else if (attribute2.Equals("tm"))
							{
								manifestParts = ManifestParts.ResourceSectionTM;
							}
						}
					}
					else if (xmlReader.Name.Equals("File"))
					{
						// After the first File in a section, the state stays BilingualFile or
						// TMFile for the following File elements until the section's end element
						// resets it.
						if (manifestParts == ManifestParts.ResourceSectionBilingual)
						{
							manifestParts = ManifestParts.BilingualFile;
						}
						else if (manifestParts == ManifestParts.ResourceSectionTM)
						{
							manifestParts = ManifestParts.TMFile;
						}
					}
					else if (xmlReader.Name.Equals("ReferenceFile"))
					{
						if (manifestParts == ManifestParts.ResourceSectionReference)
						{
							manifestParts = ManifestParts.ReferenceFile;
						}
					}
					else if (xmlReader.Name.Equals("Location"))
					{
						if (xmlReader.Read())
						{
							string text = xmlReader.Value;
							// A Location must match an entry from resources.zip once its folder
							// prefix is added. For example, Location "doc1.xlf" in the bilingual
							// section needs the entry "bilingual/doc1.xlf"; a Location in any
							// other state is not checked.
							if ((manifestParts == ManifestParts.BilingualFile && !resBilingual.Contains("bilingual/" + text)) || (manifestParts == ManifestParts.ReferenceFile && !resReference.Contains("reference/" + text)) || (manifestParts == ManifestParts.TMFile && !resTM.Contains("tm/" + text)))
							{
								responseData.ErrorMessage = RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.MissingPartOfResources");
								responseData.Response = "Invalid Manifest";
								responseData.Comment = "A part of this TIPP package's resources is missing.";
								flag = true;
							}
						}
					}
					else if (xmlReader.Name.Equals("SourceLanguage"))
					{
						// Language elements are accepted only inside TaskRequest; outside it they
						// are flagged, but their value is still read.
						if (manifestParts != ManifestParts.TaskRequest)
						{
							responseData.ErrorMessage = RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.InvalidManifest");
							responseData.Response = "Invalid manifest";
							responseData.Comment = "The manifest file in TIPP package is invalid.";
							flag = true;
						}
						if (xmlReader.Read())
						{
							string isoCode3LetterFromLanguageCode = LanguageData.GetIsoCode3LetterFromLanguageCode(xmlReader.Value);
							if (isoCode3LetterFromLanguageCode == null)
							{
								responseData.ErrorMessage = string.Format(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.UnknownSourceLanguageCode"), xmlReader.Value);
								responseData.Response = "Unknown source language code";
								responseData.Comment = "The source language code in the manifest file is unknown.";
								flag = true;
							}
							else
							{
								sourceLangCode = isoCode3LetterFromLanguageCode;
							}
						}
					}
					else if (xmlReader.Name.Equals("TargetLanguage"))
					{
						if (manifestParts != ManifestParts.TaskRequest)
						{
							responseData.ErrorMessage = RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.InvalidManifest");
							responseData.Response = "Invalid manifest";
							responseData.Comment = "The manifest file in TIPP package is invalid.";
							flag = true;
						}
						if (xmlReader.Read())
						{
							string isoCode3LetterFromLanguageCode2 = LanguageData.GetIsoCode3LetterFromLanguageCode(xmlReader.Value);
							// An unknown target code is an error only while no known target has
							// been stored. For example, targets "de" then an unknown code keep
							// "de" and silently drop the second, while the reverse order flags the
							// package.
							if (isoCode3LetterFromLanguageCode2 == null && TargetLangCodes.Count < 1)
							{
								responseData.ErrorMessage = string.Format(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.UnknownTargetLanguageCode"), xmlReader.Value);
								responseData.Response = "Unknown target language code";
								responseData.Comment = "The target language code in the manifest file is unknown.";
								flag = true;
							}
							else if (isoCode3LetterFromLanguageCode2 != null)
							{
								TargetLangCodes.Add(isoCode3LetterFromLanguageCode2);
							}
						}
					}
					else if (xmlReader.Name.Equals("TaskRequest"))
					{
						manifestParts = ManifestParts.TaskRequest;
					}
					else if (xmlReader.Name.Equals("TaskResponse"))
					{
						responseData.ErrorMessage = RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.ResponsePackage");
						responseData.Response = "Unsupported Task Type";
						responseData.Comment = "This TIPP package is a response package. Only request packages can be imported into rentaZo.";
						flag = true;
					}
				}
				else if (xmlReader.Name.Equals("Bilingual") && xmlReader.NodeType == XmlNodeType.EndElement)
				{
					manifestParts = ManifestParts.Resources;
				}
				else if (xmlReader.Name.Equals("Reference") && xmlReader.NodeType == XmlNodeType.EndElement)
				{
					manifestParts = ManifestParts.Resources;
				}
				else if (xmlReader.Name.Equals("Tm") && xmlReader.NodeType == XmlNodeType.EndElement)
				{
					manifestParts = ManifestParts.Resources;
				}
			}
			xmlReader.Close();
			if (flag)
			{
				saveResponsePackage();
			}
			return !flag;
		}

		/// <summary>
		/// Reads the nested zip from the outer entry's stream and sorts entries by their first
		/// folder name. Root-level names without '/', directory entries ending in '/', and folders
		/// other than bilingual, reference and tm are ignored.
		/// </summary>
		private void parseResourcesFromStream(Stream resourceStream)
		{
			using (ZipInputStream zipInputStream = new ZipInputStream(resourceStream))
			{
				if (zipInputStream.CanRead)
				{
					ZipEntry nextEntry;
					while ((nextEntry = zipInputStream.GetNextEntry()) != null)
					{
						int num = nextEntry.Name.IndexOf('/');
						if (num != -1)
						{
							string text = nextEntry.Name.Substring(0, num);
							if (nextEntry.Name.Length != num + 1)
							{
								if (text.Equals("bilingual"))
								{
									resBilingual.Add(nextEntry.Name);
								}
								else if (text.Equals("reference"))
								{
									resReference.Add(nextEntry.Name);
								}
								else if (text.Equals("tm"))
								{
									resTM.Add(nextEntry.Name);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens in the user's documents folder with an overwrite prompt; cancelling returns an
		/// empty string, which saveResponsePackage treats as "do not save".
		/// </summary>
		private string chooseResponsePath()
		{
			string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.InitialDirectory = folderPath;
				saveFileDialog.CheckFileExists = false;
				saveFileDialog.CheckPathExists = true;
				saveFileDialog.DereferenceLinks = true;
				saveFileDialog.RestoreDirectory = true;
				saveFileDialog.OverwritePrompt = true;
				saveFileDialog.ShowHelp = false;
				saveFileDialog.Filter = RentaZoResourceManager.Instance.GetString("Project.TIPPPackage.Filter.ImportPackage") + "(*.tipp)|*.tipp";
				if (saveFileDialog.ShowDialog() != DialogResult.OK)
				{
					return string.Empty;
				}
				return saveFileDialog.FileName;
			}
		}

		/// <summary>
		/// Copies the original package to the chosen path, replacing an existing file, and renders
		/// the new manifest into memory. It then deletes any manifest.xml entry and adds the
		/// generated one, each in its own committed update, so the response keeps every other
		/// original entry.
		/// </summary>
		private void generateResponseEnvelope(string path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			File.Copy(PackagePath, path);
			using MemoryStream memoryStream = new MemoryStream();
			using StreamWriter streamWriter = new StreamWriter(memoryStream);
			generateResponseManifest(memoryStream);
			ZipStrings.CodePage = Encoding.UTF8.CodePage;
			using ZipFile zipFile = new ZipFile(path);
			foreach (object item in zipFile)
			{
				ZipEntry zipEntry = (ZipEntry)item;
				if (zipEntry.Name.Equals("manifest.xml"))
				{
					zipFile.BeginUpdate();
					zipFile.Delete("manifest.xml");
					zipFile.CommitUpdate();
					break;
				}
			}
			ZipEntry entry = new ZipEntry("manifest.xml")
			{
				DateTime = DateTime.Now,
				Size = memoryStream.GetBuffer().Length
			};
			zipFile.BeginUpdate();
			memoryStream.Seek(0L, SeekOrigin.Begin);
			CustomStaticDataSource customStaticDataSource = new CustomStaticDataSource();
			customStaticDataSource.SetStream(memoryStream);
			zipFile.Add(customStaticDataSource, "manifest.xml");
			zipFile.CommitUpdate();
		}

		/// <summary>
		/// Writes a version 1.5 manifest with a new GlobalDescriptor: a fresh urn:uuid package ID,
		/// the current user name as creator, and a UTC timestamp. A TaskResponse echoes the
		/// request's descriptor, with languages converted back to two-letter codes. The Resources
		/// section is written only when some resource list is non-empty.
		/// </summary>
		private void generateResponseManifest(MemoryStream ms)
		{
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Indent = true
			};
			using XmlWriter xmlWriter = XmlWriter.Create(ms, settings);
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("TIPPManifest", "http://schema.interoperability-now.org/tipp/1_5/");
			xmlWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
			xmlWriter.WriteAttributeString("version", "1.5");
			xmlWriter.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, "http://schema.interoperability-now.org/tipp/1_5/TIPPManifest.xsd");
			xmlWriter.WriteStartElement("GlobalDescriptor");
			xmlWriter.WriteElementString("UniquePackageID", "urn:uuid:" + Guid.NewGuid().ToString());
			xmlWriter.WriteStartElement("Creator");
			xmlWriter.WriteElementString("Name", Environment.UserName);
			xmlWriter.WriteElementString("ID", Environment.UserName);
			xmlWriter.WriteElementString("Date", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteStartElement("Tool");
			xmlWriter.WriteElementString("ToolName", "rentaZo");
			xmlWriter.WriteElementString("ToolID", "http://toolvendor.example");
			xmlWriter.WriteElementString("ToolVersion", ActivationHandler.GetMainProductVersion().ToStringIncludeBuildIfNotZero());
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement("TaskResponse");
			xmlWriter.WriteStartElement("InResponseTo");
			string value = "http://schema.interoperability-now.org/tipp/v1.5/";
			// If the request had no TaskType, the response claims the translate-strict-bitext task
			// under the 1.5 schema base.
			xmlWriter.WriteElementString("TaskType", (globalDescriptor.TaskType != null) ? globalDescriptor.TaskType : (value + "tasks/translate-strict-bitext"));
			string localName = ((sourceLangCode != null) ? LanguageData.GetIsoCode2LetterFromIsoCode3Letter(sourceLangCode) : string.Empty);
			xmlWriter.WriteElementString("SourceLanguage", localName);
			foreach (string item in TargetLangCodes)
			{
				string localName2 = ((item != null) ? LanguageData.GetIsoCode2LetterFromIsoCode3Letter(item) : string.Empty);
				xmlWriter.WriteElementString("TargetLanguage", localName2);
			}
			xmlWriter.WriteElementString("UniquePackageID", (globalDescriptor.UniquePackageID != null) ? globalDescriptor.UniquePackageID : string.Empty);
			xmlWriter.WriteStartElement("Creator");
			xmlWriter.WriteElementString("Name", (globalDescriptor.Name != null) ? globalDescriptor.Name : string.Empty);
			xmlWriter.WriteElementString("ID", (globalDescriptor.ID != null) ? globalDescriptor.ID : string.Empty);
			xmlWriter.WriteElementString("Date", (globalDescriptor.Date != null) ? globalDescriptor.Date : string.Empty);
			xmlWriter.WriteStartElement("Tool");
			xmlWriter.WriteElementString("ToolName", (globalDescriptor.ToolName != null) ? globalDescriptor.ToolName : string.Empty);
			xmlWriter.WriteElementString("ToolID", (globalDescriptor.ToolID != null) ? globalDescriptor.ToolID : string.Empty);
			xmlWriter.WriteElementString("ToolVersion", (globalDescriptor.ToolVersion != null) ? globalDescriptor.ToolVersion : string.Empty);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteElementString("Response", responseData.Response);
			xmlWriter.WriteElementString("Comment", responseData.Comment);
			xmlWriter.WriteEndElement();
			if (resBilingual.Count > 0 || resTM.Count > 0 || resReference.Count > 0)
			{
				xmlWriter.WriteStartElement("Resources");
				writeResourceFileXML(xmlWriter, ManifestParts.ResourceSectionBilingual, resBilingual);
				writeResourceFileXML(xmlWriter, ManifestParts.ResourceSectionReference, resReference);
				writeResourceFileXML(xmlWriter, ManifestParts.ResourceSectionTM, resTM);
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
		}

		/// <summary>
		/// The message contains only the first recorded error. Generation failures go to the
		/// exception handler and also produce a message box, and nothing is written when the dialog
		/// is cancelled.
		/// </summary>
		private void saveResponsePackage()
		{
			showErrorMessage(string.Format(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.ResponseWillBeSaved"), responseData.ErrorMessage));
			string text = chooseResponsePath();
			if (!text.Equals(string.Empty))
			{
				try
				{
					generateResponseEnvelope(text);
				}
				catch (Exception exception)
				{
					((Bridarix.Utils.Application.ExceptionHandler)RentaZo.Controls.Application.ExceptionHandler.Instance).ProcessException(exception, true);
					showErrorMessage(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.Error.CouldntCreateResponse"));
				}
			}
		}

		/// <summary>
		/// Writes one resource section and skips it entirely when the list is empty. Sequence
		/// numbers start at 1, reference files use ReferenceFile elements and the others use File.
		/// Location drops the folder prefix: "reference/spec.pdf" loses "Reference".Length + 1 = 10
		/// characters and becomes "spec.pdf".
		/// </summary>
		private void writeResourceFileXML(XmlWriter writer, ManifestParts currentPart, List<string> objectFiles)
		{
			if (objectFiles.Count <= 0)
			{
				return;
			}
			uint num = 1u;
			string text = null;
			string text2 = "File";
			if (currentPart == ManifestParts.ResourceSectionBilingual)
			{
				text = "Bilingual";
			}
			else if (currentPart == ManifestParts.ResourceSectionReference)
			{
				text = "Reference";
				text2 = "ReferenceFile";
			}
			else if (currentPart == ManifestParts.ResourceSectionTM)
			{
				text = "Tm";
			}
			writer.WriteStartElement(text);
			writer.WriteAttributeString("name", text?.ToLower());
			foreach (string resourcePath in objectFiles)
			{
				writer.WriteStartElement(text2);
				writer.WriteAttributeString("sequence", Convert.ToString(num));
				writer.WriteElementString("Location", resourcePath.StartsWith(text.ToLower()) ? resourcePath.Substring(text.Length + 1) : resourcePath);
				writer.WriteEndElement();
				num++;
			}
			writer.WriteEndElement();
		}

		private void extractFile(string sourcePath, string destinationPath)
		{
			// The code page is set before every extraction so that non-ASCII entry names come out
			// the same as during parsing.
			ZipStrings.CodePage = Encoding.UTF8.CodePage;
			ZipIOHelper.ExtractFile(sourcePath, destinationPath);
		}

		/// <summary>
		/// Copies each reference file flat into ReferenceFilesPath under its bare file name,
		/// without overwriting. A name that already exists there, or any other copy failure, logs a
		/// warning and the next file is still tried.
		/// </summary>
		private void importReferenceFiles(string tempFolder)
		{
			foreach (string referenceResource in resReference)
			{
				string sourceFileName = Path.Combine(tempFolder, referenceResource);
				string fileName = Path.GetFileName(referenceResource);
				try
				{
					if (!Directory.Exists(ReferenceFilesPath))
					{
						Directory.CreateDirectory(ReferenceFilesPath);
					}
					base.JobInfo.LogInfo(fileName);
					File.Copy(sourceFileName, Path.Combine(ReferenceFilesPath, fileName));
					JobInfo obj = base.JobInfo;
					obj.CurrentProgress++;
				}
				catch (Exception)
				{
					base.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("TIPPPackageImport.JobInfo.Failed"));
				}
			}
		}

		/// <summary>
		/// Uses the current thread's parent form as owner, because this also runs from the manifest
		/// parser during the wizard and not only from the main form.
		/// </summary>
		private void showErrorMessage(string message)
		{
			MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}
}
