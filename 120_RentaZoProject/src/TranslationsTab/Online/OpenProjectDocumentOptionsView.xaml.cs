/*
 * Shows a dialog that offers ways to open a project document: check out, open the local copy, or
 * the OpenInWebTrans choice. The constructor shows or hides buttons and notes from its two flags.
 * Each choice button stores a Results value and sets DialogResult to true, while Cancel sets it to
 * false without touching the result. Callers should read Result only after the dialog returns
 * true.
 */
using System.Reflection;
using System.Windows;

using RentaZo.Controls;

namespace RentaZo.Project.TranslationsTab.Online
{
    /// <summary>
    /// Interaction logic for OpenProjectDocumentOptionsView.xaml
    /// </summary>
    public partial class OpenProjectDocumentOptionsView : Window
    {
        /// <summary>
        /// Stays at its default, CheckOut (0), until a choice button sets it, so after Cancel it
        /// still reads CheckOut. Check DialogResult before using it.
        /// </summary>
        private Results result;
        public Results Result
        {
            get
            {
                return result;
            }
        }

        public OpenProjectDocumentOptionsView(bool isLocalCopyExist, bool isWebTransAvailable)
        {
            this.InitializeComponent();

            // Runs after InitializeComponent because it is handed this window, whose named
            // elements exist only after that call.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

            // Exactly one of the two buttons stays visible. With a local copy the user can open
            // it; otherwise only check out is offered.
            if (isLocalCopyExist)
            {
                btnCheckOut.Visibility = Visibility.Collapsed;
                btnOpenCopy.Visibility = Visibility.Visible;
            }
            else
            {
                btnCheckOut.Visibility = Visibility.Visible;
                btnOpenCopy.Visibility = Visibility.Collapsed;
            }
            // The available and not-available notes swap together, and the OpenInWebTrans button
            // is shown only with the available note.
            if (isWebTransAvailable)
            {
                textWebTransAvailable.Visibility = Visibility.Visible;
                textWebTransNotAvailable.Visibility = Visibility.Collapsed;
                btnOpenWebTrans.Visibility = Visibility.Visible;
            }
            else
            {
                textWebTransAvailable.Visibility = Visibility.Collapsed;
                textWebTransNotAvailable.Visibility = Visibility.Visible;
                btnOpenWebTrans.Visibility = Visibility.Collapsed;
            }
        }

        private void btnCheckOut_Click(object sender, RoutedEventArgs e)
        {
            result = Results.CheckOut;
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true. The same line in the other handlers does the same for their choices.
            this.DialogResult = true;
        }

        private void btnOpenCopy_Click(object sender, RoutedEventArgs e)
        {
            result = Results.OpenLocalCopy;
            this.DialogResult = true;
        }

        private void btnOpenWebTrans_Click(object sender, RoutedEventArgs e)
        {
            result = Results.OpenInWebTrans;
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public enum Results
        {
            CheckOut = 0,            
            OpenLocalCopy = 1,
            OpenInWebTrans = 2

        }
    }
}
