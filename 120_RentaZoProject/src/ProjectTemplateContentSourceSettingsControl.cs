using System;
using System.Windows.Forms;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    /// <summary>Written from its callers (no part holds it): the project settings' content source page, editing the template's content source settings in place.</summary>
    public class ProjectTemplateContentSourceSettingsControl : UserControl
    {
        private readonly PropertyGrid pgSettings;
        private TemplateContentSourceSettings contentSourceSettings;

        public ProjectTemplateContentSourceSettingsControl()
        {
            pgSettings = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
            Controls.Add(pgSettings);
        }

        public void Initialize(TemplateContentSourceSettings contentSourceSettings)
        {
            this.contentSourceSettings = contentSourceSettings;
            pgSettings.SelectedObject = contentSourceSettings;
        }

        /// <summary>Content source connections belong to online projects: a local-only template shows the settings read-only.</summary>
        public void UpdateViewMode(ProjectTemplateViewModes viewMode)
        {
            pgSettings.Enabled = viewMode != ProjectTemplateViewModes.Local;
        }
    }
}
