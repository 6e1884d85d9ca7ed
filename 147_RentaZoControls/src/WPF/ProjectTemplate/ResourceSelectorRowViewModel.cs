/*
 * Groups a set of ResourceViewModel items into one row that is tied to its
 * LanguageResourcesViewModel parent.
 */
using RentaZo.Controls.WPF.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// Holds one row of resource items of a language.
    /// </summary>
    class ResourceSelectorRowViewModel : ViewModelBase
    {
        public LanguageResourcesViewModel Parent { get; set; }

        public ObservableCollection<ResourceViewModel> Items { get; }

        public ResourceSelectorRowViewModel(LanguageResourcesViewModel parent, IEnumerable<ResourceViewModel> items)
        {
            Parent = parent;
            // The items are copied into a new ObservableCollection, so later changes to the source
            // sequence do not show up here.
            Items = new ObservableCollection<ResourceViewModel>(items);
        }
    }
}
