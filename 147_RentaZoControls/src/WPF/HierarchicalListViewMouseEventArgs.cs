/*
 * Mouse event data without a button that carries the list view's view model and an item data
 * context typed as object. Both are set after construction and are null until then, and the
 * constructors forward to MouseEventArgs.
 */
using System.Windows.Input;

namespace RentaZo.Controls.WPF
{
    public class HierarchicalListViewMouseEventArgs : MouseEventArgs
    {
        private object listViewItemDataContext;
        private HierarchicalListViewViewModel hiearchicalListViewDataContext;

        public HierarchicalListViewMouseEventArgs(MouseDevice mouse, int timestamp)
            : base(mouse, timestamp)
        {
        }

        public HierarchicalListViewMouseEventArgs(MouseDevice mouse, int timestamp, StylusDevice stylusDevice)
            : base(mouse, timestamp, stylusDevice)
        {
        }

        public HierarchicalListViewViewModel HiearchicalListViewDataContext
        {
            get { return hiearchicalListViewDataContext; }
            set { hiearchicalListViewDataContext = value; }
        }

        public object ListViewItemDataContext
        {
            get
            {
                return listViewItemDataContext;
            }
            set { listViewItemDataContext = value; }
        }
    }
}
