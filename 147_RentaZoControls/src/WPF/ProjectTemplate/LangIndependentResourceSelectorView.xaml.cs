/*
 * Code-behind for a control with two scrollable lists, one of available resources and one of
 * project resources. The constructor localizes the texts and binds a view model built from the
 * content info. Each list's Loaded handler then routes mouse-wheel events from the list to its
 * surrounding scroll viewer. It also forwards mouse enter and leave on either list to the
 * control's own MouseEnter and MouseLeave events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// Interaction logic for LangIndependentResourceSelectorView.xaml
    /// </summary>
    public partial class LangIndependentResourceSelectorView : UserControl
    {
        private LangIndependentResourceSelectorViewModel model;
        private bool resourcesEnterLeaveAdded;
        private bool projectResourcesEnterLeaveAdded;

        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;

        public LangIndependentResourceSelectorView(LangIndependentResourceSelectorContentInfo contentInfo)
        {
            InitializeComponent();

            // In the designer the control has no view model or DataContext, so its bindings show
            // nothing there.
            if (WPFDesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            model = new LangIndependentResourceSelectorViewModel(contentInfo);
            this.DataContext = this.model;
        }

        private void svResources_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a repeated Loaded from stacking a second wheel handler;
            // delegates compare by target and method, so the new instance matches the earlier one.
            // The true flag makes the handler run even when the list has already marked the wheel
            // event handled.
            this.lvResources.RemoveHandler(Control.MouseWheelEvent, new System.Windows.RoutedEventHandler(this.OnResourcesMouseWheel));
            this.lvResources.AddHandler(Control.MouseWheelEvent, new System.Windows.RoutedEventHandler(this.OnResourcesMouseWheel), true);

            // Loaded comes again each time the view is shown again; the enter and leave handlers
            // below stay from the first load.
            if (this.resourcesEnterLeaveAdded)
                return;
            this.resourcesEnterLeaveAdded = true;

            // The sender passed on is the list itself, with empty args, so subscribers can tell
            // the two lists apart only by the sender.
            this.lvResources.AddHandler(ListView.MouseEnterEvent, new System.Windows.RoutedEventHandler((s, a) =>
             {
                 if (this.MouseEnter != null)
                     this.MouseEnter(s, EventArgs.Empty);
             }), true);

            this.lvResources.AddHandler(ListView.MouseLeaveEvent, new System.Windows.RoutedEventHandler((s, a) =>
            {
                if (this.MouseLeave != null)
                    this.MouseLeave(s, EventArgs.Empty);
            }), true);
        }

        private void svProjectResources_Loaded(object sender, RoutedEventArgs e)
        {
            this.lvProjectResources.RemoveHandler(Control.MouseWheelEvent, new System.Windows.RoutedEventHandler(this.OnProjectResourcesMouseWheel));
            this.lvProjectResources.AddHandler(Control.MouseWheelEvent, new System.Windows.RoutedEventHandler(this.OnProjectResourcesMouseWheel), true);

            if (this.projectResourcesEnterLeaveAdded)
                return;
            this.projectResourcesEnterLeaveAdded = true;

            this.lvProjectResources.AddHandler(ListView.MouseEnterEvent, new System.Windows.RoutedEventHandler((s, a) =>
            {
                if (this.MouseEnter != null)
                    this.MouseEnter(s, EventArgs.Empty);
            }), true);

            this.lvProjectResources.AddHandler(ListView.MouseLeaveEvent, new System.Windows.RoutedEventHandler((s, a) =>
            {
                if (this.MouseLeave != null)
                    this.MouseLeave(s, EventArgs.Empty);
            }), true);
        }

        /// <summary>
        /// Wheel events arrive typed as RoutedEventArgs, so the cast recovers the delta. Delta is
        /// positive when the wheel turns away from the user, so a delta of 120 moves the offset 120
        /// units toward the top.
        /// </summary>
        private void OnResourcesMouseWheel(Object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs args = (MouseWheelEventArgs)e;
            this.svResources.ScrollToVerticalOffset(this.svResources.VerticalOffset - args.Delta);
        }

        private void OnProjectResourcesMouseWheel(Object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs args = (MouseWheelEventArgs)e;
            this.svProjectResources.ScrollToVerticalOffset(this.svProjectResources.VerticalOffset - args.Delta);
        }
    }
}
