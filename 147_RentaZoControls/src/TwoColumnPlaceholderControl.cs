using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    /// <summary>
    /// Edits a file naming rule in two columns: the instruction, the rule box (with its postfix) and a preview of the
    /// rule with the placeholders' values on the left, the placeholders that may be inserted on the right (double-click
    /// or Insert puts "{Identifier}" at the caret). Written from its callers (120's automated export and report settings
    /// forms); no part holds it.
    /// </summary>
    public class TwoColumnPlaceholderControl : UserControl
    {
        private static readonly Regex placeholderPattern = new Regex(@"\{([^{}]*)\}");

        private readonly List<PlaceholderDescriptor> availablePlaceholders = new List<PlaceholderDescriptor>();
        private bool replacePlaceholders = true;
        private bool allowInvalidPathCharacters;
        private bool allowDirectorySeparatorCharacter;

        private TableLayoutPanel tableLayoutPanel;
        private Label lblInstruction;
        private TextBox txtRule;
        private Label lblPostfix;
        private Label lblPreview;
        private ListBox lbPlaceholders;
        private Button btnInsert;
        private ToolTip toolTip;

        [Category("Property Changed")]
        [Description("Event raised when the value of the NamingRule is changed on the Control")]
        public event EventHandler NamingRuleChanged;

        public TwoColumnPlaceholderControl()
        {
            InitializeComponent();
        }

        public string NamingRule
        {
            get { return txtRule.Text; }
        }

        [Category("Control specific"), Description("The text shown above the naming rule."), DefaultValue("")]
        public string Instruction
        {
            get { return lblInstruction.Text; }
            set { lblInstruction.Text = value; }
        }

        [Category("Control specific"), Description("Gets or sets the postfix."), DefaultValue("")]
        public string Postfix
        {
            get { return lblPostfix.Text; }
            set
            {
                lblPostfix.Text = value;
                updatePreview();
            }
        }

        [Browsable(true), Category("Behavior")]
        public int MaxLength
        {
            get { return txtRule.MaxLength; }
            set { txtRule.MaxLength = value; }
        }

        [Category("Control specific"), Description("Gets or sets whether the control allows invalid path characters."), DefaultValue(false)]
        public bool AllowInvalidPathCharacters
        {
            get { return allowInvalidPathCharacters; }
            set { allowInvalidPathCharacters = value; }
        }

        [Category("Control specific"), Description("Gets or sets whether the control allows directory separator characters."), DefaultValue(false)]
        public bool AllowDirectorySeparatorCharacter
        {
            get { return allowDirectorySeparatorCharacter; }
            set { allowDirectorySeparatorCharacter = value; }
        }

        /// <summary>
        /// True when the rule holds a "{...}" that is none of the placeholders given to Initialize.
        /// </summary>
        public bool ContainsInvalidPlaceholder
        {
            get
            {
                return placeholderPattern.Matches(txtRule.Text).Cast<Match>()
                    .Any(m => !availablePlaceholders.Any(p => p.Identifier == m.Groups[1].Value));
            }
        }

        /// <summary>
        /// Sets the rule and the placeholders that may be inserted (a null rule is empty).
        /// </summary>
        public void Initialize(string namingRule, IEnumerable<PlaceholderDescriptor> placeholders)
        {
            availablePlaceholders.Clear();
            availablePlaceholders.AddRange(placeholders ?? Enumerable.Empty<PlaceholderDescriptor>());
            lbPlaceholders.Items.Clear();
            foreach (PlaceholderDescriptor ph in availablePlaceholders)
            {
                lbPlaceholders.Items.Add(ph.LocalizedUIString ?? ph.Identifier);
            }
            txtRule.Text = namingRule ?? String.Empty;
            updatePreview();
        }

        /// <summary>
        /// True shows the preview with the placeholders' values, false hides it.
        /// </summary>
        public void SetReplacePlaceholders(bool value)
        {
            replacePlaceholders = value;
            updatePreview();
        }

        /// <summary>
        /// Gives a placeholder a new value for the preview; an unknown id is ignored.
        /// </summary>
        public void UpdatePlaceholderValue(string placeholderId, string newValue)
        {
            int idx = availablePlaceholders.FindIndex(p => p.Identifier == placeholderId);
            if (idx < 0)
            {
                return;
            }
            PlaceholderDescriptor old = availablePlaceholders[idx];
            availablePlaceholders[idx] = new PlaceholderDescriptor(old.Identifier, old.LocalizedUIString, old.LocalizedDescription, newValue);
            updatePreview();
        }

        private void insertSelectedPlaceholder()
        {
            int idx = lbPlaceholders.SelectedIndex;
            if (idx < 0 || idx >= availablePlaceholders.Count || !txtRule.Enabled)
            {
                return;
            }
            string text = "{" + availablePlaceholders[idx].Identifier + "}";
            if (txtRule.MaxLength > 0 && txtRule.TextLength - txtRule.SelectionLength + text.Length > txtRule.MaxLength)
            {
                return;
            }
            txtRule.SelectedText = text;
            txtRule.Focus();
        }

        private void updatePreview()
        {
            lblPreview.Visible = replacePlaceholders;
            if (!replacePlaceholders)
            {
                return;
            }
            string preview = placeholderPattern.Replace(txtRule.Text, m =>
            {
                PlaceholderDescriptor ph = availablePlaceholders.FirstOrDefault(p => p.Identifier == m.Groups[1].Value);
                return ph != null && ph.ReplacedPlaceholderValue != null ? ph.ReplacedPlaceholderValue : m.Value;
            });
            lblPreview.Text = preview + lblPostfix.Text;
        }

        private void txtRule_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsControl(e.KeyChar))
            {
                return;
            }
            bool isSeparator = e.KeyChar == Path.DirectorySeparatorChar || e.KeyChar == Path.AltDirectorySeparatorChar;
            if (isSeparator)
            {
                e.Handled = !allowDirectorySeparatorCharacter;
                return;
            }
            if (!allowInvalidPathCharacters && (Path.GetInvalidFileNameChars().Contains(e.KeyChar) || e.KeyChar == ':'))
            {
                e.Handled = true;
            }
        }

        private void txtRule_TextChanged(object sender, EventArgs e)
        {
            updatePreview();
            NamingRuleChanged?.Invoke(this, EventArgs.Empty);
        }

        private void lbPlaceholders_SelectedIndexChanged(object sender, EventArgs e)
        {
            int idx = lbPlaceholders.SelectedIndex;
            btnInsert.Enabled = idx >= 0;
            toolTip.SetToolTip(lbPlaceholders, idx >= 0 && idx < availablePlaceholders.Count ? availablePlaceholders[idx].LocalizedDescription : null);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.lblInstruction = new Label();
            this.txtRule = new TextBox();
            this.lblPostfix = new Label();
            this.lblPreview = new Label();
            this.lbPlaceholders = new ListBox();
            this.btnInsert = new Button();
            this.toolTip = new ToolTip();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";

            this.lblInstruction.AutoSize = true;
            this.lblInstruction.Dock = DockStyle.Fill;
            this.lblInstruction.Name = "lblInstruction";
            this.tableLayoutPanel.SetColumnSpan(this.lblInstruction, 3);
            this.tableLayoutPanel.Controls.Add(this.lblInstruction, 0, 0);

            this.txtRule.Dock = DockStyle.Fill;
            this.txtRule.Name = "txtRule";
            this.txtRule.KeyPress += new KeyPressEventHandler(this.txtRule_KeyPress);
            this.txtRule.TextChanged += new EventHandler(this.txtRule_TextChanged);
            this.tableLayoutPanel.Controls.Add(this.txtRule, 0, 1);

            this.lblPostfix.AutoSize = true;
            this.lblPostfix.Anchor = AnchorStyles.Left;
            this.lblPostfix.Name = "lblPostfix";
            this.tableLayoutPanel.Controls.Add(this.lblPostfix, 1, 1);

            this.lblPreview.AutoEllipsis = true;
            this.lblPreview.Dock = DockStyle.Fill;
            this.lblPreview.Name = "lblPreview";
            this.tableLayoutPanel.SetColumnSpan(this.lblPreview, 2);
            this.tableLayoutPanel.Controls.Add(this.lblPreview, 0, 2);

            this.lbPlaceholders.Dock = DockStyle.Fill;
            this.lbPlaceholders.IntegralHeight = false;
            this.lbPlaceholders.Name = "lbPlaceholders";
            this.lbPlaceholders.SelectedIndexChanged += new EventHandler(this.lbPlaceholders_SelectedIndexChanged);
            this.lbPlaceholders.DoubleClick += (s, e) => insertSelectedPlaceholder();
            this.tableLayoutPanel.SetRowSpan(this.lbPlaceholders, 2);
            this.tableLayoutPanel.Controls.Add(this.lbPlaceholders, 2, 1);

            this.btnInsert.AutoSize = true;
            this.btnInsert.Anchor = AnchorStyles.Right;
            this.btnInsert.Enabled = false;
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Text = "Insert";
            this.btnInsert.Click += (s, e) => insertSelectedPlaceholder();
            this.tableLayoutPanel.Controls.Add(this.btnInsert, 2, 3);

            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "TwoColumnPlaceholderControl";
            this.Size = new System.Drawing.Size(475, 262);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
