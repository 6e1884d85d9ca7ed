/*
 * Base class for the portal tabs: it holds the parent page and the shared view model, and marks
 * loading as done once the subclass has filled its controls.
 */
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Security;
using RentaZo.Utils.Gui;

namespace RentaZo.Networking.Client.CustomerPortal
{
    [NonLocalized]
    public class CustomerPortalTabBase : UserControl
    {
        protected ICustomerPortalPage parent;
        protected CustomerPortalConfigViewModel config;
        protected bool initializing = true;

        public void SetParentAndConfig(ICustomerPortalPage parent, CustomerPortalConfigViewModel config)
        {
            this.parent = parent;
            this.config = config;

            // initializing is cleared only after setConfig, so handlers fired while the controls
            // are being filled are ignored.
            setConfig();
            initializing = false;
        }

        protected virtual void setConfig()
        {
            throw new System.ApplicationException("CustomerPortalTabBase.setConfig must be overridden.");
        }

        protected bool IsServerSupported(RentaZoVersion minimumVersion)
        {
            // Uses parent, so this is valid only after SetParentAndConfig.
            return ClientSessionManager.Instance.IsServerVersionMinimum(minimumVersion, parent.ServerURL);
        }
    }
}
