using System;
using System.Windows.Forms;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.ProjectTemplate.ResourceEditor
{
    /// <summary>Written from its callers (no part holds it): the TM editor's per-TM options, context kind and multiple translations.</summary>
    public class ProjectTemplateTMOptionsControl : UserControl
    {
        private readonly ComboBox cbContext;
        private readonly CheckBox chkAllowMultiple;
        private bool updating;

        public event EventHandler ContextChanged;
        public event EventHandler AllowMultipleTranslationsChanged;

        public ProjectTemplateTMOptionsControl()
        {
            cbContext = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
            cbContext.Items.AddRange(new object[] { TMContextType.NoContext, TMContextType.SimpleContext, TMContextType.DoubleContext });
            cbContext.SelectedIndexChanged += (s, e) => { if (!updating) ContextChanged?.Invoke(this, EventArgs.Empty); };
            chkAllowMultiple = new CheckBox { Dock = DockStyle.Top, Text = "Allow multiple translations" };
            chkAllowMultiple.CheckedChanged += (s, e) => { if (!updating) AllowMultipleTranslationsChanged?.Invoke(this, EventArgs.Empty); };
            Controls.Add(chkAllowMultiple);
            Controls.Add(cbContext);
        }

        public TMContextType ContextType
        {
            get { return cbContext.SelectedItem is TMContextType t ? t : TMContextType.Undefined; }
            set
            {
                updating = true;
                try { cbContext.SelectedItem = value; }
                finally { updating = false; }
            }
        }

        public bool AllowMultipleTranslations
        {
            get { return chkAllowMultiple.Checked; }
            set
            {
                updating = true;
                try { chkAllowMultiple.Checked = value; }
                finally { updating = false; }
            }
        }
    }
}
