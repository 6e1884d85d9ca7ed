/*
 * Confirm page of the package import wizard: it shows the package's documents grouped by language,
 * an optional package-specific configuration panel and an editable package name. The name is
 * checked through the validator map, and SaveState writes the trimmed name and then the
 * configuration choices into the shared wizard state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.PackageImport.Wizard.ConfirmPackage
{
    internal class ConfirmPackageViewModel : WizardPageViewModel
    {
        private static readonly HashSet<string> reservedNames = TextTools.ReserverFolderOrFileNames.ToHashSet();
        private static readonly HashSet<char> invalidNameChars = TextTools.ExcludedCharsFromPath.ToHashSet();
        
        private readonly HashSet<string> alreadyUsedPackageNames;
        private string name;

        public ConfirmPackageViewModel(WizardState wizardState, Func<IEnumerable<DocumentViewModel>> initDocuments,
            IEnumerable<string> alreadyUsedPackageNames,
            Func<ConfigurationViewModel> initConfiguration = null) : base(wizardState)
        {
            // A null list of used names means that no name counts as taken.
            this.alreadyUsedPackageNames = alreadyUsedPackageNames?.ToHashSet() ?? new HashSet<string>();
            
            Configuration = initConfiguration?.Invoke();
            // A name already in the wizard state wins over the default, which is Package followed
            // by the current local date as yyyy-MM-dd.
            Name = wizardState.PackageName ?? $"Package {DateTime.Now:yyyy-MM-dd}";

            Documents = CollectionViewSource.GetDefaultView((initDocuments?.Invoke())?.ToArray() ?? Array.Empty<DocumentViewModel>());
            // Groups by language display name and sorts by it first, so the groups appear in
            // alphabetical order, then by document name within each group.
            Documents.GroupDescriptions.Add(new PropertyGroupDescription(nameof(DocumentViewModel.Language)));
            Documents.SortDescriptions.Add(
                new SortDescription(nameof(DocumentViewModel.Language), ListSortDirection.Ascending));
            Documents.SortDescriptions.Add(
                new SortDescription(nameof(DocumentViewModel.Name), ListSortDirection.Ascending));
        }

        protected override Dictionary<string, Func<string>> CreateValidators()
        {
            return new Dictionary<string, Func<string>>
            {
                [nameof(Name)] = ValidateName,
            };
        }

        public ConfigurationViewModel Configuration { get; }

        public string Name
        {
            get => name;
            set => Set(ref name, value);
        }

        public ICollectionView Documents { get; }

        public override void SaveState()
        {
            wizardState.PackageName = Name.Trim();
            
            Configuration?.SaveState(wizardState);
        }

        /// <summary>
        /// Returns the first failing rule's localized message, or null when the name is valid; the
        /// checks run on the trimmed name in the order empty, reserved, invalid characters, already
        /// used, and reserved names match regardless of case.
        /// </summary>
        private string ValidateName()
        {
            var name = Name.Trim();
            if (string.IsNullOrWhiteSpace(name))
            {
                return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.ConfirmPackage.ValidationErrors.EmptyName");
            }

            if (reservedNames.Any(x => name.Equals(x, StringComparison.InvariantCultureIgnoreCase)))
            {
                return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.ConfirmPackage.ValidationErrors.ReservedName");
            }

            if (invalidNameChars.Any(c => name.Contains(c)))
            {
                return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.ConfirmPackage.ValidationErrors.InvalidCharactersInName");
            }

            // Uses the set's default case-sensitive comparer: with Alpha already used, " Alpha "
            // trims to Alpha and is rejected, while alpha passes.
            if (alreadyUsedPackageNames.Contains(name))
            {
                return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.ConfirmPackage.ValidationErrors.NonUniqueName");
            }
            
            return null;
        }
    }
}
