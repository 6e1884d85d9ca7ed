/*
 * Shows a modal dialog warning that a PDF contains only images and offering to buy OCR for it,
 * with the required, available and remaining credits. When the window loads, the heading is set, a
 * busy indicator hides the credit grid, and a TransPDF client logs in, fetches the fee for the
 * stored target id and always logs out afterwards. A valid license only reveals a warning border;
 * the credit rows stay visible. On failure the buy button stays disabled, the credit fields show a
 * failure text and an error box appears.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.TransPDF.Client;

namespace RentaZo.Project.Dialogs.TransPDF
{
    /// <summary>
    /// Interaction logic for TransPDFBuyOcrWindow.xaml
    /// </summary>
    public partial class TransPDFBuyOcrWindow: Window
    {
        /// <summary>
        /// These are set only in the constructor; targetId is sent to GetFinalFeeAsync, and the
        /// other two build the heading.
        /// </summary>
        private string filename;
        private int targetId;
        private string targetLangCode;

        #region Constructor and onLoaded
        public TransPDFBuyOcrWindow(string filename, string targetLangCode, int targetId)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts( Assembly.GetExecutingAssembly(), this );

            this.filename = filename;
            this.targetLangCode = targetLangCode;
            this.targetId = targetId;

            configureWindow();
        }
        #endregion

        #region UI logic
        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            // This closes the dialog with a true result when it was opened with ShowDialog.
            this.DialogResult = true;
        }

        private void onLoaded( object sender, RoutedEventArgs e )
        {
            updateDisplayedInfo();
        }
        #endregion

        #region View update code
        private void configureWindow()
        {
            this.ShowInTaskbar = false;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The fee request starts only once the window has loaded.
            this.Loaded += onLoaded;
        }

        private void displayCredits( CreditInfo price )
        {
            String credits = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyOcrWindow.Credits" );
            // Unlike the buy buttons, the license state here only toggles this border.
            this.borderLicenseWarning.Visibility = price.HasValidInfixLicense ? Visibility.Visible : Visibility.Collapsed;
            this.txtRequiredCredits.Text = String.Format( "{0} {1}", price.CreditNeeded, credits );
            this.txtAvailableCredits.Text = String.Format( "{0} {1}", price.AvailableCredit, credits );
            // Remaining is available minus needed with no floor, so 4 available and 6 needed shows
            // -2.
            this.txtRemainingCredits.Text = String.Format( "{0} {1}", price.AvailableCredit - price.CreditNeeded, credits );
        }

        private void displayErrorMessage( Exception ex )
        {
            String caption = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyOcrWindow.ErrorDialog.Caption" );
            String text = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyOcrWindow.ErrorDialog.Message" ) + System.Environment.NewLine
                + System.Environment.NewLine + ex.Message;
            MessageBox.Show( this, text, caption, MessageBoxButton.OK, MessageBoxImage.Hand );
        }

        private void displayFilename()
        {
            String langName = new Bridarix.Utils.Language( targetLangCode ).DisplayName;
            // {0} receives the language display name and {1} the filename.
            String filenameTemplate = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyOcrWindow.PdfForContainsOnlyImages" );
            String sentence = String.Format( filenameTemplate, langName, filename );
            this.txtFilename.Text = sentence;
        }

        private void indicateAsyncOperation( bool isStarting = true )
        {
            // btnBuy is kept disabled while the fee is unknown, so the dialog cannot be accepted
            // before the costs are shown.
            this.btnBuy.IsEnabled = !isStarting;
            this.spAsyncOperationIndicator.Visibility = isStarting ? Visibility.Visible : Visibility.Collapsed;
            this.gridCreditInfo.Visibility = isStarting ? Visibility.Collapsed : Visibility.Visible;
        }

        private void indicateFailure()
        {
            // This leaves buying blocked after a failed lookup; it must follow
            // indicateAsyncOperation(false), which would otherwise re-enable the button.
            this.btnBuy.IsEnabled = false;
            String txt = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyOcrWindow.FailedToGetInformation" );
            this.txtRequiredCredits.Text = txt;
            this.txtAvailableCredits.Text = txt;
            this.txtRemainingCredits.Text = txt ;    
        }

        private async Task updateDisplayedCredits()
        {
            TransPDFClient client = await TransPDFClientFactory.LoginAsync();
            try
            {
                CreditInfo result = await client.GetFinalFeeAsync( targetId );
                displayCredits( result );
            } finally
            {
                // The finally block ensures logout after a successful login, whether the fee
                // request succeeds or throws.
                await client.LogoutAsync();
            }
        }

        /// <summary>
        /// This method is async void and is started from Loaded, so every exception is caught here
        /// instead of reaching a caller.
        /// </summary>
        private async void updateDisplayedInfo()
        {
            displayFilename();
            indicateAsyncOperation();
            try
            {
                await updateDisplayedCredits();
                indicateAsyncOperation( false );
            }
            catch (Exception ex)
            {
                // The grid is made visible again first so the failure texts written next can be
                // seen.
                indicateAsyncOperation( false );
                indicateFailure();
                displayErrorMessage( ex );
            }
        }
        #endregion

    }
}
