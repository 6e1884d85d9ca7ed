/*
 * Edit dialog for one auto-correct resource. The constructor builds the layout, localizes the
 * texts, then gives the data object to the rule editor control. The form returns that same object
 * as ResourceData and takes HasChanges from its flag, so edits made in the control are what gets
 * committed. When the form is shown, focus goes to the editor's original-text field.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using RentaZo.Controls.ResFx;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.GUI.AutoCorrect
{
	[RentaZoLocalized]
	public class AutoCorrectEditForm 
		: ResourceEditFormBase
	{
		private System.ComponentModel.IContainer components;
        private AutoCorrectRuleEditControl autoCorrectRuleEditControl;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine1;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)				
					components.Dispose();				
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.autoCorrectRuleEditControl = new AutoCorrectRuleEditControl();
            this.horizontalLine1 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(292, 269);
            this.btnOK.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(373, 269);
            this.btnCancel.TabIndex = 3;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // autoCorrectRuleEditControl
            // 
            this.autoCorrectRuleEditControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.autoCorrectRuleEditControl.AutoCorrectData = null;
            this.autoCorrectRuleEditControl.Location = new System.Drawing.Point(4, 12);
            this.autoCorrectRuleEditControl.Name = "autoCorrectRuleEditControl";
            this.autoCorrectRuleEditControl.Size = new System.Drawing.Size(444, 243);
            this.autoCorrectRuleEditControl.TabIndex = 0;
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(0, 258);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(453, 5);
            this.horizontalLine1.TabIndex = 1;
            // 
            // AutoCorrectEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(453, 297);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.autoCorrectRuleEditControl);
            this.Name = "AutoCorrectEditForm";
            this.Text = "Edit AutoCorrect list";
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.autoCorrectRuleEditControl, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.horizontalLine1, 0);
            this.ResumeLayout(false);

		}
		#endregion

		public AutoCorrectEditForm(ResourceInfo info, AutoCorrectData resourceData, 
            ResourceEditSaveDelegate handleCommit) : base(info, handleCommit)
		{
			InitializeComponent();
			
			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // The data is assigned only after InitializeComponent, because the designer code sets
            // AutoCorrectData to null on the freshly created control.
            autoCorrectRuleEditControl.AutoCorrectData = resourceData;
		}

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // This runs after base.OnShown, so focus is set once the form is on screen.
            autoCorrectRuleEditControl.FocusOriginal();
        }

        public override IDataWithTimestamp ResourceData
        {
            get { return autoCorrectRuleEditControl.AutoCorrectData; }
        }

        protected override bool HasChanges()
        {
            // The data passed to the constructor must not be null, or this dereference throws.
            return autoCorrectRuleEditControl.AutoCorrectData.HasChanges;
        }
	}
}
