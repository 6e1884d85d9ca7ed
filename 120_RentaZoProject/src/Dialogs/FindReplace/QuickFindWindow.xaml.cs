/*
 * Code-behind for the quick find window, which hands the model to a new QuickFindWindowViewModel
 * and passes that to the base window. It localizes its WPF texts, lets the window be dragged by
 * the left mouse button, activates itself once content is rendered, and widens itself on load in
 * proportion to the font size.
 */
using System;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.FindReplace.Model;
using System.Windows;
using System.Windows.Forms.Integration;
using RentaZo.Common;
using RentaZo.Project.LogicAndData;
using System.Windows.Input;
using RentaZo.Controls;
using System.Windows.Controls;

namespace RentaZo.Project.Dialogs.FindReplace
{
    /// <summary>
    /// Interaction logic for QuickFindWindow.xaml
    /// </summary>
    public partial class QuickFindWindow : FindReplaceWindowBase
    {
        public QuickFindWindow(FindReplaceModel model, bool changingBetweenAdvancedQuick = false) : base(new QuickFindWindowViewModel(model,changingBetweenAdvancedQuick))
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(),this);
            // Lets this WPF window receive keyboard input correctly when it is shown modelessly
            // from a Windows Forms host.
            ElementHost.EnableModelessKeyboardInterop(this);
        }

        #region Methods Needed For BaseClass

        protected override void setFocusOnFindWhat()
        {
            // Null sender and event arguments are passed because the focus handler is called
            // directly, not raised by an event.
            findControl.SetFocusOnFindBox(null, null);
        }
        #endregion

        #region EventHandlers
        private void QuickFindWindow_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is down, so other buttons are ignored.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
                this.DragMove();
        }
        private void QuickFindWindow_OnContentRendered(object sender, EventArgs e)
        {
            this.ActivateAndRefresh();
        }
        #endregion
        
        private void FindReplaceWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            #region BoxWidth
            // Font size 12 is the baseline giving a factor of 0; for example, size 18 gives 0.5
            // and widens the window by 20, while a size below 12 narrows it.
            double zoomFactor = ((FontSize/12)-1);
            this.Width = this.ActualWidth + zoomFactor * 40;
            #endregion
        }
    }
}
