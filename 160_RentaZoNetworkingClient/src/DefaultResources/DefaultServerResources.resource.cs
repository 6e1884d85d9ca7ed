/*
 * Hosts a default-resources control on a server configuration page. CreateContent builds the
 * control through a supplied factory in server-defaults mode, docks it and initialises it. It must
 * run before onInit or OnClose, which both use that control. onInit passes the page's server
 * address and refreshes the list, and onApply saves nothing itself.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Utils.Gui;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.DefaultResources
{
    [NonLocalized]
    public partial class DefaultServerResourcesConfigPage : SAConfigPageBase
    {
        DefaultResourcesControlBase defaultResourcesControl;

        public DefaultServerResourcesConfigPage()
        {
            InitializeComponent();
        }

        protected override bool onInit()
        {
            defaultResourcesControl.ServerUrl = ServerURL;
            defaultResourcesControl.RefreshResourceList();
            return true;
        }

        protected override bool onApply()
        {
            return true;
        }

        public override void OnClose()
        {
            defaultResourcesControl.OnClose();
        }

        internal void CreateContent(CreateDefaultResourcesControlDlgt createDefaultResourcesControl, string serverUrl)
        {
            defaultResourcesControl = createDefaultResourcesControl(DefaultResourcesMode.ServerDefaultResources, serverUrl);
            Controls.Add(defaultResourcesControl);
            defaultResourcesControl.Dock = DockStyle.Fill;
            defaultResourcesControl.OnInit();
        }
    }
}
