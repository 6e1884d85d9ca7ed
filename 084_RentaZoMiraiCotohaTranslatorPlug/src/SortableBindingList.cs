using System.Collections.Generic;

namespace RentaZo.MemoLookupCommon
{
    /// <summary>
    /// The program's sortable binding list (105) with a switch for its change notifications (off while many rows are
    /// added; ResetBindings then refreshes the bound grid once).
    /// </summary>
    public class SortableBindingList<T> : RentaZo.Common.Data.SortableBindingList<T>
    {
        public SortableBindingList(IList<T> source) : base(source) { }

        public bool EnableChangeNotifications
        {
            get => RaiseListChangedEvents;
            set => RaiseListChangedEvents = value;
        }
    }
}
