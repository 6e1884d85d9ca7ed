/*
 * Edit dialog for a non-translatable list resource. The constructor passes the data object to the
 * list control with its title hidden. The form returns that same object as ResourceData and takes
 * HasChanges from it. The Help button and the F1 key both open the same help page. KeyPreview is
 * enabled, so the form sees F1 even while a child control has focus.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationEnvironment.NonTranslation;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.NonTranslatable;
using HelpHelper = RentaZo.Controls.HelpHelper;

namespace RentaZo.Project
{
    public class NonTranslatableEditForm : ResourceEditFormBase
    {
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button btnHelp;
        private NonTranslatableListControl nonTranslationListControl;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;

        public NonTranslatableEditForm(ResourceInfo info, NonTranslatableData resourceData,
            ResourceEditSaveDelegate handleCommit)
            : base(info, handleCommit)
        {
            InitializeComponent();

            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // This overrides the designer's ShowTitle value of true. It runs after
            // InitializeComponent, which set Data to null.
            this.nonTranslationListControl.ShowTitle = false;
            this.nonTranslationListControl.Data = resourceData;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.nonTranslationListControl = new NonTranslatableListControl();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(137, 356);
            this.btnOK.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(218, 356);
            this.btnCancel.TabIndex = 3;
            // 
            // nonTranslationListControl
            // 
            this.nonTranslationListControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(0, 343);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(388, 5);
            this.horizontalLine1.TabIndex = 1;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(299, 355);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 24);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // NonTranslatableEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(384, 388);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.nonTranslationListControl);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(359, 415);
            this.Name = "NonTranslatableEditForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Edit non-translatable list";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProjectNonTranslationForm_KeyDown);
            this.Controls.SetChildIndex(this.nonTranslationListControl, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.horizontalLine1, 0);
            this.Controls.SetChildIndex(this.btnHelp, 0);
            this.ResumeLayout(false);

        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "editing_non_translatables.html");
        }

        private void ProjectNonTranslationForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes modifier keys, so Shift+F1 or Ctrl+F1 does not match and opens no
            // help.
            if (e.KeyData == Keys.F1)
            {
                // Passing nulls is harmless here, because btnHelp_Click does not read its
                // arguments.
                btnHelp_Click(null, null);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus is set after base.OnShown, once the form is visible, so typing goes straight
            // into the list's text field.
            this.nonTranslationListControl.FocusText();
        }

        public override IDataWithTimestamp ResourceData
        {
            get
            {
                return this.nonTranslationListControl.Data;
            }
        }

        protected override bool HasChanges()
        {
            // The data given to the constructor must not be null, or this dereference throws.
            return this.nonTranslationListControl.Data.HasChanges;
        }
    }
}
