using System;
using System.Windows.Forms;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    /// <summary>Written from its callers (no part holds it): the online project settings' workflow page, editing the template's workflow settings in place.</summary>
    public class ProjectTemplateWorkflowSettingsControl : UserControl
    {
        private readonly PropertyGrid pgSettings;
        private string serverUrl;
        private TemplateOnlineProjectWorkflowSettings workflowSettings;

        public ProjectTemplateWorkflowSettingsControl()
        {
            pgSettings = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
            Controls.Add(pgSettings);
        }

        public void Initialize(string serverUrl, TemplateOnlineProjectWorkflowSettings workflowSettings)
        {
            this.serverUrl = serverUrl;
            this.workflowSettings = workflowSettings;
        }

        public void Actualize()
        {
            pgSettings.SelectedObject = workflowSettings;
        }
    }
}
