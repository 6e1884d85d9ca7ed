/*
 * Shows a notification dialog whose texts, link and icon come from ExportUserNotificationViewModel
 * through data binding. The constructor sets the view model as DataContext and copies its link
 * once. The OK button closes the dialog with a true result. The link button either reports a
 * missing link or opens the link and closes the dialog. Each view model property raises change
 * notification through MvvmLight's Set.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using RentaZo.Controls.Helpers;
using RentaZo.Controls.Security;
using GalaSoft.MvvmLight;
using System.Windows.Forms;
using RentaZo.Common;
using System.ServiceModel.Security;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.WPF.ExportUserNotification
{
    /// <summary>
    /// Interaction logic for ExportUserNotificationDialog.xaml
    /// </summary>
    [NonLocalized]
    public partial class ExportUserNotificationDialog : Window
    {
        /// <summary>
        /// Copied from the view model in the constructor, so later changes to the view model's
        /// LinkUri do not reach this field.
        /// </summary>
        private string linkUri = string.Empty;
        public ExportUserNotificationDialog()
        {
            this.InitializeComponent();
        }

        public ExportUserNotificationDialog(ExportUserNotificationViewModel vm): this()
        {
            linkUri = vm.LinkUri;
            this.DataContext = vm;

        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Only this button sets DialogResult. Closing through the link button leaves it unset,
            // so ShowDialog returns false in that case.
            this.DialogResult = true;
            Close();
        }

        private void BtnLink_Click(object sender, RoutedEventArgs e)
        {
            // A null, empty or whitespace link shows a localized message and keeps the dialog
            // open.
            if (string.IsNullOrWhiteSpace(linkUri))
            {
                System.Windows.MessageBox.Show(RentaZoResourceManager.Instance.GetString("Security.ExportUsersToCsvMiroNexLinkMissing"));
            }
            else
            {
                // The dialog closes only after Process.Start returns. If the start throws, Close
                // is not reached.
                Process.Start(linkUri);
                Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes the GDPR section one point smaller than the options warning, for example 12
            // becomes 11. This runs on Loaded, once the warning section's font size is available.
            double fontSize = miroNexOptionsWarningSection.FontSize;
            gdprWarningSection.FontSize = fontSize - 1;
        }
    }

    public class ExportUserNotificationViewModel : ViewModelBase
    {
        public string buttonOkText;
        public string ButtonOkText
        {
            get
            {
                return this.buttonOkText;
            }

            set
            {
                // Set assigns the value and raises PropertyChanged only when it differs from the
                // current one. Every property below follows the same pattern.
                this.Set(() => this.buttonOkText, ref this.buttonOkText, value);
            }
        }

        public string buttonLinkText;
        public string ButtonLinkText
        {
            get
            {
                return this.buttonLinkText;
            }

            set
            {
                this.Set(() => this.buttonLinkText, ref this.buttonLinkText, value);
            }
        }

        public string caption;
        public string Caption
        {
            get
            {
                return this.caption;
            }

            set
            {
                this.Set(() => this.caption, ref this.caption, value);
            }
        }


        public string details;
        public string Details
        {
            get
            {
                return this.details;
            }

            set
            {
                this.Set(() => this.details, ref this.details, value);
            }
        }

        public string linkDetails;
        public string LinkDetails
        {
            get
            {
                return this.linkDetails;
            }

            set
            {
                this.Set(() => this.linkDetails, ref this.linkDetails, value);
            }
        }

        public string linkUri;
        public string LinkUri
        {
            get
            {
                return this.linkUri;
            }

            set
            {
                this.Set(() => this.linkUri, ref this.linkUri, value);
            }
        }


        public MessageBoxIcon icon;
        public MessageBoxIcon Icon
        {
            get
            {
                return this.icon;
            }

            set
            {
                this.Set(() => this.icon, ref this.icon, value);
            }
        }

        /// <summary>
        /// Computed from the icon field on each read; it has no backing field of its own.
        /// </summary>
        public ImageSource IconSource
        {
            get
            {
                return Controls.Helpers.IconHelper.ConvertMessageBoxImageToSource(this.icon);
            }
        }

    }
}
