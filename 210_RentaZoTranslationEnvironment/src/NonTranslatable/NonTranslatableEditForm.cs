/*
 * Hosts the non-translatable list editor inside the shared resource edit form. The constructor
 * passes the incoming data to an embedded list control with its title hidden. The base form then
 * reads that same object back through ResourceData and checks it through HasChanges.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Bridarix.Utils.GUI.CommonControls;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationEnvironment.NonTranslatable;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.NonTranslation;

namespace RentaZo.TranslationEnvironment.NonTranslatable
{
	public class NonTranslatableEditForm : RentaZo.Controls.ResFx.ResourceEditFormBase
	{        
		private System.ComponentModel.Container components = null;        
		private NonTranslatableListControl nonTranslationListControl;
        private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine1;

        public NonTranslatableEditForm(
            ResourceInfo info, 
            NonTranslatableData resourceData,
            ResourceEditSaveDelegate handleCommit
            ) : base(info, handleCommit, "Edit-non-translatable-list.html")
		{	
			InitializeComponent();            
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
                        
            // Hiding the title makes the list control grow its list box into the space the label
            // used.
            nonTranslationListControl.ShowTitle = false;
            // The list control ignores a null value here and keeps the null Data set by
            // InitializeComponent.
            nonTranslationListControl.Data = resourceData;                       
            
            SetRightMostContolForReference(this.nonTranslationListControl.listNonTranslatables);            
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.nonTranslationListControl = new NonTranslatableListControl();
            this.horizontalLine1 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.SuspendLayout();
            //
            // nonTranslationListControl
            //
            this.nonTranslationListControl.Anchor =
                ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.nonTranslationListControl.AutoScroll = true;
            this.nonTranslationListControl.Data = null;
            this.nonTranslationListControl.Location = new System.Drawing.Point(0, 0);
            this.nonTranslationListControl.Name = "nonTranslationListControl";
            this.nonTranslationListControl.ShowTitle = true;
            this.nonTranslationListControl.Size = new System.Drawing.Size(384, 337);
            this.nonTranslationListControl.TabIndex = 0;
            //
            // horizontalLine1
            //
            this.horizontalLine1.Anchor =
                ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.horizontalLine1.Location = new System.Drawing.Point(0, 343);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(388, 5);
            this.horizontalLine1.TabIndex = 1;
            //
            // NonTranslatableEditForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(384, 388);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.nonTranslationListControl);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(359, 415);
            this.Name = "NonTranslatableEditForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Edit non-translatable list";
            this.Controls.SetChildIndex(this.nonTranslationListControl, 0);
            this.Controls.SetChildIndex(this.horizontalLine1, 0);
            this.ResumeLayout(false);            
        }
		#endregion

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Focus goes to the entry box only once the form is visible, so the user can start
            // typing a new item straight away.
            this.nonTranslationListControl.FocusText();
        }

        public override IDataWithTimestamp ResourceData
        {
            get { return nonTranslationListControl.Data; }
        }

        protected override bool HasChanges()
        {
            return nonTranslationListControl.Data.HasChanges;
        }        
    }
}
