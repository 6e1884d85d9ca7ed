/*
 * Turns the choices made in the package import wizard into the settings object used to run the
 * import. CreateFromWizardState picks a builder by package type, and only SDL packages are
 * handled. For SDL, the wizard's translation memory and term base lists are walked, and items
 * marked DoNotImport are skipped. Each kept item becomes settings that either create a new
 * resource from its path inside the package or import into an existing resource identified by
 * Guid. The result bundles the package path, the package name, the filter configuration and both
 * lists.
 */
using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Models.ImportSettings.SDL;
using RentaZo.Project.PackageImport.Models.Package;
using RentaZo.Project.PackageImport.Models.Package.SDL;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.TermBases;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.PackageImport
{
    /// <summary>
    /// Represents a factory that builds a <see cref="PackageImportSettings"/> instance from an existing <see cref="WizardState"/>.
    /// </summary>
    class ImportSettingsFactory
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ImportSettingsFactory"/> class.
        /// </summary>
        public ImportSettingsFactory()
        {
        }

        /// <summary>
        /// Creates a new <see cref="PackageImportSettings"/> instance from an existing <see cref="WizardState"/>.
        /// </summary>
        public PackageImportSettings CreateFromWizardState(PackageInfo packageInfo, WizardState wizardState)
        {
            // TransitXLIFF and Unknown are listed only to show they are known values; they throw
            // the same NotSupportedException as any other unlisted type.
            switch (packageInfo.PackageType)
            {
                case PackageType.SDL:
                    return CreateSDLPackageImportSettings(packageInfo.PackagePath, wizardState);
                case PackageType.TransitXLIFF:
                case PackageType.Unknown:
                default:
                    throw new NotSupportedException("This package format is not supported.");
            }
        }

        /// <summary>
        /// Every kept item's OriginalInfo must be the SDL type, or the cast throws
        /// InvalidCastException. Any option other than the two handled ones throws
        /// NotImplementedException, and the lists built so far are then discarded.
        /// </summary>
        private static SDLPackageImportSettings CreateSDLPackageImportSettings(string packagePath, WizardState wizardState)
        {
            var translationMemories = new List<SDLTranslationMemoryImportSettings>();
            foreach (PackageTMItemViewModel item in wizardState.TranslationMemories.Where(x => x.ImportOption != TMImportOption.DoNotImport))
            {
                var sdlItem = (SDLPackageTranslationMemory)item.OriginalInfo;
                var sourceInfo = new SDLTranslationMemoryImportSettings.SDLSourceInfo(sdlItem.Path);
                switch (item.ImportOption)
                {
                    case TMImportOption.CreateNew:
                        translationMemories.Add(new SDLTranslationMemoryImportSettings(sourceInfo));
                        break;
                    case TMImportOption.ImportIntoTM:
                        // The existing target memory is chosen only by the Guid of ImportInto, so
                        // ImportInto must be set whenever this option is chosen.
                        var destinationInfo = new TranslationMemory<SDLTranslationMemoryImportSettings.SDLSourceInfo>.DestinationInfo(item.ImportInto.Guid);
                        translationMemories.Add(new SDLTranslationMemoryImportSettings(sourceInfo, destinationInfo));
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            var termBases = new List<SDLTermBaseImportSettings>();
            foreach (PackageTBItemViewModel item in wizardState.TermBases.Where(x => x.ImportOption != TBImportOption.DoNotImport))
            {
                var sdlItem = (SDLPackageTermBase)item.OriginalInfo;
                var sourceInfo = new SDLTermBaseImportSettings.SDLSourceInfo(sdlItem.Path);
                switch (item.ImportOption)
                {
                    case TBImportOption.CreateNew:
                        termBases.Add(new SDLTermBaseImportSettings(sourceInfo));
                        break;
                    case TBImportOption.ImportIntoTB:
                        // Unlike the memory case, the term base target also carries the
                        // AddMissingLanguages choice along with its Guid.
                        var destinationInfo = new TermBaseImportSettings<SDLTermBaseImportSettings.SDLSourceInfo>.DestinationInfo(item.ImportInto.TermBase.Guid, item.ImportInto.AddMissingLanguages);
                        termBases.Add(new SDLTermBaseImportSettings(sourceInfo, destinationInfo));
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            // Both lists may be empty when every item is DoNotImport; the settings object is still
            // built.
            return new SDLPackageImportSettings(packagePath, wizardState.PackageName, wizardState.FilterConfiguration, translationMemories, termBases);
        }
    }
}
