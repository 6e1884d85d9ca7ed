/*
 * Runs an SDL package import as a fixed sequence: parse the package, reuse or pick a target
 * project, check its languages, stop if the package was already imported, run a three-page wizard,
 * turn the wizard's choices into import settings, and hand the import to the controller.
 * Subclasses supply the project list, the duplicate check, the wizard pages and the import itself.
 * The protected helpers give those pages the package documents and the TMs and term bases that fit
 * the project languages. Any step returning false ends the import with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Models.ImportSettings.SDL;
using RentaZo.Project.PackageImport.Models.Package;
using RentaZo.Project.PackageImport.Models.Package.SDL;
using RentaZo.Project.PackageImport.ProjectSelector;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.ConfirmPackage;
using RentaZo.Project.PackageImport.Wizard.TermBases;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.TranslationMemory.Common;
using TBLanguagesHelper = RentaZo.Termbase.Common.TBLanguagesHelper;

namespace RentaZo.Project.PackageImport.Importers.SDL
{
    internal abstract class SDLPackageImporter<TProjectDocument> : PackageImporter<TProjectDocument>
        where TProjectDocument : ProjectDocumentBase
    {
        /// <summary>
        /// A null projectDocument means no project is known yet, so the user must choose one; the
        /// method returns true only when the controller's import returns true.
        /// </summary>
        public sealed override bool StartImportWizard( TProjectDocument projectDocument )
        {
            // Parsing runs before any dialog, so a parser exception, such as a term base path
            // outside the extracted package, leaves this method before the user sees anything.
            SDLPackageInfo packageInfo = new SDLPackageParser().Parse( packagePath );

            ProjectBasicInfo projectInfo = null;
            if ( projectDocument != null )
            {
                projectInfo = importController.ExtractProjectBasicInfo( projectDocument );
            }

            // Select project
            if ( !this.SelectProject( packageInfo, ref projectInfo ) )
            {
                return false;
            }

            // Check languages
            if ( !this.CheckPackageCompatibility( packageInfo, projectInfo ) )
            {
                return false;
            }

            // Check already imported
            if ( this.CheckPackageAlreadyImported( packageInfo, projectInfo ) )
            {
                // The check has the opposite sense to the others: true means the package is
                // already in the project, the warning has been shown, and the import stops.
                return false;
            }

            // Show wizard
            if ( !this.ShowWizard( packageInfo, projectInfo, out WizardState wizardState ) )
            {
                return false;
            }

            // Make import settings
            SDLPackageImportSettings importSettings = this.CreateImportSettings( packageInfo, wizardState );

            // Call base import function
            if ( !importController.ImportPackage( projectInfo, ref projectDocument, () => new PackageImportResult( ImportPackage( packageInfo, projectInfo, projectDocument, importSettings ), new HashSet<String>() ) ) )
            {
                // The controller receives the document by ref and the lambda captures that same
                // variable, so a document the controller assigns before invoking the lambda is the
                // one the subclass import gets; the subclass result becomes the first argument of
                // the result, with an empty set as the second.
                return false;
            }

            return true; // Successful import
        }

        protected abstract IEnumerable<ProjectSelectorItemViewModel> GetAvailableProjects( SDLPackageInfo packageInfo );

        /// <summary>
        /// Returning true makes the base class show the already-imported warning and abort.
        /// </summary>
        protected abstract bool IsPackageAlreadyImported( SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo );

        /// <summary>
        /// The page factories run through the wizard delegates, each receiving the live wizard
        /// state; their order is set in ShowWizard.
        /// </summary>
        protected abstract WizardPageViewModel CreateConfirmPackagePage( WizardState wizardState, SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo );

        protected abstract WizardPageViewModel CreateTermBasesPage( WizardState wizardState, SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo );

        protected abstract WizardPageViewModel CreateTranslationMemoriesPage( WizardState wizardState, SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo );

        protected abstract bool ImportPackage( SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo, TProjectDocument projectDocument, SDLPackageImportSettings importSettings );

        protected SDLPackageImporter( IPackageImportController<TProjectDocument> importController, String packagePath )
            : base( importController, packagePath )
        {
        }

        /// <summary>
        /// A project passed in by the caller is kept without asking; otherwise the selector lists
        /// the subclass's projects and writes the choice into selectedProject.
        /// </summary>
        private bool SelectProject( SDLPackageInfo packageInfo, ref ProjectBasicInfo selectedProject )
        {
            if ( selectedProject != null )
            {
                return true;
            }

            return importController.ShowProjectSelector( this.GetAvailableProjects( packageInfo ), out selectedProject );
        }

        /// <summary>
        /// The source code must match exactly, ignoring case, and every package target must be
        /// among the project targets, while extra project targets are allowed. Example: package
        /// targets {de-DE} into project {de-DE, fr-FR} passes, but package {de-DE, it-IT} fails
        /// with the target-language error.
        /// </summary>
        private bool CheckPackageCompatibility( SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo )
        {
            if ( !packageInfo.SourceLangCode.Equals( projectInfo.SourceLangCode, StringComparison.InvariantCultureIgnoreCase ) )
            {
                importController.ShowError( RentaZoResourceManager.Instance.GetString( "ImportPackageIntoProject.SourceLanguagesDoNotMatch" ),
                                            RentaZoResourceManager.Instance.GetString( "ImportPackageIntoProject.LanguagesDoNotMatch.Title" ) );

                return false;
            }

            if ( !packageInfo.TargetLangCodes.All( x => projectInfo.TargetLangCodes.Contains( x ) ) )
            {
                importController.ShowError( RentaZoResourceManager.Instance.GetString( "ImportPackageIntoProject.TargetLanguagesDoNotMatch" ),
                                            RentaZoResourceManager.Instance.GetString( "ImportPackageIntoProject.LanguagesDoNotMatch.Title" ) );

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the package is already imported, which the caller treats as a reason
        /// to stop.
        /// </summary>
        private bool CheckPackageAlreadyImported( SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo )
        {
            bool packageAlreadyImported = this.IsPackageAlreadyImported( packageInfo, projectInfo );

            if ( packageAlreadyImported )
            {
                ShowPackageAlreadyImportedWarning();
            }

            return packageAlreadyImported;
        }

        /// <summary>
        /// Pages appear in the order confirm package, translation memories, term bases; each
        /// delegate builds its page from the shared wizard state.
        /// </summary>
        private bool ShowWizard( SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo, out WizardState result )
        {
            return importController.ShowWizard( new ImportPackageWizardViewModel.CreateWizardPage[]
                                                    {
                                                        state => this.CreateConfirmPackagePage( state, packageInfo, projectInfo ),
                                                        state => this.CreateTranslationMemoriesPage( state, packageInfo, projectInfo ),
                                                        state => this.CreateTermBasesPage( state, packageInfo, projectInfo )
                                                    }, out result );
        }

        protected IEnumerable<DocumentViewModel> GetPackageDocuments( SDLPackageInfo packageInfo )
            => packageInfo.Documents.Select( x => new DocumentViewModel( x ) );

        /// <summary>
        /// A TM is offered when its source is similar to the project source and its target is
        /// similar to any project target; this uses Language.Similar rather than the exact
        /// comparison in CheckPackageCompatibility.
        /// </summary>
        protected IEnumerable<PackageTMItemViewModel> GetCompatiblePackageTMs( SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo )
            => packageInfo.TranslationMemories.Where( x => Language.Similar( projectInfo.SourceLangCode, x.SourceLanguage ) && Language.ContainsSimilar( projectInfo.TargetLangCodes, x.TargetLanguage ) )
                          .Select( x => new PackageTMItemViewModel( x ) );

        /// <summary>
        /// A term base is kept when any of its languages matches a project target language; the
        /// source-language part of the match result is not consulted.
        /// </summary>
        protected IEnumerable<PackageTBItemViewModel> GetCompatiblePackageTBs( SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo )
            => packageInfo.TermBases.Where( tb =>
                                            {
                                                TBLanguagesHelper.MatchTBLangsWithProjectLangsResult tbLangs = TBLanguagesHelper.MatchTBLangsWithProjectLangs( projectInfo.SourceLangCode, projectInfo.TargetLangCodes, tb.Languages );
                                                return tbLangs.TargetLangsAnyMatch;
                                            } ).Select( x => new PackageTBItemViewModel( x ) );

        /// <summary>
        /// Entries marked DoNotImport are dropped. CreateNew gives settings with a null target,
        /// ImportInto gives the chosen target, and any other option throws NotImplementedException.
        /// OriginalInfo must be the SDL package type, or the cast throws.
        /// </summary>
        private SDLPackageImportSettings CreateImportSettings( SDLPackageInfo packageInfo, WizardState wizardState )
        {
            ResourceImportSettings<TargetTM>[] targetTMs
                = wizardState.TranslationMemories.Where( tm => tm.ImportOption != TMImportOption.DoNotImport )
                             .Select( tm => ( tm.ImportOption, tm.ImportInto, OriginalInfo: (SDLPackageTranslationMemory) tm.OriginalInfo ) )
                             .Select( item => ( item.ImportOption, item.ImportInto, item.OriginalInfo, SrcPath: item.OriginalInfo.Path ) )
                             .Select( item =>
                                      {
                                          String sourceTMPath = item.SrcPath;

                                          switch ( item.ImportOption )
                                          {
                                              case TMImportOption.CreateNew:
                                                  return new ResourceImportSettings<TargetTM>( sourceTMPath, null );
                                              case TMImportOption.ImportIntoTM:
                                                  // For this option ImportInto must be set, since its
                                                  // Guid identifies the existing TM that receives the
                                                  // package TM.
                                                  return new ResourceImportSettings<TargetTM>( sourceTMPath, new TargetTM( item.ImportInto.Guid ) );
                                              default:
                                                  throw new NotImplementedException();
                                          }
                                      } ).ToArray();

            ResourceImportSettings<TargetTB>[] targetTBs =
                wizardState.TermBases.Where( tb => tb.ImportOption != TBImportOption.DoNotImport ).Select( tb => ( tb.ImportOption, tb.ImportInto, OriginalInfo: (SDLPackageTermBase) tb.OriginalInfo ) )
                           .Select( item => ( item.ImportOption, item.ImportInto, item.OriginalInfo, SrcPath: item.OriginalInfo.Path ) ).Select( item =>
                                                                                                                                                {
                                                                                                                                                    String sourceTBPath = item.SrcPath;

                                                                                                                                                    switch ( item.ImportOption )
                                                                                                                                                    {
                                                                                                                                                        case TBImportOption.CreateNew:
                                                                                                                                                            return
                                                                                                                                                                new ResourceImportSettings<TargetTB>( sourceTBPath, null );
                                                                                                                                                        case TBImportOption.ImportIntoTB:
                                                                                                                                                            // The AddMissingLanguages flag from the wizard goes
                                                                                                                                                            // with the target term base.
                                                                                                                                                            return new ResourceImportSettings<TargetTB>( sourceTBPath, new TargetTB( item.ImportInto.TermBase.Guid, item.ImportInto.AddMissingLanguages ) );
                                                                                                                                                        default:
                                                                                                                                                            throw new NotImplementedException();
                                                                                                                                                    }
                                                                                                                                                } ).ToArray();

            // The package path comes from the parsed package and the name from the wizard state,
            // where the user may have edited it.
            SDLPackageImportSettings packageImportSettings = new SDLPackageImportSettings( packageInfo.PackagePath, wizardState.PackageName )
                                                             {
                                                                 FilterConfiguration = wizardState.FilterConfiguration,
                                                                 TranslationMemories = targetTMs,
                                                                 TermBases = targetTBs
                                                             };
            return packageImportSettings;
        }
    }
}
