/*
 * Examines import tasks through the base examiner and then picks, for every task including
 * embedded ones, whether it updates an existing project document, is reimported or is imported as
 * new, together with its target languages and filter configuration. DoJob first tags tasks whose
 * template settings ask for XML config auto-picking, runs the base examination, and then gives
 * embedded tasks their path and translation aspects through the static helper.
 * AutoChooseRecommendedAction reads the translation aspect that this helper sets on embedded
 * tasks. Examination-based config lookup goes through two protected virtual hooks whose base
 * versions find nothing, so it only selects a config when a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.ResFx;
using RentaZo.DocConverterFramework;
using RentaZo.Common.Job;
using System.Data;
using System.Threading.Tasks;

namespace RentaZo.Project.ImportExport
{
	public class ProjectImportExaminer<TGuiContext> : BasicImportExaminer<TGuiContext> 
		where TGuiContext : IGuiContext
	{
		/// <summary>
		/// When non-null, reimport is only recommended if some reimport match lists this target
		/// language; null accepts any match.
		/// </summary>
		readonly string currentTargetLang;
		/// <summary>
		/// Held as an array so the repeated Any and First lookups by document birth id all scan the
		/// same fixed sequence.
		/// </summary>
		readonly DocumentMatchForUpdate[] documentsInProject;
		/// <summary>
		/// Optional; given a parent task and one of its embedded tasks it yields reimport
		/// candidates, and is passed to the static helper in DoJob.
		/// </summary>
		readonly Func<ImportTask, ImportTask, IEnumerable<DocumentMatchForReimport>> getDocumentMatchForEmbeddedReimport;

		protected internal static string[] AmbiguousFilterExtensions = new string[] { ".xml", ".resx" };
		protected internal static string[] FiltersThatRequireConfiguration = new string[] { "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter" };
		/// <summary>
		/// Optional; when null, DoJob tags nothing and the recommended-action pass skips template
		/// settings and goes straight to examination-based config lookup.
		/// </summary>
		readonly ProjectTemplateFilterConfigHelperBase templateFilterConfigHelper;
		readonly Func<string, ImportTask, bool> filePathMatching;

		/// <summary>
		/// importTasks and taskScheduler go to the base class; documentsInProject is enumerated
		/// once here.
		/// </summary>
		public ProjectImportExaminer(ImportTask[] importTasks, IEnumerable<DocumentMatchForUpdate> documentsInProject, string currentTargetLang, 
			Func<ImportTask, ImportTask, IEnumerable<DocumentMatchForReimport>> getDocumentMatchForEmbeddedReimport = null,
			ProjectTemplateFilterConfigHelperBase templateFilterConfigHelper = null,
			Func<string, ImportTask, bool> filePathMatching = null, TaskScheduler taskScheduler = null) : base(importTasks, taskScheduler)
		{
			this.documentsInProject = documentsInProject.ToArray();
			this.currentTargetLang = currentTargetLang;
			this.getDocumentMatchForEmbeddedReimport = getDocumentMatchForEmbeddedReimport;

			this.templateFilterConfigHelper = templateFilterConfigHelper;
			this.filePathMatching = filePathMatching;
		}

		public override void DoJob()
		{
			if (templateFilterConfigHelper != null)
			{
				// Template settings are consulted before the base examination, so the forced
				// auto-pick aspect is already on each task while base.DoJob runs.
				foreach(var task in importTasks.ForEachIncludingEmbedded())
				{
					string parentPath = null;
					if (task.IsEmbeddedObjectsImportTask)
					{
						// An embedded task is keyed on its own path plus the original path of the
						// top-level task whose EmbeddedObjects contains it.
						parentPath = importTasks.First(it => it.EmbeddedObjects.Any(embedded => embedded == task)).ImportOptions.OriginalPath;
					}
					var importSettingsForDocument = templateFilterConfigHelper.GetImportSettings(task.ImportOptions.OriginalPath, parentPath);
					if (importSettingsForDocument != null && importSettingsForDocument.AutoPickXmlConfig)
					{
						task.ImportOptions.SetAspect(new ForcedAutoPickXmlConfigAspect());
					}
				}
			}

			base.DoJob();

			// Runs after base.DoJob, so it works on the EmbeddedObjects as they stand once
			// examination is done.
			ProjectImportExaminerStaticMethods.FixEmbeddedDocumentImportTasks(this.importTasks, getDocumentMatchForEmbeddedReimport);
		}

		/// <summary>
		/// Uses both permission flags at their default of true.
		/// </summary>
		public virtual void AutoChooseRecommendedAction(bool skipNoUpdateDocuments, string projectTargetLang)
		{
			autoChooseRecommendedAction(new AutoChooseRecommendedActionOptions(skipNoUpdateDocuments, projectTargetLang));
		}

		public virtual void AutoChooseRecommendedAction(bool skipNoUpdateDocuments, string projectTargetLang, bool allowChangeImportActionsToImportAsNew, bool allowChangeLanguageMismatchErrorToWarningForMqxliffInSingleTargetLangProject)
		{
			autoChooseRecommendedAction(new AutoChooseRecommendedActionOptions(skipNoUpdateDocuments, projectTargetLang, allowChangeImportActionsToImportAsNew, allowChangeLanguageMismatchErrorToWarningForMqxliffInSingleTargetLangProject));
		}

		/// <summary>
		/// Works in four passes whose order matters: per-task action and config choice, then
		/// duplicate-id skipping, then optional skipping of non-update tasks, then moving eligible
		/// XLIFF language mismatches to the project language.
		/// </summary>
		private void autoChooseRecommendedAction(AutoChooseRecommendedActionOptions autoChooseRecommendedActionOptions)
		{
			foreach (var t in importTasks.ForEachIncludingEmbedded())
			{
				// A bilingual file whose parsed birth id equals a project document's id becomes an
				// Update of that document and takes its single target language; for example parsed
				// id 7 matching a project document with target fr yields Update with target
				// languages {fr}.
				if (t.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.No
					&& t.ImportOptions.ParsedDocumentBirthId.HasValue && documentsInProject.Any(x => x.DocumentBirthId == t.ImportOptions.ParsedDocumentBirthId.Value))
				{
					t.GetTranslationDocAspect().MatchForUpdate = documentsInProject.First(x => x.DocumentBirthId == t.ImportOptions.ParsedDocumentBirthId.Value);
					t.GetTranslationDocAspect().ImportAction = TranslationDocImportOptions.ImportActions.Update;
					t.ImportOptions.TargetLangCodes = new List<string>() { t.GetTranslationDocAspect().MatchForUpdate.TargetLang };
					// The target language now comes from the matched document, so a
					// language-mismatch error is cleared and the task is un-skipped.
					if(t.KnownProblem == ImportTask.KnownIssues.LangMismatchError)
					{
						t.Status = ImportTask.ImportStatus.Successful;
						t.ImportError = null;
						t.KnownProblem = ImportTask.KnownIssues.None;
						t.ImportOptions.Skip = false;
					}
					// Skips the import-as-new block, so an Update task keeps its current filter
					// config.
					continue;
				}
				else if (t.GetTranslationDocAspect().MatchesForReimport != null
					&& t.GetTranslationDocAspect().MatchesForReimport.Count > 0
					&& t.GetTranslationDocAspect().MatchesForReimport.First() != null
					&& (currentTargetLang == null || t.GetTranslationDocAspect().MatchesForReimport.Any(m => m.TargetLangs.Any(l => l == currentTargetLang))))
				{
					// Reimport also needs a monolingual file and no match flagged
					// ReimportNotPossible; a bilingual file or a blocked match falls through to
					// the import-as-new block below.
					if (t.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.No
						&& !t.GetTranslationDocAspect().MatchesForReimport.Any(m => m.ReimportNotPossible))
					{
						t.GetTranslationDocAspect().ImportAction = TranslationDocImportOptions.ImportActions.Reimport;
						// Target languages become those the file can take that also occur in some
						// match: possible {de, fr, it} with matches covering {fr, it, es} gives
						// {fr, it}.
						t.ImportOptions.TargetLangCodes = t.ImportOptions.PossibleTargetLangs
							.Intersect(t.GetTranslationDocAspect().MatchesForReimport.SelectMany(m => m.TargetLangs).Distinct()).ToList();
						continue;
					}
				}

				// The condition reduces to: the action is already ImportAsNew or changing it is
				// allowed; with changing disallowed, a task holding any other action keeps it and
				// gets no config choice.
				if (t.GetTranslationDocAspect().ImportAction == TranslationDocImportOptions.ImportActions.ImportAsNew
					|| (t.GetTranslationDocAspect().ImportAction != TranslationDocImportOptions.ImportActions.ImportAsNew && autoChooseRecommendedActionOptions.AllowChangeImportActionsToImportAsNew))
				{
					t.GetTranslationDocAspect().ImportAction = TranslationDocImportOptions.ImportActions.ImportAsNew;

					// A config fixed by the user or by an earlier template decision is left
					// untouched.
					if (!t.ImportOptions.FilterConfigProvidedByUser && !t.ImportOptions.ImportConfigDeterminedByTemplate)
					{
						if (templateFilterConfigHelper != null)
						{
							// Decide on import config:
							string parentPath = null;
							if (t.IsEmbeddedObjectsImportTask)
							{
								parentPath = importTasks.First(task => task.EmbeddedObjects.Any(embedded => embedded == t)).ImportOptions.OriginalPath;
							}
							var importSettingsForDocument = templateFilterConfigHelper.GetImportSettings(t.ImportOptions.OriginalPath, parentPath);
							if (importSettingsForDocument != null)
							{
								// An explicit template filter config wins; only without one does
								// the AutoPickXmlConfig flag lead to examination-based lookup.
								if (importSettingsForDocument.FilterConfig != null)
								{
									t.ImportOptions.SetImportConfigAndMetaData(importSettingsForDocument.FilterConfig, importSettingsForDocument.MetaData, true);
								}
								else
								{
									if (importSettingsForDocument.AutoPickXmlConfig)
									{
										tryFindFilterConfigUsingExaminationResult(t);
									}
								}

								// With SkipImport set, ImportConfigDeterminedByTemplate stays
								// false, so the examination-based lookup below still runs for that
								// task.
								if (!importSettingsForDocument.SkipImport)
								{
									t.ImportOptions.ImportEmbeddedImages = importSettingsForDocument.ImportEmbeddedImages;
									t.ImportOptions.ImportEmbeddedObjects = importSettingsForDocument.ImportEmbeddedObjects;

									t.ImportOptions.ImportConfigDeterminedByTemplate = true;
								}
							}
						}

						// Also reached when no template helper exists or it returned no settings
						// for this path.
						if (!t.ImportOptions.ImportConfigDeterminedByTemplate)
						{
							// Try to figure out config, from file content
							tryFindFilterConfigUsingExaminationResult(t);
						}
					}
				}
			}

			// Only top-level tasks are checked, and every task in a group sharing a birth id is
			// skipped, not just the later ones: three files with id 7 are all marked
			// DuplicateFile.
			foreach (var t in importTasks)
			{
				if (t.ImportOptions.ParsedDocumentBirthId.HasValue && importTasks.Count(otherTask => otherTask.ImportOptions.ParsedDocumentBirthId.HasValue && otherTask.ImportOptions.ParsedDocumentBirthId.Value == t.ImportOptions.ParsedDocumentBirthId.Value) > 1)
				{
					t.ImportOptions.Skip = true;
					t.KnownProblem = ImportTask.KnownIssues.DuplicateFile;
					t.Status = ImportTask.ImportStatus.SkipThis;
					t.ImportError = new ApplicationException("Two or more source files share the same document identifier.");
				}
			}

			// Any task, embedded ones included, whose action is not Update is skipped here,
			// overriding a Reimport or ImportAsNew chosen in the first pass.
			if (autoChooseRecommendedActionOptions.SkipNoUpdateDocuments)
			{
				foreach (var t in importTasks.ForEachIncludingEmbedded())
					if (t.GetTranslationDocAspect().ImportAction != TranslationDocImportOptions.ImportActions.Update)
					{
						t.ImportOptions.Skip = true;
						t.KnownProblem = ImportTask.KnownIssues.DidNotSkipByDefault;
						t.Status = ImportTask.ImportStatus.SkipThis;
						t.ImportError = new ApplicationException("No update match found in the project for this document.");
					}
			}

			// Tasks skipped by the duplicate or no-update passes carry a different KnownProblem,
			// so only top-level XLIFF tasks still holding the language-mismatch error from
			// examination can be picked up here.
			if (!string.IsNullOrEmpty(autoChooseRecommendedActionOptions.ProjectTargetLang) && autoChooseRecommendedActionOptions.AllowChangeLanguageMismatchErrorToWarningForMqxliffInSingleTargetLangProject)
			{
				var updateableXliffsWithMismatchingLanguagePair = importTasks
					.Where(it => it.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.XLIFF
						&& it.GetTranslationDocAspect() != null
						&& it.GetTranslationDocAspect().ImportAction == TranslationDocImportOptions.ImportActions.ImportAsNew
						&& it.Status == ImportTask.ImportStatus.SkipThis
						&& it.KnownProblem == ImportTask.KnownIssues.LangMismatchError
						&& it.ImportOptions.GetAspect<TranslationEnvironment.XliffImportExaminationBeforeConfigAspect>().AllowsTransferToDifferentLanguagePair);
				// Each eligible task keeps ImportAsNew but gets the project target language as its
				// only target and is un-skipped, with a KnownProblem that records the transfer.
				foreach (var updateableXliff in updateableXliffsWithMismatchingLanguagePair)
				{
					updateableXliff.ImportOptions.TargetLangCodes.Clear();
					updateableXliff.ImportOptions.TargetLangCodes.Add(autoChooseRecommendedActionOptions.ProjectTargetLang);
					updateableXliff.Status = ImportTask.ImportStatus.Successful;
					updateableXliff.KnownProblem = ImportTask.KnownIssues.DocumentWasTransferredToThisSingleLanguageProject;
					updateableXliff.ImportOptions.Skip = false;
				}
			}
		}

		/// <summary>
		/// Runs examination-based lookup on the given tasks without checking user or template
		/// config flags; the per-task results are discarded.
		/// </summary>
		public virtual void TryFindFilterConfigInsteadOfDefaults(IEnumerable<ImportTask> tasks)
		{
			foreach (var t in tasks)
				tryFindFilterConfigUsingExaminationResult(t);
		}

		/// <summary>
		/// Returns true only when a resource was found and its config loaded; in every other case
		/// the task's options are left unchanged.
		/// </summary>
		bool tryFindFilterConfigUsingExaminationResult(ImportTask t)
		{
			if(t.ImportOptions.AdditionalFileInfo != null)
			{
				// Any one of a doctype, a non-empty namespace list or a root tag name allows a
				// lookup.
				if ((t.ImportOptions.AdditionalFileInfo.XmlDoctypeDefinition != null)
						||
					((t.ImportOptions.AdditionalFileInfo.XmlNamespacesInFile != null && t.ImportOptions.AdditionalFileInfo.XmlNamespacesInFile.Count > 0)
						||
					(t.ImportOptions.AdditionalFileInfo.XmlRootTagName != null)))
				{
					ImportOptions.AutoSelectedConfigTypes foundResourceType;
					var foundResources = getAllConfigResourcesMatchingTheTask(t.ImportOptions.AdditionalFileInfo, out foundResourceType);
					if (foundResources != null && foundResources.Any())
					{
						// The first resource is used; when several matched, the task additionally
						// gets an ambiguity warning.
						var foundResource = foundResources.First();
						DocumentConverterConfigurationBase newFilterConfig;
						if (tryGetFilterConfig(foundResource.Url, foundResource.Guid, out newFilterConfig))
						{
							t.ImportOptions.SetImportConfigAndMetaData(newFilterConfig, new ImportMetaData(foundResource.Guid, foundResource.Name, foundResource.Description, foundResource.Url), true);
							t.ImportOptions.ImportConfigDeterminedBasedOnExamination = true;
							t.ImportOptions.AutoSelectedConfigType = foundResourceType;

							if (foundResources.Count > 1)
							{
								// greater warning because of multiple matches
								t.KnownProblem = ImportTask.KnownIssues.ConfigAutopickIsAmbiguousWarning;
							}

							return true;
						}
					}
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Doctype or namespaces are tried first and the root tag only if that search returns null;
		/// an empty list from the first search is returned as is, so the root tag is then not
		/// tried.
		/// </summary>
		private List<ResourceInfo> getAllConfigResourcesMatchingTheTask(AdditionalFileInfo additionalFileInfo, out ImportOptions.AutoSelectedConfigTypes resourceType)
		{
			if ((additionalFileInfo.XmlDoctypeDefinition != null)
				||
				((additionalFileInfo.XmlNamespacesInFile != null && additionalFileInfo.XmlNamespacesInFile.Count > 0)))
			{
				// A doctype takes precedence over namespaces; without one, all namespaces in the
				// file are passed as AdditionalProperty values.
				var filterInfo = new DocConverterFramework.Sdk.ResFx.FilterConfigResourceFilterInfo()
				{
					FilterName = "RentaZo.DocConverters.XML.XMLConverter",
					AdditionalProperty = additionalFileInfo.XmlDoctypeDefinition != null ? new[] { additionalFileInfo.XmlDoctypeDefinition } : additionalFileInfo.XmlNamespacesInFile.ToArray()
				};
				var foundResources = getMatchingResources(filterInfo, out resourceType);
				if (foundResources != null)
					return foundResources;
			}

			if(!string.IsNullOrEmpty(additionalFileInfo.XmlRootTagName))
			{
				// The root tag name is matched through AdditionalPropertyExtensions rather than
				// AdditionalProperty.
				var filterInfo = new DocConverterFramework.Sdk.ResFx.FilterConfigResourceFilterInfo()
				{
					FilterName = "RentaZo.DocConverters.XML.XMLConverter",
					AdditionalPropertyExtensions = new List<string[]>()
						{
							new string[]{ additionalFileInfo.XmlRootTagName }
						}
				};
				var foundResources = getMatchingResources(filterInfo, out resourceType);
				if (foundResources != null)
					return foundResources;
			}

			// Reached when neither search returned a list, so no config type is reported.
			resourceType = ImportOptions.AutoSelectedConfigTypes.Undefined;
			return null;
		}

		/// <summary>
		/// Base hook finds nothing; null means no match, while a non-null list, even an empty one,
		/// ends the search in getAllConfigResourcesMatchingTheTask.
		/// </summary>
		protected virtual List<ResourceInfo> getMatchingResources(DocConverterFramework.Sdk.ResFx.FilterConfigResourceFilterInfo configFilter, out ImportOptions.AutoSelectedConfigTypes resourceType)
		{
			resourceType = ImportOptions.AutoSelectedConfigTypes.Undefined;
			return null;
		}

		/// <summary>
		/// Base hook never yields a config, so tryFindFilterConfigUsingExaminationResult returns
		/// false unless this is overridden.
		/// </summary>
		protected virtual bool tryGetFilterConfig(string url, Guid guid, out DocumentConverterConfigurationBase config)
		{
			config = null;
			return false;
		}
	}
}
