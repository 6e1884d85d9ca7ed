/*
 * Provides a WinForms control with three drop-down lists that edit the change-tracking state for
 * the translator, reviewer 1 and reviewer 2. The constructor fills each list with the same four
 * items. Initialize then selects the entries that match a ChangeTrackingDocumentSettings and sets
 * the initialized flag. Only after that do selection changes raise SettingsChanged. The Settings
 * property reads the three current selections back into a new settings object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
    public class ChangeTrackingSettingsControl : UserControl
    {
        /// <summary>
        /// Stays false until Initialize runs with non-null settings, so selection changes made
        /// while the lists are filled or preset raise no SettingsChanged.
        /// </summary>
        private bool initialized;

        private IContainer components;
        private Label lblTrackChangesR2;
        private ComboBox cmbTrackChangesR2;
        private ComboBox cmbTrackChangesR1;
        private Label lblTrackChangesR1;
        private Label lblTrackChangesTranslator;
        private ComboBox cmbTrackChangesTranslator;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// The binding in initializeComboBox finds the DisplayMember and Value properties by name,
        /// so renaming either breaks the drop-down text or values.
        /// </summary>
        private class ChangeTrackingStatusItem
        {
            private ChangeTrackingEnabledStates status;
            private string displayMember;

            public ChangeTrackingStatusItem(ChangeTrackingEnabledStates status, string displayMember)
            {
                this.status = status;
                this.displayMember = displayMember;
            }

            public String DisplayMember
            {
                get { return displayMember; }
            }

            public ChangeTrackingEnabledStates Value
            {
                get { return status; }
            }
        }

        public ChangeTrackingSettingsControl()
        {
            InitializeComponent();
            // do not translate if in Designer Mode - otherwise get exceptions
            if(DesignHelper.IsDesigning()) return;
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            initializeComboBox(cmbTrackChangesTranslator);
            initializeComboBox(cmbTrackChangesR1);
            initializeComboBox(cmbTrackChangesR2);
        }
        
        /// <summary>
        /// A null argument leaves the defaults selected and initialized false, so later changes
        /// still raise no event.
        /// </summary>
        public void Initialize(ChangeTrackingDocumentSettings settings)
        {
            if (settings == null) return;

            setComboboxValue(cmbTrackChangesTranslator, settings.EnabledStateForTranslator);
            setComboboxValue(cmbTrackChangesR1, settings.EnabledStateForReviewer1);
            setComboboxValue(cmbTrackChangesR2, settings.EnabledStateForReviewer2);

            // This is set only after all three lists are set, so the three selections above do not
            // raise SettingsChanged.
            initialized = true;
        }

        /// <summary>
        /// The index must match the item order built in initializeComboBox; for example,
        /// On_ReadOnly maps to index 2, the third item added. Any other value falls back to index
        /// 0, which is Off.
        /// </summary>
        private void setComboboxValue (ComboBox cmb, ChangeTrackingEnabledStates value)
        {
            int index = 0; // default for incorrect value
            switch (value)
            {
                case ChangeTrackingEnabledStates.Off: index = 0; break;
                case ChangeTrackingEnabledStates.On_Default: index = 1; break;
                case ChangeTrackingEnabledStates.On_ReadOnly: index = 2; break;
                case ChangeTrackingEnabledStates.AlwaysOn: index = 3; break;
            }
            
            cmb.SelectedIndex = index;
        }

        private void initializeComboBox (ComboBox cmb)
        {
            var onString = RentaZoResourceManager.Instance.GetString("NspWorkflowControl.ChangeTrackingStatus.On");
            var offString = RentaZoResourceManager.Instance.GetString("NspWorkflowControl.ChangeTrackingStatus.Off");
            var onByDefaultString = RentaZoResourceManager.Instance.GetString("NspWorkflowControl.ChangeTrackingStatus.OnByDefault");
            var offByDefaultString = RentaZoResourceManager.Instance.GetString("NspWorkflowControl.ChangeTrackingStatus.OffByDefault");

            // The order of these four items defines the indexes that setComboboxValue relies on.
            var displayItems = new BindingList<ChangeTrackingStatusItem>();
            displayItems.Add(new ChangeTrackingStatusItem(ChangeTrackingEnabledStates.Off, offByDefaultString));
            displayItems.Add(new ChangeTrackingStatusItem(ChangeTrackingEnabledStates.On_Default, onByDefaultString));
            displayItems.Add(new ChangeTrackingStatusItem(ChangeTrackingEnabledStates.On_ReadOnly, offString));
            displayItems.Add(new ChangeTrackingStatusItem(ChangeTrackingEnabledStates.AlwaysOn, onString));

            cmb.DataSource = displayItems;
            cmb.DisplayMember = "DisplayMember";
            cmb.ValueMember = "Value";
            // The handler is attached after DataSource is set, so binding the list does not call
            // it.
            cmb.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
        }

        public event EventHandler SettingsChanged;

        private void ComboBox_SelectedIndexChanged (object sender, EventArgs e)
        {
            if (initialized && SettingsChanged != null)
                SettingsChanged(this, new EventArgs());
        }

        public ChangeTrackingDocumentSettings Settings
        {
            // Each read builds a new object, so changing the result does not change the control.
            get {  return getDefaultChangeTrackStatus(); }
        }

        private ChangeTrackingDocumentSettings getDefaultChangeTrackStatus()
        {
            var settings = new ChangeTrackingDocumentSettings();
            // This relies on each list having a selected item, which the bound lists normally
            // have.
            settings.EnabledStateForTranslator = (cmbTrackChangesTranslator.SelectedItem as ChangeTrackingStatusItem).Value;
            settings.EnabledStateForReviewer1 = (cmbTrackChangesR1.SelectedItem as ChangeTrackingStatusItem).Value;
            settings.EnabledStateForReviewer2 = (cmbTrackChangesR2.SelectedItem as ChangeTrackingStatusItem).Value;

            return settings;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a three-row, two-column table with labels in column 0 and the lists in column 1,
        /// which has a fixed width of 156 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTrackChangesR2 = new Label();
            this.cmbTrackChangesR2 = new ComboBox();
            this.cmbTrackChangesR1 = new ComboBox();
            this.lblTrackChangesR1 = new Label();
            this.lblTrackChangesTranslator = new Label();
            this.cmbTrackChangesTranslator = new ComboBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTrackChangesR2
            // 
            this.lblTrackChangesR2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblTrackChangesR2.AutoSize = true;
            this.lblTrackChangesR2.Location = new Point(3, 61);
            this.lblTrackChangesR2.Margin = new Padding(3, 0, 10, 0);
            this.lblTrackChangesR2.Name = "lblTrackChangesR2";
            this.lblTrackChangesR2.Size = new Size(146, 13);
            this.lblTrackChangesR2.TabIndex = 11;
            this.lblTrackChangesR2.Text = "Track changes for reviewer &2";
            // 
            // cmbTrackChangesR2
            // 
            this.cmbTrackChangesR2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbTrackChangesR2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTrackChangesR2.FormattingEnabled = true;
            this.cmbTrackChangesR2.Location = new Point(162, 57);
            this.cmbTrackChangesR2.Name = "cmbTrackChangesR2";
            this.cmbTrackChangesR2.Size = new Size(150, 21);
            this.cmbTrackChangesR2.TabIndex = 12;
            // 
            // cmbTrackChangesR1
            // 
            this.cmbTrackChangesR1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbTrackChangesR1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTrackChangesR1.FormattingEnabled = true;
            this.cmbTrackChangesR1.Location = new Point(162, 30);
            this.cmbTrackChangesR1.Name = "cmbTrackChangesR1";
            this.cmbTrackChangesR1.Size = new Size(150, 21);
            this.cmbTrackChangesR1.TabIndex = 10;
            // 
            // lblTrackChangesR1
            // 
            this.lblTrackChangesR1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblTrackChangesR1.AutoSize = true;
            this.lblTrackChangesR1.Location = new Point(3, 34);
            this.lblTrackChangesR1.Margin = new Padding(3, 0, 10, 0);
            this.lblTrackChangesR1.Name = "lblTrackChangesR1";
            this.lblTrackChangesR1.Size = new Size(146, 13);
            this.lblTrackChangesR1.TabIndex = 9;
            this.lblTrackChangesR1.Text = "Track changes for reviewer &1";
            // 
            // lblTrackChangesTranslator
            // 
            this.lblTrackChangesTranslator.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblTrackChangesTranslator.AutoSize = true;
            this.lblTrackChangesTranslator.Location = new Point(3, 7);
            this.lblTrackChangesTranslator.Margin = new Padding(3, 0, 10, 0);
            this.lblTrackChangesTranslator.Name = "lblTrackChangesTranslator";
            this.lblTrackChangesTranslator.Size = new Size(146, 13);
            this.lblTrackChangesTranslator.TabIndex = 7;
            this.lblTrackChangesTranslator.Text = "Track changes for &translator";
            // 
            // cmbTrackChangesTranslator
            // 
            this.cmbTrackChangesTranslator.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbTrackChangesTranslator.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTrackChangesTranslator.FormattingEnabled = true;
            this.cmbTrackChangesTranslator.Location = new Point(162, 3);
            this.cmbTrackChangesTranslator.Name = "cmbTrackChangesTranslator";
            this.cmbTrackChangesTranslator.Size = new Size(150, 21);
            this.cmbTrackChangesTranslator.TabIndex = 8;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 156F));
            this.tableLayoutPanel1.Controls.Add(this.cmbTrackChangesTranslator, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmbTrackChangesR1, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmbTrackChangesR2, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblTrackChangesR2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblTrackChangesTranslator, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblTrackChangesR1, 0, 1);
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(315, 81);
            this.tableLayoutPanel1.TabIndex = 13;
            // 
            // ChangeTrackingSettingsControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ChangeTrackingSettingsControl";
            this.Size = new Size(323, 87);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
