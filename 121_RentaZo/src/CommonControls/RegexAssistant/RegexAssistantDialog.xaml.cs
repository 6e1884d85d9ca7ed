/*
 * Code-behind for the regex assistant window: it binds the supplied view model as DataContext,
 * rebuilds the content grid's rows depending on whether the replace fields are shown, and saves
 * and restores window size and position through the user application data dependency. Closing
 * first closes owned windows recursively, then lets the Closing handler store the geometry and
 * clean up the view model, and finally gives focus back to the thread's parent form. The regex
 * library combo box accepts typed text only while its drop-down is open, and UpdateInsertButton
 * switches the insert button's caption and enabled state through the dispatcher.
 */
using RentaZo.CommonControls.WPF;
using RentaZo.Common;
using RentaZo.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid; // not RentaZo.Controls.Grid (the old rich text box grid)
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using ListBox = System.Windows.Controls.ListBox;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for RegexAssistantDialog.xaml
    /// </summary>
    public partial class RegexAssistantDialog : Window
    {
        /// <summary>
        /// Backing field; the ViewModel setter also makes it the DataContext and links the view
        /// model back to this window.
        /// </summary>
        private RegexAssistantDialogViewModel viewModel;

        public RegexAssistantDialog(RegexAssistantDialogViewModel viewModel)
        {
            InitializeComponent();
            this.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly());
            // Lets this WPF window receive keyboard input correctly when it is shown modelessly
            // from a Windows Forms host.
            ElementHost.EnableModelessKeyboardInterop(this);
            ViewModel = viewModel;
            // SetContentAlignment reads DataContext, so it has to run after ViewModel has been
            // assigned.
            SetContentAlignment();
            // The insert button starts disabled until UpdateInsertButton is called with true.
            DisableInsertButton();
        }

        #region VM
        public RegexAssistantDialogViewModel ViewModel
        {
            get { return viewModel; }
            private set
            {
                viewModel = value;
                // Gives the view model a reference to this window.
                viewModel.AssistantDialog = this;
                DataContext = viewModel;
            }
        }
        #endregion

        /// <summary>
        /// The grid always keeps four fixed top rows, 0 to 3; the rows below them are dropped and
        /// rebuilt on every call, so toggling the replace fields never piles up rows.
        /// </summary>
        public void SetContentAlignment()
        {
            // Runs at most once, because a single pass adds the four rows and ends the loop.
            while (!contentControl.RowDefinitions.Any())
            {
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            }
            // Strips the rows from the previous layout back down to the four fixed ones.
            while (contentControl.RowDefinitions.Count > 4)
            {
                contentControl.RowDefinitions.RemoveAt(contentControl.RowDefinitions.Count - 1);
            }
            // Collapsed layout: 8 rows in all. The library moves into row 3, and the testing
            // ground's hint and text box share row 6, which takes the 4* share of the height.
            if ((DataContext as RegexAssistantDialogViewModel).ShowReplaceFields == false)
            {
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(4, GridUnitType.Star) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                Grid.SetRow(gridRegexLibrary, 3);
                Grid.SetRow(gridShowHideReplaceOptions, 4);
                Grid.SetRow(gridTestingGround, 5);
                Grid.SetRow(tbTestingGroundHint, 6);
                Grid.SetRow(rbTestingGround, 6);
                Grid.SetRow(gridSegments, 7);
            }

            else
            {
                // Expanded layout: 12 rows. The replacement header sits in row 3, the replacement
                // box in row 4 (1*), the testing ground in row 8 (4*) and the result box in row 11
                // (4*).
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(4, GridUnitType.Star) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                contentControl.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(4, GridUnitType.Star) });

                Grid.SetRow(gridReplacement, 3);
                Grid.SetRow(txtReplacement, 4);
                Grid.SetRow(gridRegexLibrary, 5);
                Grid.SetRow(gridShowHideReplaceOptions, 6);
                Grid.SetRow(gridTestingGround, 7);
                Grid.SetRow(tbTestingGroundHint, 8);
                Grid.SetRow(rbTestingGround, 8);
                Grid.SetRow(gridSegments, 9);
                Grid.SetRow(lbAfterReplace, 10);
                Grid.SetRow(txtAfterReplacement, 11);
            }
        }
        #region Event handlers

        /// <summary>
        /// Maximizing is undone at once, so the window only stays in Normal or Minimized state.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lets the user drag the window by pressing the left button anywhere that does not handle
        /// the click itself.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Flips the flag on the view model and rebuilds the rows to match.
        /// </summary>
        private void ShowHideReplaceOptions_Clicked(object sender, MouseButtonEventArgs e)
        {
            (DataContext as RegexAssistantDialogViewModel).ShowReplaceFields = !(DataContext as RegexAssistantDialogViewModel).ShowReplaceFields;
            SetContentAlignment();
        }

        /// <summary>
        /// Size is stored in WPF units as they are, while the position is scaled with
        /// DPIHelper.ScaleToHDPI; Window_SourceInitialized applies the reverse scaling when it
        /// restores the window.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var userApplicationData = GetUserApplicationData();
            userApplicationData.RegexAssistantSize = new System.Drawing.Size((int)Width, (int)Height);
            userApplicationData.RegexAssistantLocation = new System.Drawing.Point(Convert.ToInt32(DPIHelper.ScaleToHDPI((int)Left)), Convert.ToInt32(DPIHelper.ScaleToHDPI((int)Top)));
            ViewModel.Cleanup();
        }

        /// <summary>
        /// The saved position is used only if its top-left corner lies inside the virtual screen,
        /// for example not on a monitor that has since been unplugged; the saved size is applied in
        /// every case.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            var userApplicationData = GetUserApplicationData();
            if (userApplicationData.RegexAssistantLocation.HasValue)
            {
                System.Windows.Point loc = new Point(DPIHelper.ScaleFromHDPI(userApplicationData.RegexAssistantLocation.Value.X),
                                              DPIHelper.ScaleFromHDPI(userApplicationData.RegexAssistantLocation.Value.Y));
                if (System.Windows.Forms.SystemInformation.VirtualScreen.Contains((int)loc.X, (int)loc.Y))
                {
                    this.Left = loc.X;
                    this.Top = loc.Y;
                }
            }
            Width = (double)userApplicationData.RegexAssistantSize.Width;
            Height = (double)userApplicationData.RegexAssistantSize.Height;
        }

        private IUserApplicationData GetUserApplicationData()
        {
            return DependencyCollector.GetDependency<IUserApplicationData>("UserApplicationData");
        }


        /// <summary>
        /// Depth-first: each owned window's own owned windows are closed before it is. The ToList
        /// copy keeps closing windows from changing the collection being iterated.
        /// </summary>
        static internal void CloseWindowAndAllOwned(Window window)
        {
            window.OwnedWindows.OfType<Window>().ToList()
                .ForEach( w =>
                {
                    CloseWindowAndAllOwned(w);
                    w.Close();
                });
        }

        /// <summary>
        /// Owned windows close first; base.OnClosing then raises the Closing event, and after that
        /// focus goes back to the parent form taken from the thread helper.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            CloseWindowAndAllOwned(this);
            base.OnClosing(e);
            var threadHelper = DependencyCollector.GetDependency<IThreadParentFormHelper>("ThreadParentFormHelper");
            global::Bridarix.Utils.IParentForm form = threadHelper.ThreadParentForm;
            form.Focus();
        }

        private void CbRegexLibrary_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Lets the view model suppress handling while it sets the combo box text itself.
            if (!ViewModel.IsTextChangedEventEnabled)
            {
                return;
            }
            ViewModel?.OnRegexItemTextChanged(sender as System.Windows.Controls.ComboBox);
        }

        /// <summary>
        /// Typed characters are discarded unless the drop-down is open, so text is entered only
        /// while the list is showing.
        /// </summary>
        private void CbRegexLibrary_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!cbRegexLibrary.IsDropDownOpen)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The template's PART_EditableTextBox can only be looked up once the template has been
        /// applied, which is why the hooks are added on Loaded.
        /// </summary>
        private void CbRegexLibrary_Loaded(object sender, RoutedEventArgs e)
        {
            var templateTextBox = (System.Windows.Controls.TextBox)cbRegexLibrary.Template.FindName("PART_EditableTextBox", cbRegexLibrary);
            templateTextBox.GotFocus += CbRegexLibrary_TextBox_GotFocus;
            templateTextBox.PreviewMouseDown += CbRegexLibrary_TextBox_PreviewMouseDown;
        }

        /// <summary>
        /// Clicking into the text part opens the drop-down, so typing that follows is not
        /// discarded.
        /// </summary>
        private void CbRegexLibrary_TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!cbRegexLibrary.IsDropDownOpen)
            {
                cbRegexLibrary.IsDropDownOpen = true;
            }
        }

        private void CbRegexLibrary_TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            cbRegexLibrary.IsDropDownOpen = true;
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Dispatcher.Invoke runs the update on the window's UI thread, so the view model may call
        /// this from another thread; locationName fills the placeholder in the enabled caption.
        /// </summary>
        public void UpdateInsertButton(bool isEnabled, string locationName = "")
        {
            Dispatcher.Invoke(() =>
            {
                if (isEnabled)
                {
                    btnInsert.Content = string.Format(RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.InsertButton.Text"), locationName);
                    btnInsert.ToolTip = RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.InsertButton.ToolTip");
                    btnInsert.IsEnabled = true;
                }
                else
                {
                    DisableInsertButton();
                }
            });
        }

        /// <summary>
        /// Called straight from the constructor on the UI thread, and otherwise only from inside
        /// the dispatcher call above.
        /// </summary>
        private void DisableInsertButton()
        {
            btnInsert.Content = RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.InsertButton.Disabled.Text");
            btnInsert.ToolTip = RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.InsertButton.Disabled.ToolTip");
            btnInsert.IsEnabled = false;
        }
        #endregion
    }
}
