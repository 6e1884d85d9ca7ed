/*
 * Shows a modal dialog that names a PDF and its target language, asks the TransPDF service what
 * the final PDF costs in credits, and shows the required, available and remaining credits. Loading
 * starts from the Loaded event: the heading is set at once, a busy indicator replaces the credit
 * grid, and a client logs in, fetches the fee and logs out. A valid license switches the view from
 * buying to downloading. A failure at any step restores the grid, fills the credit fields with a
 * failure text and shows an error box.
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
    /// Interaction logic for TransPDFBuyFinalPdfWindow.xaml
    /// </summary>
    public partial class TransPDFBuyFinalPdfWindow: Window
    {
        /// <summary>
        /// These are set only in the constructor; filename and targetLangCode feed the heading
        /// sentence, and targetId picks the fee that GetFinalFeeAsync returns.
        /// </summary>
        private string filename;
        private int targetId;
        private string targetLangCode;

        #region Constructor and onLoaded
        public TransPDFBuyFinalPdfWindow(string filename, string targetLangCode, int targetId)
        {
            InitializeComponent();
            // This runs after InitializeComponent so the named elements it localizes already
            // exist.
            ControlLocalizer.Instance.SetAllWPFTexts( Assembly.GetExecutingAssembly(), this );

            this.filename = filename;
            this.targetLangCode = targetLangCode;
            this.targetId = targetId;

            configureWindow();
        }
        #endregion

        #region UI logic
        /// <summary>
        /// Setting DialogResult to true closes a window opened with ShowDialog and reports
        /// acceptance to the caller.
        /// </summary>
        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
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
            // The service call is deferred to Loaded rather than made in the constructor, so the
            // window is already showing while it waits.
            this.Loaded += onLoaded;
        }

        private void displayCredits( CreditInfo price )
        {
            String credits = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyFinalPdfWindow.Credits" );
            this.txtRequiredCredits.Text = String.Format( "{0} {1}", price.CreditNeeded, credits );
            this.txtAvailableCredits.Text = String.Format( "{0} {1}", price.AvailableCredit, credits );
            // Nothing is clamped: 10 available and 3 needed shows 7, while 2 available and 5
            // needed shows -3.
            this.txtRemainingCredits.Text = String.Format( "{0} {1}", price.AvailableCredit - price.CreditNeeded, credits );

            // Both branches set every toggled element, so the view is correct even if this runs
            // again after a previous result. With a license, the buy title and button give way to
            // the download ones, and the available and remaining rows are hidden.
            if (price.HasValidInfixLicense)
            {
                this.imgTitleBuy.Visibility = this.spBtnBuyContentContainer.Visibility = Visibility.Collapsed;
                this.imgTitleDownload.Visibility = this.spBtnDownloadContentContainer.Visibility = Visibility.Visible;
                this.txtLicenseWarning.Visibility = Visibility.Visible;
                txtLeaving.Visibility = txtYouHave.Visibility = Visibility.Collapsed;
                txtAvailableCredits.Visibility = txtRemainingCredits.Visibility = Visibility.Collapsed;
            } 
            else
            {
                this.imgTitleBuy.Visibility = this.spBtnBuyContentContainer.Visibility = Visibility.Visible;
                this.imgTitleDownload.Visibility = this.spBtnDownloadContentContainer.Visibility = Visibility.Collapsed;
                txtLicenseWarning.Visibility = Visibility.Collapsed;
                txtLeaving.Visibility = txtYouHave.Visibility = Visibility.Visible;
                txtAvailableCredits.Visibility = txtRemainingCredits.Visibility = Visibility.Visible;
            }
        }

        private void displayErrorMessage( Exception ex )
        {
            String caption = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyFinalPdfWindow.ErrorDialog.Caption" );
            // The localized message, a blank line and then the exception text; passing this as
            // owner keeps the box modal over the dialog.
            String text = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyFinalPdfWindow.ErrorDialog.Message" ) + System.Environment.NewLine
                + System.Environment.NewLine + ex.Message;
            MessageBox.Show( this, text, caption, MessageBoxButton.OK, MessageBoxImage.Hand );
        }

        private void displayFilename()
        {
            String langName = new Bridarix.Utils.Language( targetLangCode ).DisplayName;
            String filenameTemplate = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyFinalPdfWindow.PdfFor" );
            // The template takes the language display name as {0} and the filename as {1}.
            String sentence = String.Format( filenameTemplate, langName, filename );
            this.txtFilename.Text = sentence;
        }

        /// <summary>
        /// The default argument of true means the no-argument call begins the busy state; false
        /// ends it. Only btnDownload is toggled here.
        /// </summary>
        private void indicateAsyncOperation( bool isStarting = true )
        {
            this.btnDownload.IsEnabled = !isStarting;
            this.spAsyncOperationIndicator.Visibility = isStarting ? Visibility.Visible : Visibility.Collapsed;
            this.gridCreditInfo.Visibility = isStarting ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// This must run after indicateAsyncOperation(false), which re-enables the button; it then
        /// disables the button again.
        /// </summary>
        private void indicateFailure()
        {
            this.btnDownload.IsEnabled = false;
            String txt = RentaZoResourceManager.Instance.GetTrickyString( "TransPDF.BuyFinalPdfWindow.FailedToGetInformation" );
            this.txtRequiredCredits.Text = txt;
            this.txtAvailableCredits.Text = txt;
            this.txtRemainingCredits.Text = txt ;    
        }

        private async Task updateDisplayedCredits()
        {
            // If login throws, there is no client, so the finally block and logout are skipped and
            // the exception goes straight to the caller.
            TransPDFClient client = await TransPDFClientFactory.LoginAsync();
            try
            {

                CreditInfo result = await client.GetFinalFeeAsync( targetId );
                displayCredits( result );
            } finally
            {
                // The finally block logs out even when fetching or displaying the fee fails, and
                // the original exception still propagates afterwards.
                await client.LogoutAsync();
            }
        }

        /// <summary>
        /// This method is async void, so it catches everything itself; nothing awaits it, and an
        /// escaping exception would surface on the dispatcher.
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
                // The busy state is undone before the failure texts are written, so the grid that
                // holds them becomes visible.
                indicateAsyncOperation( false );
                indicateFailure();
                displayErrorMessage( ex );
            }
        }
        #endregion

    }
}
