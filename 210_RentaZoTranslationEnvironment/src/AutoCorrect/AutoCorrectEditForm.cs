/*
 * Hosts an AutoCorrect rule editor inside a resource edit dialog. The constructor hands the rule
 * data to the embedded editor control. OnLoad then stretches that control to fill the space above
 * the separator line, and OnShown puts the keyboard focus in it. The base class reads the edited
 * data back through ResourceData and asks HasChanges, and both of these read the editor's
 * AutoCorrectData.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.GUI;
using Bridarix.Utils.GUI.CommonControls;
using DesignHelper = RentaZo.Common.DesignHelper;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationEnvironment.AutoCorrect;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{    
    public class AutoCorrectEditForm : ResourceEditFormBase
    {
        private IContainer components;
        private AutoCorrectRuleEditControl autoCorrectRuleEditControl;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private HorizontalLine horizontalLine1;

        public AutoCorrectEditForm(ResourceInfo info, AutoCorrectData resourceData, ResourceEditSaveDelegate handleCommit)
            : base(info, handleCommit, "Edit-AutoCorrect-list.html")
        {
            InitializeComponent();

            // In the designer the form stops after building its controls, so localization and data
            // binding are skipped.
            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            autoCorrectRuleEditControl.AutoCorrectData = resourceData;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The location is set before the size because the height formula below reads the
            // editor's new Top.
            autoCorrectRuleEditControl.Location = new Point(4, 4);
            // The width leaves 4 pixels on each side, so 454 - 8 = 446, and the height stops 3
            // pixels above the separator, so a line at 258 gives 258 - 4 - 3 = 251.
            autoCorrectRuleEditControl.Size = new Size(this.ClientSize.Width - 8, horizontalLine1.Top - autoCorrectRuleEditControl.Top - 3);
            autoCorrectRuleEditControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;

            this.MinimumSize = new Size(470, 335);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            autoCorrectRuleEditControl.FocusOriginal();
        }

        public override IDataWithTimestamp ResourceData
        {
            get { return autoCorrectRuleEditControl.AutoCorrectData; }
        }

        protected override bool HasChanges()
        {
            return autoCorrectRuleEditControl.AutoCorrectData.HasChanges;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.autoCorrectRuleEditControl = new AutoCorrectRuleEditControl();
            this.horizontalLine1 = new HorizontalLine();
            this.SuspendLayout();
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // autoCorrectRuleEditControl
            // 
            this.autoCorrectRuleEditControl.AutoCorrectData = null;
            this.autoCorrectRuleEditControl.Location = new Point(4, 12);
            this.autoCorrectRuleEditControl.Name = "autoCorrectRuleEditControl";
            this.autoCorrectRuleEditControl.Size = new Size(445, 243);
            this.autoCorrectRuleEditControl.TabIndex = 0;
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.horizontalLine1.Location = new Point(0, 258);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new Size(454, 5);
            this.horizontalLine1.TabIndex = 1;
            // 
            // AutoCorrectEditForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(454, 297);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.autoCorrectRuleEditControl);
            this.Name = "AutoCorrectEditForm";
            this.Text = "Edit AutoCorrect list";
            this.Controls.SetChildIndex(this.autoCorrectRuleEditControl, 0);
            this.Controls.SetChildIndex(this.horizontalLine1, 0);
            this.ResumeLayout(false);
        }
    }
}
