/*
 * A modal dialog that asks for a customer name and, when the user confirms, creates that customer
 * on the server and appends it to the locally cached project metadata for the same server address.
 * Confirming with OK routes through OnClosing, which keeps the dialog open when the name is blank
 * or the creation fails, so the user can correct it. CustomerName exposes the entered text.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    public partial class AddNewCustomerForm : Form
    {
        private string serverAddress;

        public AddNewCustomerForm(string serverAddress)
        {
            this.serverAddress = serverAddress;
            InitializeComponent();
            // Runs after InitializeComponent so the controls it relabels already exist.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public string CustomerName
        {
            get { return txtCustomerName.Text; }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (DialogResult == DialogResult.OK)
            {
                // Setting e.Cancel keeps the dialog open. A blank or whitespace-only name stops
                // here without any server call. Cancel or the close box skip this check because
                // DialogResult is not OK.
                e.Cancel = string.IsNullOrWhiteSpace(txtCustomerName.Text) ||
                           !addLTCustomer(txtCustomerName.Text);
            }
        }

        private bool addLTCustomer(string name)
        {
            try
            {
                // If the server call throws, the cache is left untouched. An exception from the
                // cache load or save below also lands in the generic catch.
                var newId = RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(this.serverAddress, RentaZo.Common.Remoting.RemotingGuiBehavior.MayAskUserForLogin).AddLTCustomer(name);
                
                var cachedMeta = LTOnlineCacheManager.LoadProjectMeta(this.serverAddress);
                // The cached metadata may have no customer list yet, so one is created before the
                // add.
                if (cachedMeta.Customers == null)
                    cachedMeta.Customers = new System.Collections.Generic.List<LTCustomer>();

                cachedMeta.Customers.Add(new LTCustomer(newId, name));

                LTOnlineCacheManager.SaveProjectMeta(cachedMeta, this.serverAddress);
            }
            catch (RentaZo.Common.LTCustomerNameExistsException)
            {
                // A duplicate name gets its own message; returning false keeps the dialog open.
                showFriendlyErrorMessage(RentaZoResourceManager.Instance.GetString("LanguageTerminal.FailedToAddCustomer.NameExists.Text"));
                return false;
            }
            catch (Exception ex)
            {
                // The text is the localized failure text, a blank line, then the exception
                // message, because "{0}{1}{1}{2}" puts two NewLines between them.
                showFriendlyErrorMessage(string.Format("{0}{1}{1}{2}",
                    RentaZoResourceManager.Instance.GetString("LanguageTerminal.FailedToAddCustomer.Text"),
                    Environment.NewLine,
                    ex.Message));
                return false;
            }
            return true;
        }

        private void showFriendlyErrorMessage(string message, string caption = null)
        {
            MessageBox.Show(message,
                            caption ?? RentaZoResourceManager.Instance.GetString("LanguageTerminal.FailedToAddCustomer.Caption"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }
    }
}
