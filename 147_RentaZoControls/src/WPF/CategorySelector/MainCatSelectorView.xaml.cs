/*
 * Code-behind for the category list. The constructor binds the view to the given view model. Once
 * the scroll viewer has loaded, it hooks the inner list view so that turning the wheel scrolls the
 * outer svCategories. The same hookup re-raises the pointer entering and leaving the list through
 * this control's own MouseEnter and MouseLeave events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RentaZo.Controls.WPF.CategorySelector;
using RentaZo.Utils.Gui;
using SWF = System.Windows.Forms;
using WPFC = System.Windows;

namespace RentaZo.Controls.WPF.CategorySelector
{
    [NonLocalized]
    public partial class MainCatSelectorView : UserControl
    {
        #region Class variables
        private MainCatSelectorViewModel model;
        #endregion
        #region Events
        /// <summary>
        /// Raised from the Loaded hookup with the list view as sender and EventArgs.Empty, not with
        /// mouse event arguments.
        /// </summary>
        public event System.EventHandler MouseEnter;
        public event System.EventHandler MouseLeave;
        #endregion
        #region Constructor
        public MainCatSelectorView(MainCatSelectorViewModel model)
        {
            InitializeComponent();
            this.model = model;
            this.DataContext = model;
            ListViewItem selectedItem = this.lvCategories.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem;
        }
        #endregion

        #region Private methods

        #region Handlers
        private void svCategories_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before adding it keeps a single wheel handler if Loaded fires
            // again. The true flag makes the handler run even after the list view's own scrolling
            // has marked the wheel event handled.
            lvCategories.RemoveHandler(ListView.MouseWheelEvent, new RoutedEventHandler(OnCategoriesMouseWheel));
            lvCategories.AddHandler(ListView.MouseWheelEvent, new RoutedEventHandler(OnCategoriesMouseWheel), true);
            lvCategories.AddHandler
                (
                    ListView.MouseEnterEvent,
                    new RoutedEventHandler((s, a) =>
                    {
                        if (this.MouseEnter != null)
                            this.MouseEnter(s, EventArgs.Empty);
                    }),
                    true
                );
            lvCategories.AddHandler(
                    ListView.MouseLeaveEvent,
                    new RoutedEventHandler((s, a) =>
                    {
                        if (this.MouseLeave != null)
                            this.MouseLeave(s, EventArgs.Empty);
                    }),
                    true
                );
        }

        private void OnCategoriesMouseWheel(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs t = (MouseWheelEventArgs)e;
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // up. For example, an offset of 200 with a Delta of -120 gives 320.
            svCategories.ScrollToVerticalOffset(svCategories.VerticalOffset - t.Delta);
        }
        #endregion


        #endregion
    }
}
