/*
 * Mouse button event data with two extra settable values, ClickedControlsTag and
 * ClickedItemDataContext. Whoever raises the event fills them in after construction, and both stay
 * null unless set. The constructors only forward to MouseButtonEventArgs, with or without a stylus
 * device.
 */
using System.Windows.Input;

namespace RentaZo.Controls.WPF
{
    public class HierarchicalListViewItemMouseButtonEventArgs : MouseButtonEventArgs
    {
        private object clickedControlsTag;
        private HierarchicalListViewItemViewModelBase clickedItemDataContext;

        public HierarchicalListViewItemMouseButtonEventArgs(MouseDevice mouse, int timestamp,
            MouseButton button)
            : base(mouse, timestamp, button)
        {
        }

        public HierarchicalListViewItemMouseButtonEventArgs(MouseDevice mouse, int timestamp,
            MouseButton button, StylusDevice stylusDevice)
            : base(mouse, timestamp, button, stylusDevice)
        {
        }

        public object ClickedControlsTag
        {
            get { return clickedControlsTag; }
            set { clickedControlsTag = value; }
        }

        public HierarchicalListViewItemViewModelBase ClickedItemDataContext
        {
            get { return clickedItemDataContext; }
            set { clickedItemDataContext = value; }
        }
    }
}
