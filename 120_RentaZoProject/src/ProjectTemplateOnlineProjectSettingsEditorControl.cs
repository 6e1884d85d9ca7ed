/*
 * Hosts the workflow, checkout and communication settings editors of a project template in one
 * panel and shows one at a time, chosen through a horizontal category selector. Initialize hands
 * each child its part of TemplateOnlineProjectSettings, so edits in the children land in that
 * shared object. selectedControl tracks the visible child: selecting a category hides the previous
 * child, actualizes the new one and shows it. OnSizeChanged keeps the selector across the top and
 * the panel filling the space below.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project
{
    [NonLocalized]
    public partial class ProjectTemplateOnlineProjectSettingsEditorControl : UserControl
    {
        private string serverUrl;
        private TemplateOnlineProjectSettings onlineProjectSettings;

        private ProjectTemplateWorkflowSettingsControl workflowSettingsControl;
        private ProjectTemplateCheckoutSettingsControl checkoutSettingsControl;
        private ProjectTemplateNotificationSettingsControl notificationSettingsControl;

        /// <summary>
        /// Null until the first category selection; Actualize uses null to tell that no child has
        /// been shown yet.
        /// </summary>
        private UserControl selectedControl;

        public ProjectTemplateOnlineProjectSettingsEditorControl()
        {
            InitializeComponent();
            // In the designer no children are created, so the child fields stay null there.
            if(DesignHelper.IsDesigning())
                return;

            this.workflowSettingsControl = new ProjectTemplateWorkflowSettingsControl();
            this.panelSettingsContent.Controls.Add(workflowSettingsControl);
            // Children start hidden and fill the panel; only the selection handler makes one
            // visible.
            this.workflowSettingsControl.Visible = false;
            this.workflowSettingsControl.Dock = DockStyle.Fill;

            this.checkoutSettingsControl = new ProjectTemplateCheckoutSettingsControl();
            this.panelSettingsContent.Controls.Add(checkoutSettingsControl);
            this.checkoutSettingsControl.Visible = false;
            this.checkoutSettingsControl.Dock = DockStyle.Fill;
            
            this.notificationSettingsControl = new ProjectTemplateNotificationSettingsControl();
            this.panelSettingsContent.Controls.Add(notificationSettingsControl);
            this.notificationSettingsControl.Visible = false;
            this.notificationSettingsControl.Dock = DockStyle.Fill;

            initializeCategories();
        }

        /// <summary>
        /// Must run before Actualize or any category selection, because the checkout branches read
        /// onlineProjectSettings.WorkflowSettings.
        /// </summary>
        internal void Initialize(string serverUrl, TemplateOnlineProjectSettings onlineProjectSettings)
        {
            this.serverUrl = serverUrl;
            this.onlineProjectSettings = onlineProjectSettings;
            this.workflowSettingsControl.Initialize(serverUrl, onlineProjectSettings.WorkflowSettings);
            this.checkoutSettingsControl.Initialize(serverUrl, onlineProjectSettings.CheckoutOptions);
            this.notificationSettingsControl.Initialize(onlineProjectSettings.CommunicationSettings);
        }


        /// <summary>
        /// The first call only sets the selector to WorkflowSettings and returns without
        /// actualizing a child here; later calls refresh the child that is shown, and any child
        /// other than workflow or checkout is treated as the notification control.
        /// </summary>
        public void Actualize()
        {
            if(null == this.selectedControl)
            {
                this.catsSelector.SelectedCategoryId = "WorkflowSettings";
                return;
            }
            if(this.selectedControl == workflowSettingsControl)
                workflowSettingsControl.Actualize();
            else if(this.selectedControl == checkoutSettingsControl)
                checkoutSettingsControl.Actualize(onlineProjectSettings.WorkflowSettings.AllowPackageCreation);
            else
                notificationSettingsControl.Actualize();
        }
        /// <summary>
        /// Only the notification control gets UnInit, which disposes its hosted WPF view.
        /// </summary>
        public void UnInit()
        {
            notificationSettingsControl.UnInit();
        }

        /// <summary>
        /// Example: at 640×480 with a selector 58 high, the selector spans 0 to 58, the panel
        /// starts at y 78 after the 20-pixel gap and gets a size of 640×402.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.catsSelector.Location = new System.Drawing.Point(0, 0);
            this.catsSelector.Width = this.Width;
            this.panelSettingsContent.Location = new System.Drawing.Point(0, this.catsSelector.Bottom + 20);
            this.panelSettingsContent.Size = new System.Drawing.Size(this.Width - this.panelSettingsContent.Left, this.Height - this.panelSettingsContent.Top);
        }

        #region Category selector
        /// <summary>
        /// Category ids here must match the cases in catsSelector_CategorySelected, which throws
        /// ApplicationException for any other id.
        /// </summary>
        private void initializeCategories()
        {
            this.catsSelector.AddCategory("WorkflowSettings", Common.RentaZoResourceManager.Instance.GetResFxString("Project.WorkflowSettingsCategory"), Common.RentaZoResourceManager.Instance.GetString("Project.Settings.Category.WorkflowSettingsCategory"), "workflowsettings", null);
            this.catsSelector.AddCategory("CheckoutOptions", Common.RentaZoResourceManager.Instance.GetResFxString("Project.CheckoutOptionsCategory"), Common.RentaZoResourceManager.Instance.GetString("Project.Settings.Category.CheckoutOptionsCategory"), "checkoutoptions", null);
            this.catsSelector.AddCategory("Communication", Common.RentaZoResourceManager.Instance.GetResFxString("Project.CommunicationCategory"), Common.RentaZoResourceManager.Instance.GetString("Project.Settings.Category.Communication"), "communication", null);
            this.catsSelector.CategorySelected += new Controls.HorizontalCategorySelector.CategorySelectedHandler(catsSelector_CategorySelected);
        }

        void catsSelector_CategorySelected(string categoryId)
        {
            // Hiding the previous child first keeps at most one child visible in the panel.
            if(null != this.selectedControl)
                this.selectedControl.Visible = false;
            switch(categoryId)
            {
                case "WorkflowSettings":
                    // Each child is actualized before it becomes visible, so it shows current
                    // values when it appears.
                    this.workflowSettingsControl.Actualize();
                    this.workflowSettingsControl.Visible = true;
                    this.selectedControl = workflowSettingsControl;
                    break;
                case "CheckoutOptions":
                    // AllowPackageCreation is read from the workflow settings again on each
                    // switch, so a change made on the workflow page is passed to the checkout
                    // page.
                    this.checkoutSettingsControl.Actualize(onlineProjectSettings.WorkflowSettings.AllowPackageCreation);
                    this.checkoutSettingsControl.Visible = true;
                    this.selectedControl = checkoutSettingsControl;
                    break;
                case "Communication":
                    this.notificationSettingsControl.Actualize();
                    this.notificationSettingsControl.Visible = true;
                    this.selectedControl = notificationSettingsControl;
                    break;
                default:
                    throw new ApplicationException("Unexpected case");
            }
        }
        #endregion
    }
}
