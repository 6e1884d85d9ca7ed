/*
 * Hosts a WPF communication settings view inside this WinForms page, building it only once a
 * project document with detailed info is available. Setting ProjectDocument or entering the
 * control calls initData, and visibility changes refresh the hosted view model.
 */
using RentaZo.Common.ResFx;
using System;
using System.ComponentModel;
using System.Windows.Forms;

#pragma warning disable 1591
namespace RentaZo.Project
{
	[DesignerCategory("UserControl")]
	public partial class ProjectForumControl 
		: ResourceCenterPageBase
	{
        private ServerProjectDocument document;
        /// <summary>
        /// Set after the view is built, so later calls to initData do nothing.
        /// </summary>
        private bool initialized = false;

        public ProjectForumControl()
        {
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        public ServerProjectDocument ProjectDocument
        {
            set
            {
                this.document = value;
                initData();
            }
        }

        private void ProjectForumControl_Enter(object sender, EventArgs e)
        {
            initData();
        }


      private void initData()
      {
            // Without detailed info the view is not built and the flag stays false, so a later
            // Enter retries.
            if (initialized || document == null || document.ServerProjectDetailedInfo == null)
                return;

            ehNotificationSettings.Child = new CommunicationSettingsView(document, new CommunicationSettingsViewModel(document));

            initialized = true;
        }

        private void ProjectForumControl_VisibleChanged(object sender, EventArgs e)
        {
            CommunicationSettingsView view = ehNotificationSettings.Child as CommunicationSettingsView;
            if (view == null)
                return;
            // The direct cast throws if DataContext holds any other type.
            CommunicationSettingsViewModel viewModel = (CommunicationSettingsViewModel)view.DataContext;
            viewModel.UpdateGUI();
        }       
    }
}
