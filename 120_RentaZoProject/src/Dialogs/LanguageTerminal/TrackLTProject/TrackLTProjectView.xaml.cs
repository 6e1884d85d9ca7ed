/*
 * Runs a window that takes the details for tracking an existing project document, with the
 * activity fixed to TRACK. The constructor builds a TrackLTProjectViewModel from the document and
 * the lookup lists, makes it the DataContext, and lets the view model close the window with a true
 * dialog result. The constructor does not call Initialize. The pricing link first uploads a client
 * or language pair marked new, then opens an authenticated link. When the project name box loses
 * focus, the name is checked in the background, and a duplicate is flagged by marking the text
 * binding invalid by hand.
 */
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Controls.WPF.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject
{
    /// <summary>
    /// Interaction logic for TrackLTProjectView.xaml
    /// </summary>
    public partial class TrackLTProjectView : Window
    {
        public TrackLTProjectView(List<LTClient> clients, List<LTSubject> subjects, List<LTLanguagePair> languagePairs, ProjectDocument projectDoc, LTUserRoles role)
        {
            InitializeComponent();
            // Localization runs after InitializeComponent because the named elements it sets text
            // on must already exist.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

            // Name, client, language pair, subject and deadline start from the document's current
            // values, and the fifth argument is passed as an empty string.
            this.viewModel = new TrackLTProjectViewModel(role, projectDoc, projectDoc.Name, string.Empty, projectDoc.ClientID, projectDoc.CurrentLanguagePair, projectDoc.Subject, projectDoc.Deadline, LTProjectActivities.TRACK,
                                                            clients, languagePairs, subjects);
            this.DataContext = viewModel;

            // A close action already set on the view model is kept. Otherwise, closing through the
            // view model sets DialogResult to true, while Cancel closes without setting it.
            if (viewModel.CloseAction == null)
            {
                viewModel.CloseAction = new Action(() =>
                {
                    DialogResult = true;
                    Close();
                });
            }
        }

        /// <summary>
        /// The view model's own Initialize is called from here and not from the constructor.
        /// </summary>
        public void Initialize()
        {
            this.viewModel.Initialize();
        }

        private TrackLTProjectViewModel viewModel;

        /// <summary>
        /// Set only when this code marked the duplicate-name error, so a later unique name clears
        /// that error and nothing else.
        /// </summary>
        private bool projectNameValidationRuleShown = false;

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {                        
            this.Close();
        }

        private void btHelp_Click(object sender, RoutedEventArgs e)
        {
            this.showHelp();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                this.showHelp();
            }
        }

        private void showHelp()
        {
            // The Help button and the F1 key both open this same help page.
            Controls.HelpHelper.ShowHelp("Store-job-details-in-LT.html");
        }

        private void linkNewPricing_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A client or language pair marked IsNew has to be uploaded first so it gets an id
                // for the link. The returned id is written back into the view model's object. Any
                // failure shows the communication error and stops before the link is requested.
                if (this.viewModel.Client != null && this.viewModel.Client.IsNew)
                {
                    LTClient newClient = LanguageTerminalPreferencesHelper.UploadClientIfUnknownByLT(this.viewModel.Client.Name);
                    this.viewModel.Client.Id = newClient.Id;
                }

                if (this.viewModel.LanguagePair != null && this.viewModel.LanguagePair.IsNew)
                {
                    LTLanguagePair lp = LanguageTerminalPreferencesHelper.UploadLanguagePairIfUnknownByLT(this.viewModel.LanguagePair.SourceLanguage.LangCode, this.viewModel.LanguagePair.TargetLanguage.LangCode);
                    this.viewModel.LanguagePair.Id = lp.Id;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(RentaZoResourceManager.Instance.GetString("LanguageTerminal.UnexpectedErrorInLTCommunication"), RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CommunicationError"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // A missing client or language pair is sent as an empty string value rather than left
            // out.
            UserServiceWrapper.LinkParam param = new UserServiceWrapper.LinkParam();
            param.Add("activity", this.viewModel.Activity.ToString());
            param.Add("language", this.viewModel.LanguagePair == null ? string.Empty : this.viewModel.LanguagePair.Id.ToString());
            param.Add("client", this.viewModel.Client == null ? string.Empty : this.viewModel.Client.Id.ToString());
            try
            {
                string link = UserServiceWrapper.DownloadAuthenticatedLink(UserServiceWrapper.UserLinks.PricingStrategy, param);
                ProcessStartInfo sInfo = new ProcessStartInfo(link);
                Process.Start(sInfo);
            }
            catch (Exception)
            {
                MessageBox.Show(RentaZoResourceManager.Instance.GetString("LanguageTerminal.UnexpectedErrorInLTCommunication"), RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CommunicationError"), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private async void tbProjectName_LostFocus(object sender, RoutedEventArgs e)
        {
            // A missing text box gives an empty name instead of a null.
            string projectName = (this.tbProjectName?.Text ?? string.Empty).ToString();
            bool exists = false;
            try
            {
                // The name lookup runs on a worker task, and the await resumes on the UI thread
                // before the binding is touched. If the lookup throws, the method returns and the
                // current error state stays as it was.
                await Task.Factory.StartNew(() => 
                {
                    exists = ProjectServiceWrapper.DoesNameExist(projectName);
                });
            }
            catch (Exception)
            {
                return;
            }

            if (exists)
            {
                // The ValidationError constructor needs a rule. Because DummyValidationRule always
                // reports valid, the only error shown is the message marked here.
                ValidationError error = new ValidationError(new DummyValidationRule(), this.tbProjectName.GetBindingExpression(TextBox.TextProperty));
                error.ErrorContent = string.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Validators.ProjectNameAlreadyExists"), projectName);
                Validation.MarkInvalid(this.tbProjectName.GetBindingExpression(TextBox.TextProperty), error);

                this.projectNameValidationRuleShown = true;
            }
            else
            { 
                // Nothing is cleared unless this handler set the error, so errors from other
                // validation on the binding are left alone.
                if (this.projectNameValidationRuleShown)
                {
                    // Clear the error template 
                    Validation.ClearInvalid(this.tbProjectName.GetBindingExpression(TextBox.TextProperty));
                    // Remove the  viewmodel error ( visible as error indicator only )
                    this.tbProjectName.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                    this.projectNameValidationRuleShown = false;
                }
            }
        }
    }

    /// <summary>
    /// Always returns a valid result. It serves only as the rule object attached to the hand-made
    /// duplicate-name error.
    /// </summary>
    public class DummyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            return new ValidationResult(true, null);
        }
    }
}
