using System;
using System.Collections.Generic;
using System.Linq;
using ResFX = RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.ResFx;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.Project.ImportExport;

namespace RentaZo.Project.TranslationDocImportExport
{
    /// <summary>
    /// Chooses an import action for each task and marks tasks that share a document identifier.
    /// </summary>
    internal class ProjectImportExaminer : BasicImportExaminer<RentaZo.Controls.Job.IGuiContextProgressForm>
    {
		/// <summary>
		/// Files with these extensions may need a filter other than the default, so the user is
		/// shown the configuration unless a DTD already chose one.
		/// </summary>
		protected internal static string[] AmbiguousFilterExtensions = new string[] { ".xml", ".resx" };
		protected internal static string[] FiltersThatRequireConfiguration = 
			new string[] {"RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter"};

		protected DocumentMatchForUpdate[] documentsInProject;
		private ProjectDocumentBase projectDocument;

        public ProjectImportExaminer(
			ImportTask[] importTasks, 
			IEnumerable<DocumentMatchForUpdate> documentsInProject,
			ProjectDocumentBase projectDoc)
            : base(importTasks)
        {
            this.documentsInProject = documentsInProject.ToArray();
			projectDocument = projectDoc;
        }

		/// <summary>
		/// The checks run in this order because the later ones read ImportConfig.ConverterName,
		/// which throws if any ImportConfig is still null; the null check must stay before them.
		/// </summary>
		public bool RequiresConfiguration
		{
			get
			{
				//If we import a SDLXLIFF or similar bilingual type, we want the configuration right away to
				//check the target languages:
				if(importTasks.Any(i => i.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.None))
					return true;

				//If any of them does not have an import configuration, clearly we're asking for it:
				if(importTasks.Any(i => i.ImportOptions.ImportConfig == null))
					return true;

				//If any of the documents should be reimported, let's see what the reimport options are
				if(importTasks.Any(i => i.GetTranslationDocAspect().MatchesForReimport.FirstOrDefault() != null))
					return true;

				//If any of the files may require configuration give it a setting screen
				if(importTasks.Any(i => AmbiguousFilterExtensions.Contains(i.ImportOptions.FileExtension.ToLower()) 
					&& !i.ImportOptions.ImportConfigDeterminedByTemplate))
				{
					return true;
				}

				//Or if the converter requires some kind of configuration.
				if(importTasks.Any(i => FiltersThatRequireConfiguration.Contains(i.ImportOptions.ImportConfig.ConverterName)))
					return true;

				//Or if any of them has a problem
				if(importTasks.Any(i => i.Status == ImportTask.ImportStatus.Error ||
					i.KnownProblem != ImportTask.KnownIssues.None))
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Order matters: actions are chosen first, then target languages are filled for
		/// single-target projects, and duplicates are flagged last so they override any earlier
		/// status reset.
		/// </summary>
		public void AutoChooseRecommendedAction()
		{
			foreach(ImportTask task in importTasks)
			{
				//If this is a SDLXLIFF or similar file and it's clearly an update, then try to join
				if(task.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.None
					&& task.ImportOptions.ParsedDocumentBirthId != null
					&& documentsInProject.Any(x => x.DocumentBirthId ==  task.ImportOptions.ParsedDocumentBirthId.Value))
				{
					task.GetTranslationDocAspect().MatchForUpdate = documentsInProject.First(x => x.DocumentBirthId == task.ImportOptions.ParsedDocumentBirthId.Value);
					task.GetTranslationDocAspect().ImportAction = TranslationDocImportOptions.ImportActions.Update;
					// The target language comes from the matched document, so a missing language
					// in the bilingual file no longer counts as a failure.
					task.ImportOptions.TargetLangCodes = new List<string>() {
						task.GetTranslationDocAspect().MatchForUpdate.TargetLang };

					if (task.KnownProblem == ImportTask.KnownIssues.LangMismatchError)
					{
						task.Status = ImportTask.ImportStatus.NotStarted;
						task.ImportError = null;
						task.KnownProblem = ImportTask.KnownIssues.None;
					}
				}
				else if (task.GetTranslationDocAspect().MatchesForReimport.FirstOrDefault() != null //File that can be reimported
					&& task.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.None //We don't support updating bilingual files
					&& !task.GetTranslationDocAspect().MatchesForReimport.FirstOrDefault().ReimportNotPossible)
				{
					task.GetTranslationDocAspect().ImportAction = TranslationDocImportOptions.ImportActions.Reimport;
					task.ImportOptions.TargetLangCodes = task.GetTranslationDocAspect().MatchesForReimport.FirstOrDefault().TargetLangs.ToList();
				}
				else //nothing requests otherwise, define normal import action
				{
					task.GetTranslationDocAspect().ImportAction = TranslationDocImportOptions.ImportActions.ImportAsNew;
					if(task.ImportOptions.AdditionalFileInfo != null)
					{
						//Check see if we have a configuration for this specific DTD:
						if(task.ImportOptions.AdditionalFileInfo.XmlDoctypeDefinition != null ||
							(task.ImportOptions.AdditionalFileInfo.XmlNamespacesInFile != null
							&& task.ImportOptions.AdditionalFileInfo.XmlNamespacesInFile.Count > 0))
						{
							// The DTD, when present, takes priority over the namespaces as the key
							// for finding a stored XML filter configuration.
							List<ResFX.ResourceInfo> resources =
								ResFX.ResourceManager.Instance.ListResources(
								"FilterConfigs",
								new FilterConfigResourceFilterInfo()
								{
									FilterName = "RentaZo.DocConverters.XML.XMLConverter",
									AdditionalProperty = task.ImportOptions.AdditionalFileInfo.XmlDoctypeDefinition !=  null ?
										new string[] { task.ImportOptions.AdditionalFileInfo.XmlDoctypeDefinition }
										: task.ImportOptions.AdditionalFileInfo.XmlNamespacesInFile.ToArray() 
								});

							if (resources != null && resources.Count > 0)
							{
								// When several configurations match, only the first one listed is
								// used.
								ResFX.ResourceInfo resource = resources.First();
								bool resourceOpened = false;
								try
								{
									ClientResourceManager.Instance.OpenResource(resource.Url, "FilterConfigs", resource.Guid);
									resourceOpened = true;
									task.ImportOptions.ImportConfig =
										(DocumentConverterConfigurationBase)
										ClientResourceManager.Instance.GetData(resource.Url, "FilterConfigs", resource.Guid);
									task.ImportOptions.ImportConfigDeterminedByTemplate = true;
								}
								catch {/*Obviously ignored*/ }
								finally 
								{
									if (resourceOpened)
									{
										ClientResourceManager.Instance.CloseResource(resource.Url, resource.Guid);
									}
								}
							}
						}
					}
				}
			}

			// Only with exactly one project target language can a missing bilingual target be
			// filled without asking the user.
			if(projectDocument.TargetLangCodes.Count == 1)
			{
				//Now's the time to handle the errors of MissingTargetLangInBilingualFiles properly:
				//In this case, set the target language to what we have and pass it through:
				var bilingualTasks = importTasks.Where(it => it.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.Xliff &&
					it.GetTranslationDocAspect() != null &&
					it.GetTranslationDocAspect().ImportAction == TranslationDocImportOptions.ImportActions.ImportAsNew &&
					it.Status == ImportTask.ImportStatus.Error &&
					it.KnownProblem == ImportTask.KnownIssues.LangMismatchError);

				foreach(var task in bilingualTasks)
				{
					task.ImportOptions.TargetLangCodes.Clear();
					task.ImportOptions.TargetLangCodes.Add(projectDocument.TargetLangCodes[0]);
					task.Status  = ImportTask.ImportStatus.NotStarted;
					task.KnownProblem = ImportTask.KnownIssues.DocumentWasTransferredToThisSingleLanguageProject;
					task.ImportOptions.Skip = false;
				}
			}

			foreach(ImportTask task in importTasks)
			{
				//Check for duplicates
				if(task.ImportOptions.ParsedDocumentBirthId != null)
				{
					// Every task in a group that shares a birth ID is skipped, including the first
					// one, so none of the colliding files is imported.
					if(importTasks.Count(otherTask => otherTask.ImportOptions.ParsedDocumentBirthId != null
						&& otherTask.ImportOptions.ParsedDocumentBirthId.Value == task.ImportOptions.ParsedDocumentBirthId.Value) > 1)
					{
						task.ImportOptions.Skip = true;
						task.KnownProblem = ImportTask.KnownIssues.DuplicateFile;
						task.Status = ImportTask.ImportStatus.Error;
						task.ImportError = new ApplicationException("Two or more source files share the same document identifier.");
					}
				}
			}
		}
	}
}
