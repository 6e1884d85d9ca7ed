using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    /// <summary>Written from its callers (no part holds it): the template editor's languages page; edits the template's source and target languages
    /// in place and records when each was last changed, so the editor can tell whether the users page was set up before or after.</summary>
    public class ProjectTemplateNameLangEditorControl : UserControl
    {
        private static readonly char[] languageSeparators = { ';', ',', ' ' };

        private readonly TextBox tbSourceLanguage;
        private readonly TextBox tbTargetLanguages;
        private ProjectTemplateData data;
        private bool updating;

        public DateTime SourceLanguageLastChanged { get; private set; } = DateTime.MinValue;
        public DateTime TargetLanguagesLastChanged { get; private set; } = DateTime.MinValue;
        public string OriginalSourceLanguage { get; private set; }
        public List<string> OriginalTargetLanguages { get; private set; } = new List<string>();

        public ProjectTemplateNameLangEditorControl()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tbSourceLanguage = new TextBox { Dock = DockStyle.Fill };
            tbTargetLanguages = new TextBox { Dock = DockStyle.Fill };
            layout.Controls.Add(new Label { Text = "Source language", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(tbSourceLanguage, 1, 0);
            layout.Controls.Add(new Label { Text = "Target languages", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(tbTargetLanguages, 1, 1);
            Controls.Add(layout);

            tbSourceLanguage.TextChanged += onSourceLanguageChanged;
            tbTargetLanguages.TextChanged += onTargetLanguagesChanged;
        }

        public void Initialize(string serverUrl, ProjectTemplateResourceInfo resourceInfo, ProjectTemplateData data)
        {
            this.data = data;
            OriginalSourceLanguage = data.ProjectLanguages.SourceLanguage;
            OriginalTargetLanguages = new List<string>(data.ProjectLanguages.TargetLanguages);
            SourceLanguageLastChanged = DateTime.MinValue;
            TargetLanguagesLastChanged = DateTime.MinValue;
        }

        public void Actualize()
        {
            updating = true;
            try
            {
                tbSourceLanguage.Text = data.ProjectLanguages.SourceLanguage ?? string.Empty;
                tbTargetLanguages.Text = string.Join("; ", data.ProjectLanguages.TargetLanguages);
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>Languages belong to every kind of template: the page looks the same in each view mode.</summary>
        public void UpdateViewMode(ProjectTemplateViewModes viewMode)
        {
        }

        private void onSourceLanguageChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            string lang = tbSourceLanguage.Text.Trim();
            data.ProjectLanguages.SourceLanguage = lang.Length == 0 ? null : lang;
            SourceLanguageLastChanged = DateTime.Now;
        }

        private void onTargetLanguagesChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            List<string> langs = tbTargetLanguages.Text.Split(languageSeparators, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
            data.ProjectLanguages.TargetLanguages.Clear();
            data.ProjectLanguages.TargetLanguages.AddRange(langs);
            TargetLanguagesLastChanged = DateTime.Now;
        }
    }
}
