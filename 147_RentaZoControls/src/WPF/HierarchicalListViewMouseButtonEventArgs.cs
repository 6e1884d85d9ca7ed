/*
 * Mouse button event data extended with the list view's view model, an item data context and
 * ClickedControlsTag. All three are plain settable properties that stay null until the raiser
 * assigns them. The constructors only forward to MouseButtonEventArgs. ListViewItemDataContext is
 * typed as object, unlike ClickedItemDataContext in HierarchicalListViewItemMouseButtonEventArgs,
 * so handlers must cast it.
 */
using System.Windows.Input;

namespace RentaZo.Controls.WPF
{
    public class HierarchicalListViewMouseButtonEventArgs : MouseButtonEventArgs
    {
        private object listViewItemDataContext;
        private object clickedControlsTag;
        private HierarchicalListViewViewModel hiearchicalListViewDataContext;

        public HierarchicalListViewMouseButtonEventArgs(MouseDevice mouse, int timestamp, MouseButton button)
            : base(mouse, timestamp, button)
        {
        }

        public HierarchicalListViewMouseButtonEventArgs(MouseDevice mouse, int timestamp,
            MouseButton button, StylusDevice stylusDevice)
            : base(mouse, timestamp, button, stylusDevice)
        {
        }

        public object ClickedControlsTag
        {
            get { return clickedControlsTag; }
            set { clickedControlsTag = value; }
        }

        public HierarchicalListViewViewModel HiearchicalListViewDataContext
        {
            get { return hiearchicalListViewDataContext; }
            set { hiearchicalListViewDataContext = value; }
        }

        public object ListViewItemDataContext
        {
            get { return listViewItemDataContext; }
            set { listViewItemDataContext = value; }
        }
    }
}
