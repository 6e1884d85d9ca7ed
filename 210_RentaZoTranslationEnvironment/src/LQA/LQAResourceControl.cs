/*
 * Shows the project's LQA resources in the shared resource control and adapts that control to LQA
 * models. Editing opens LQASettingsForm on the serialized LQA data, and adding goes through the
 * base's single-selection path. CanChangeSettings decides whether a change may go ahead: it
 * refuses while DisableResourceAssingmentChange is set, and it asks for confirmation before a
 * model is selected in a project that already has documents. The constructor builds the controls,
 * localizes their texts and then applies the requested display mode.
 */
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Framework;
using System.Windows.Forms;

namespace RentaZo.TranslationEnvironment.LQA
{
    
    [Bridarix.Utils.GUI.RentaZoLocalized]
    [System.ComponentModel.DesignerCategory("UserControl")]
    public class LQAResourceControl : BasicResourceControl
    {
        /// <summary>
        /// If true, the Add, Edit and Remove buttons are not working.
        /// </summary>
        public bool DisableResourceAssingmentChange = false;

        private System.ComponentModel.IContainer components;
        private DataGridViewTextBoxColumn ruleTypeDataGridViewTextBoxColumn;

        /// <summary>
        /// normal constructor, for GUI use
        /// </summary>
        public LQAResourceControl() : this(ResourceControlDisplayMode.fullGui) { }

        /// <summary>
        /// Normal constructor that also requests a specific mode for this control. 
        /// </summary>
        public LQAResourceControl(ResourceControlDisplayMode displayMode) : base ("LQA")
        {
            // The controls must exist before the localizer walks them to set their texts and
            // before the display mode is applied.
            this.InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this); // localize all texts
            this.SetDisplayMode(displayMode); // correct display mode
        }

        /// <summary>
        /// Creates the edit form for a resource
        /// </summary>
        protected override IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData, ResourceEditSaveDelegate handleEdit)
        {
            // If resourceData is not an XMLSerializedLQAModel, the as-cast passes null to the
            // form.
            return new LQASettingsForm(info, resourceData as XMLSerializedLQAModel, handleEdit);
        }

        /// <summary>
        /// Handles adding a new resource to the project
        /// </summary>
        protected override void AddResourceToProject(ResourceInfoGui resourceInfoGui)
        {
            this.AddResourceToProjectWhenOnlyOneSelectionIsAllowed(resourceInfoGui);
        }

        /// <summary>
        /// Controls if a resource could be changed.
        /// </summary>
        protected override bool CanChangeSettings(ResourceInfoGui resourceInfoGui, bool isSelected)
        {
            if (DisableResourceAssingmentChange)
            {
                string msg = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.LQAResourceChangeDisabled", null);
                MessageBox.Show(this.ParentForm, msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // A local project answers directly. Without one, the server project management state
            // decides whether any documents exist.
            bool hasDocument = false;
            RentaZo.Common.Interfaces.IProject prj = GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
            if (prj != null)
            {
                hasDocument = prj.HasAnyDocument;
            }
            else
            {
                hasDocument = GlobalServiceManager.Instance.BaseServices.Application.ServerProjectManagementActiveAndContainsAnyDocument;
            }                        
            if (hasDocument) // this is a real project, not a dummy or atmp.
            {
                // Only selecting a model in a project that has documents needs confirmation.
                // Deselecting, or any change in a project with no documents, goes through without
                // a prompt.
                if (isSelected)
                {
                    string caption = RentaZoResourceManager.Instance.GetString("Project.LQAModelChanged.Caption");
                    string msg = RentaZoResourceManager.Instance.GetString("Project.LQAModelChanged.Text");
                    // Cancel vetoes the change, while OK falls through to return true.
                    if (MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(this.ParentForm, msg, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
            }
            return true;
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
            this.ruleTypeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // ruleTypeDataGridViewTextBoxColumn
            // 
            this.ruleTypeDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ruleTypeDataGridViewTextBoxColumn.DataPropertyName = "RuleType";
            this.ruleTypeDataGridViewTextBoxColumn.FillWeight = 25F;
            this.ruleTypeDataGridViewTextBoxColumn.HeaderText = "Rule type";
            this.ruleTypeDataGridViewTextBoxColumn.MinimumWidth = 20;
            this.ruleTypeDataGridViewTextBoxColumn.Name = "ruleTypeDataGridViewTextBoxColumn";
            this.ruleTypeDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // LQAResourceControl
            // 
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "LQAResourceControl";
            ((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
