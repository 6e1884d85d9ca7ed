/*
 * Code-behind of a window that warns about unknown target language codes. It builds its view model
 * from the code list and closes itself when the view model raises OkButtonPressed. It localizes
 * its texts at run time and lets the user drag it with the left mouse button.
 */
using RentaZo.Controls;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace RentaZo.Project.LogicAndData.SDLPackage
{
    /// <summary>
    /// Interaction logic for OnlyUnknownTargetLanguagesWarningView.xaml
    /// </summary>
    public partial class OnlyUnknownTargetLanguagesWarningView : Window
    {
        public OnlyUnknownTargetLanguagesWarningView(string languageCodeList)
        {
            InitializeComponent();

            var viewModel = new OnlyUnknownTargetLanguagesWarningViewModel(languageCodeList);
            viewModel.OkButtonPressed += this.onOkButtonPressed;
            this.DataContext = viewModel;

            // In the designer, localization is skipped, but the view model and data context are
            // still set.
            if (WPFDesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        void onOkButtonPressed()
        {
            this.Close();
        }

        private void onMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left mouse button to be down, which this event guarantees.
            this.DragMove();
        }
    }
}
