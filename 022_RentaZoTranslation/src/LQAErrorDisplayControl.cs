using System.Collections.Generic;
using System.Windows.Forms;
using Bridarix.Utils.Delegates;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    /// <summary>
    /// The category, subcategory and severity lists of an LQA error (written from
    /// LQAErrorDefinitionForm, its caller). Each list is filled from the model once the level above it
    /// is chosen; indices are those of the model (-1: none), a severity by its index in
    /// LQAModel.SeverityLevelNames.
    /// </summary>
    public class LQAErrorDisplayControl : UserControl
    {
        private readonly ListBox lbCategory = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly ListBox lbSubcategory = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly ListBox lbSeverity = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly List<int> severityIdxs = new List<int>();
        private LQAModel model;

        /// <summary>Raised when the selection changes: true while it names a whole error type.</summary>
        public event SimpleDelegateBoolParam ValidSelection;

        public LQAErrorDisplayControl()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 2 };
            for (int i = 0; i < 3; i++)
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label { Name = "lblCategory", Text = "Category", AutoSize = true }, 0, 0);
            table.Controls.Add(new Label { Name = "lblSubcategory", Text = "Subcategory", AutoSize = true }, 1, 0);
            table.Controls.Add(new Label { Name = "lblSeverity", Text = "Severity", AutoSize = true }, 2, 0);
            table.Controls.Add(lbCategory, 0, 1);
            table.Controls.Add(lbSubcategory, 1, 1);
            table.Controls.Add(lbSeverity, 2, 1);
            Controls.Add(table);

            lbCategory.SelectedIndexChanged += (s, a) => { fillSubcategoryList(); signalValid(); };
            lbSubcategory.SelectedIndexChanged += (s, a) => { fillServerityList(); signalValid(); };
            lbSeverity.SelectedIndexChanged += (s, a) => signalValid();
        }

        public void SetLQAModel(LQAModel lqaModel)
        {
            model = lqaModel;
            lbCategory.Items.Clear();
            lbCategory.Items.AddRange(model.CategoryNames.ToArray());
            fillSubcategoryList();
        }

        public void SetEnabledLists(bool enabled)
        {
            lbCategory.Enabled = lbSubcategory.Enabled = lbSeverity.Enabled = enabled;
        }

        public int CategoryListBoxCount => lbCategory.Items.Count;
        public int SubcategoryListBoxCount => lbSubcategory.Items.Count;
        public int SeverityListBoxCount => lbSeverity.Items.Count;

        public int SelectedCategoryIdx
        {
            get => lbCategory.SelectedIndex;
            set => lbCategory.SelectedIndex = value;
        }

        public int SelectedSubcategoryIdx
        {
            get => lbSubcategory.SelectedIndex;
            set => lbSubcategory.SelectedIndex = value;
        }

        public int SelectedSeverityIdx
        {
            get => lbSeverity.SelectedIndex < 0 ? -1 : severityIdxs[lbSeverity.SelectedIndex];
            set => lbSeverity.SelectedIndex = severityIdxs.IndexOf(value);
        }

        public string SelectedCategory => lbCategory.SelectedItem as string ?? "";
        public string SelectedSubcategory => lbSubcategory.SelectedItem as string ?? "";
        public string SelectedSeverity => lbSeverity.SelectedItem as string ?? "";

        /// <summary>Lists the subcategories of the selected category (none while no category is selected).</summary>
        public void fillSubcategoryList()
        {
            lbSubcategory.Items.Clear();
            List<string> subcategories;
            if (model != null && lbCategory.SelectedIndex >= 0 && model.CategorySubcategories.TryGetValue(SelectedCategory, out subcategories))
                lbSubcategory.Items.AddRange(subcategories.ToArray());
            fillServerityList();
        }

        /// <summary>
        /// Lists the severities that the selected category/subcategory carries in the model (all
        /// levels where it names none); empty when the model uses no severity levels.
        /// </summary>
        public void fillServerityList()
        {
            lbSeverity.Items.Clear();
            severityIdxs.Clear();
            if (model == null || !model.UseSeverityLevels || lbCategory.SelectedIndex < 0)
                return;
            CatSubcatDescriptor descriptor;
            if (model.CatSubcatInformation.TryGetValue(SelectedCategory + LQAModel.SEPARATORCHAR + SelectedSubcategory, out descriptor)
                && descriptor.SeveritiesAndPenalties != null && descriptor.SeveritiesAndPenalties.Count > 0)
            {
                foreach (SeverityWithPenalty sp in descriptor.SeveritiesAndPenalties)
                    severityIdxs.Add(sp.SeverityIdx);
            }
            else
            {
                for (int i = 0; i < model.SeverityLevelNames.Count; i++)
                    severityIdxs.Add(i);
            }
            foreach (int idx in severityIdxs)
                lbSeverity.Items.Add(model.SeverityLevelNames[idx]);
        }

        private void signalValid()
        {
            bool valid = lbCategory.SelectedIndex >= 0
                && (lbSubcategory.Items.Count == 0 || lbSubcategory.SelectedIndex >= 0)
                && (lbSeverity.Items.Count == 0 || lbSeverity.SelectedIndex >= 0);
            ValidSelection?.Invoke(valid);
        }
    }
}
