/*
 * Shared holder for data that passes between wizard pages: the package name, the filter
 * configuration, and the package's translation memories, term bases, LiveDocs and light resources
 * as item view models. Each starts as null, so readers must cope with values that have not been
 * set yet.
 */
using System.Collections.Generic;

using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Wizard.LightResources;
using RentaZo.Project.PackageImport.Wizard.LiveDocs;
using RentaZo.Project.PackageImport.Wizard.TermBases;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories;

namespace RentaZo.Project.PackageImport.Wizard
{
    /// <summary>
    /// Represents the state of the wizard.
    /// </summary>
    internal class WizardState
    {
        public string PackageName { get; set; } = null;

        public FilterConfiguration FilterConfiguration { get; set; } = null;

        public IReadOnlyCollection<PackageTMItemViewModel> TranslationMemories { get; set; } = null;

        public IReadOnlyCollection<PackageTBItemViewModel> TermBases { get; set; } = null;

        public IReadOnlyCollection<PackageLDItemViewModel> LiveDocs { get; set; } = null;

        public IReadOnlyCollection<PackageLightResourceItemViewModel> LightResources { get; set; } = null;
    }
}
