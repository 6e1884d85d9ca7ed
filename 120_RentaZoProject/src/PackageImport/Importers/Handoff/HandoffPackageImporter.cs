/*
 * Imports a handoff package into a project through a wizard. The package at packagePath is parsed,
 * and a target project is taken from the open document or picked by the user. The package is
 * rejected if its languages don't fit the project or it was already imported. A five-page wizard,
 * with pages built by the derived importer, then collects the user's choices. These become import
 * settings listing the chosen resources by package path and optional target, and the controller
 * runs the derived ImportPackage. Any rejection or cancellation makes StartImportWizard return
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using RentaZo.Project.PackageImport.Models.Package.Handoff;
using RentaZo.Project.PackageImport.ProjectSelector;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.ConfirmPackage;
using RentaZo.Project.PackageImport.Wizard.LightResources;
using RentaZo.Project.PackageImport.Wizard.LiveDocs;
using RentaZo.Project.PackageImport.Wizard.TermBases;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.Termbase.Common;

namespace RentaZo.Project.PackageImport.Importers.Handoff
{
    /// <summary>
    /// Base for handoff importers: it fixes the order of checks and wizard pages, while derived
    /// classes supply the pages, the duplicate-import test, the project list and the actual import.
    /// </summary>
    internal abstract class HandoffPackageImporter<TProjectDocument> : PackageImporter<TProjectDocument>
        where TProjectDocument : ProjectDocumentBase
    {
        // Not universal for all imports, but should be for handoff imports.
        protected abstract bool IsPackageAlreadyImported(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo);

        // Projects offered for manually selecting the target project.
        protected abstract IEnumerable<ProjectSelectorItemViewModel> GetAvailableProjects(HandoffPackageInfo packageInfo);

        /// <summary>
        /// Each page factory gets the wizard state shared by all pages. ShowWizard calls them in a
        /// fixed order (confirm, TMs, termbases, LiveDocs, light resources), which differs from the
        /// order declared here.
        /// </summary>
        protected abstract WizardPageViewModel CreateConfirmPackagePage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo);

        protected abstract WizardPageViewModel CreateTermBasesPage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo);

        protected abstract WizardPageViewModel CreateTranslationMemoriesPage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo);

        protected abstract WizardPageViewModel CreateLiveDocsPage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo);

        protected abstract WizardPageViewModel CreateLightResourcesPage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo);

        // Import the package.
        protected abstract PackageImportResult ImportPackage(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo, TProjectDocument projectDocument, HandoffPackageImportSettings importSettings);

        /// <summary>
        /// Only forwards to the base; importController and packagePath used below come from there.
        /// </summary>
        public HandoffPackageImporter(IPackageImportController<TProjectDocument> importController, string packagePath) : base(importController, packagePath)
        { }

        // Shared handoff importer logic.
        public override bool StartImportWizard(TProjectDocument projectDocument)
        {
            // Parse the package.
            var packageInfo = new HandoffPackageParser().Parse(packagePath);

            // Should not happen, installation files do not have Handoff packages.
            if (packageInfo.IsUpdatePackage)
            {
                // Update packages are refused silently: no error is shown, the wizard just reports
                // false.
                return false;
            }

            // Find the most suitable project.
            ProjectBasicInfo projectInfo = null;
            // With no open document projectInfo stays null, which is what makes SelectProject show
            // the project selector.
            if (projectDocument != null)
            {
                projectInfo = importController.ExtractProjectBasicInfo(projectDocument);
            }

            // Manually select project, if no target project is selected.
            if (!SelectProject(packageInfo, ref projectInfo))
            {
                // False here means the user closed the selector without choosing a project.
                return false;
            }

            // Check project-package compatibility.
            if (!CheckPackageCompatibility(packageInfo, projectInfo))
            {
                return false;
            }

            // Unlike the checks above, true here means stop: the package is already in the project
            // and a warning has been shown.
            if (CheckPackageAlreadyImported(packageInfo, projectInfo))
            {
                // Import was cancelled.
                return false;
            }

            // Show library wizard.
            if (!ShowWizard(packageInfo, projectInfo, out var state))
            {
                // Wizard was cancelled.
                return false;
            }

            // Create import settings.
            var importSettings = CreateImportSettings(packageInfo, state);

            // Import data.
            var importResult = importController.ImportPackage(projectInfo, ref projectDocument,
                () => ImportPackage(packageInfo, projectInfo, projectDocument, importSettings));

            // The controller receives projectDocument by ref, and the lambda captures that same
            // variable. If the controller assigns a document before calling the lambda,
            // ImportPackage sees the new one.
            if (importResult == false)
            {
                return false;
            }

            return true;
        }

        private bool SelectProject(HandoffPackageInfo packageInfo, ref ProjectBasicInfo selectedProject)
        {
            // A project from the open document is used as is, with no selector.
            if (selectedProject != null)
            {
                return true;
            }

            // The selector's output overwrites selectedProject; callers must ignore it when false
            // is returned.
            return importController.ShowProjectSelector(GetAvailableProjects(packageInfo), out selectedProject);
        }

        /// <summary>
        /// The source languages must be equal apart from case, so "en-US" and "EN-us" pass but "en"
        /// and "en-US" fail. Every package target must appear in the project's targets; extra
        /// project targets are allowed.
        /// </summary>
        private bool CheckPackageCompatibility(HandoffPackageInfo packageInfo, ProjectBasicInfo selectedProject)
        {
            // We are not forgiving for here
            if (!packageInfo.SourceLangCode.Equals(selectedProject.SourceLangCode, StringComparison.InvariantCultureIgnoreCase))
            {
                importController.ShowError(RentaZoResourceManager.Instance.GetString("ImportPackageIntoProject.SourceLanguagesDoNotMatch"),
                                          RentaZoResourceManager.Instance.GetString("ImportPackageIntoProject.LanguagesDoNotMatch.Title"));
                return false;
            }

            // Example: package targets {de-DE} against project {de-DE, fr-FR} passes, while
            // {de-DE, it-IT} fails on it-IT. A package with no target languages always passes,
            // because All is true on an empty sequence.
            if (!packageInfo.TargetLangCodes.All(x => selectedProject.TargetLangCodes.Contains(x)))
            {
                importController.ShowError(RentaZoResourceManager.Instance.GetString("ImportPackageIntoProject.TargetLanguagesDoNotMatch"),
                                          RentaZoResourceManager.Instance.GetString("ImportPackageIntoProject.LanguagesDoNotMatch.Title"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the import must stop, after showing the warning; false lets the import
        /// go on.
        /// </summary>
        private bool CheckPackageAlreadyImported(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            var isAlreadyImported = IsPackageAlreadyImported(packageInfo, projectInfo);

            if (isAlreadyImported)
            {
                ShowPackageAlreadyImportedWarning();
            }

            return isAlreadyImported;
        }

        /// <summary>
        /// The result is the controller's answer; state is filled in only as the controller does
        /// it, so it is used only after a true return.
        /// </summary>
        private bool ShowWizard(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo, out WizardState result) =>
            importController.ShowWizard(
                new ImportPackageWizardViewModel.CreateWizardPage[]
                {
                    state => CreateConfirmPackagePage(state, packageInfo, projectInfo),
                    state => CreateTranslationMemoriesPage(state, packageInfo, projectInfo),
                    state => CreateTermBasesPage(state, packageInfo, projectInfo),
                    state => CreateLiveDocsPage(state, packageInfo, projectInfo),
                    state => CreateLightResourcesPage(state, packageInfo, projectInfo)
                },
                out result
            );

        /// <summary>
        /// Lazy: a new DocumentViewModel is built for each package document every time the result
        /// is enumerated.
        /// </summary>
        protected IEnumerable<DocumentViewModel> GetPackageDocuments(HandoffPackageInfo packageInfo)
        {
            return packageInfo.Documents.Select(x => new DocumentViewModel(x));
        }

        /// <summary>
        /// Keeps a package TM only if its source is similar to the project source and its single
        /// target is similar to one of the project targets; "similar" is Languages.Language's test,
        /// not exact equality.
        /// </summary>
        protected virtual IEnumerable<PackageTMItemViewModel> GetCompatiblePackageTMs(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            return packageInfo.TranslationMemories
                              .Where(x => Languages.Language.Similar(projectInfo.SourceLangCode, x.SourceLanguage)
                                        && Languages.Language.ContainsSimilar(projectInfo.TargetLangCodes, x.TargetLanguage))
                              .Select(x => new PackageTMItemViewModel(x));
        }

        /// <summary>
        /// Only the TargetLangsAnyMatch flag of the helper's result decides here: a termbase is
        /// offered when any of its languages matches a project target in the helper's sense.
        /// </summary>
        protected virtual IEnumerable<PackageTBItemViewModel> GetCompatiblePackageTBs(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            return packageInfo.TermBases
                              .Where(tb => TBLanguagesHelper.MatchTBLangsWithProjectLangs(projectInfo.SourceLangCode, projectInfo.TargetLangCodes, tb.Languages).TargetLangsAnyMatch)
                                          .Select(x => new PackageTBItemViewModel(x));
        }

        /// <summary>
        /// A LiveDocs resource with no languages is always offered. Otherwise it needs one language
        /// similar to any project language, the source included. Example: a resource in {fr} fits a
        /// project en-US to fr-FR if fr and fr-FR count as similar.
        /// </summary>
        protected virtual IEnumerable<PackageLDItemViewModel> GetCompatiblePackageLDs(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            return packageInfo.LiveDocs
                              .Where(rd => rd.Languages.Count == 0 || projectInfo.TargetLangCodes.Concat(new[] { projectInfo.SourceLangCode }).Any(l => Languages.Language.ContainsSimilar(rd.Languages, l)))
                              .Select(x => new PackageLDItemViewModel(x));
        }

        protected virtual IEnumerable<PackageLightResourceItemViewModel> GetCompatiblePackageLightResources(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Must run before the Select below: the controller is given the light resources and
            // the project, and AddAsNew is read afterwards to choose Add or Replace.
            importController.SetHandoffPackageLightResourcesImportAction(packageInfo.LightResources, projectInfo);

            // All light resources are offered and preselected; none is filtered out by language.
            return packageInfo.LightResources
                              .Select(x =>
                                  new PackageLightResourceItemViewModel(x,
                                                                        x.AddAsNew ? ImportActionTypes.Add : ImportActionTypes.Replace,
                                                                        isSelected: true));
        }

        /// <summary>
        /// Combines the wizard's choices for all four resource kinds with the package path and the
        /// name kept in the wizard state.
        /// </summary>
        private HandoffPackageImportSettings CreateImportSettings(HandoffPackageInfo packageInfo, WizardState wizardState)
        {
            var importSettings = new HandoffPackageImportSettings(packageInfo.PackagePath, wizardState.PackageName)
            {
                TranslationMemories = GetTMImportSettings(wizardState),
                Termbases = GetTBImportSettings(wizardState),
                LiveDocs = GetLDImportSettings(wizardState),
                LightResources = GetLightResourcesToBeImported(wizardState)
            };
            return importSettings;
        }

        /// <summary>
        /// Termbases marked DoNotImport are dropped. OriginalInfo must be a HandoffPackageTermBase
        /// or the cast throws. The target is set only when ImportInto is ImportIntoTermBaseOptions,
        /// carrying its Guid and AddMissingLanguages; otherwise it is null.
        /// </summary>
        private static ResourceImportSettings<TargetTB>[] GetTBImportSettings(WizardState wizardState)
        {
            return wizardState.TermBases
                              .Where(tb => tb.ImportOption != TBImportOption.DoNotImport)
                              .Select(tb =>
                              {
                                  var tbInfo = (HandoffPackageTermBase)tb.OriginalInfo;
                                  var tbPath = tbInfo.Path;
                                  var targetTb = tb.ImportInto is ImportIntoTermBaseOptions importInfo ? new TargetTB(importInfo.TermBase.Guid, importInfo.AddMissingLanguages) : null;

                                  return new ResourceImportSettings<TargetTB>(tbPath, targetTb);
                              })
                              .ToArray();
        }

        /// <summary>
        /// Same pattern as termbases: DoNotImport entries are dropped, and the target Guid comes
        /// from ImportInto only when it is a TranslationMemoryItem, else the target is null.
        /// </summary>
        private static ResourceImportSettings<TargetTM>[] GetTMImportSettings(WizardState wizardState)
        {
            return wizardState.TranslationMemories
                              .Where(tm => tm.ImportOption != TMImportOption.DoNotImport)
                              .Select(tm =>
                              {
                                  var tmInfo = (HandoffPackageTranslationMemory)tm.OriginalInfo;
                                  var tmPath = tmInfo.Path;
                                  var targetTm = tm.ImportInto is TranslationMemoryItem importInfo ? new TargetTM(importInfo.Guid) : null;

                                  return new ResourceImportSettings<TargetTM>(tmPath, targetTm);
                              })
                              .ToArray();
        }

        /// <summary>
        /// Same pattern for LiveDocs: the target is the chosen LiveDocs' Guid when ImportInto is
        /// ImportIntoLiveDocsOptions, otherwise null.
        /// </summary>
        private static ResourceImportSettings<TargetLD>[] GetLDImportSettings(WizardState wizardState)
        {
            return wizardState.LiveDocs
                              .Where(ld => ld.ImportOption != LDImportOption.DoNotImport)
                              .Select(ld =>
                              {
                                  var ldInfo = (HandoffPackageLiveDocs)ld.OriginalInfo;
                                  var ldPath = ldInfo.Path;
                                  var targetLd = ld.ImportInto is ImportIntoLiveDocsOptions importInfo ? new TargetLD(importInfo.LiveDocs.Guid) : null;

                                  return new ResourceImportSettings<TargetLD>(ldPath, targetLd);
                              })
                              .ToArray();
        }

        /// <summary>
        /// Light resources are chosen by IsSelected alone. Only path and type are passed on; the
        /// Add or Replace action shown in the wizard is not part of these settings.
        /// </summary>
        private static LightResourceImportSettings[] GetLightResourcesToBeImported(WizardState wizardState)
        {
            return wizardState.LightResources
                              .Where(lr => lr.IsSelected)
                              .Select(lr => new LightResourceImportSettings(((HandoffPackageLightResource)lr.OriginalInfo).Path, lr.OriginalInfo.Type))
                              .ToArray();
        }
    }
}
