/*
 * Holds one server choice for a selector: a display name, an address and a visibility flag whose
 * setter notifies bindings through the MvvmLight Set helper.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
    public class TProServerSelectorItem : GalaSoft.MvvmLight.ViewModelBase
    {
        private bool isVisible;

        public string LocalizedName { get; set; }

        public string Address { get; set; }

        public bool IsVisible
        {
            get => isVisible;
            set => Set(nameof(IsVisible), ref isVisible, value);
        }
    }
}
