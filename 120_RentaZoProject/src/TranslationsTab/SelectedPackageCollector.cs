using RentaZo.Controls.WPF;

namespace RentaZo.Project.TranslationsTab;

internal class SelectedPackageCollector
{
    public record SelectedPackageCollectorResult(bool OnlyPackagesAreSelected, IReadOnlyCollection<Guid> SelectedPackageIds);

    public SelectedPackageCollectorResult Collect(IEnumerable<IHierarchicalListViewItemViewModelBase> selectedItems)
    {
        // Any() is needed because All() is true for an empty selection, so an empty selection
        // yields false and an empty ID set.
        bool flag = selectedItems.Any() && selectedItems.All((IHierarchicalListViewItemViewModelBase item) => item.NodeType == NodeTypeEnum.Package && item is ITranslationPackageViewModel translationPackageViewModel && translationPackageViewModel.PackageId != Guid.Empty);
        // When the flag is false, no IDs are returned, even if some packages are among the
        // selected items.
        HashSet<Guid> selectedPackageIds = (flag ? (from item in selectedItems.OfType<ITranslationPackageViewModel>()
            where item.PackageId != Guid.Empty
            select item.PackageId).ToHashSet() : new HashSet<Guid>());
        return new SelectedPackageCollectorResult(flag, selectedPackageIds);
    }
}
