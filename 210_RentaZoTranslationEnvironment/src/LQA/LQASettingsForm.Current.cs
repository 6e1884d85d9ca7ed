using System;
using System.Windows.Forms;
using System.ComponentModel;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using System.Reflection;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.LQA
{
    /// <summary>
    /// Resource editor form for editing LQA models.
    /// </summary>
    /// <remarks>
    /// Usually you don't have to instanciale this class in your own code. 
    /// Let rentaZo handle the creation, e.g. through addin manager, in case
    /// this editor opens an instance of itself.
    /// </remarks>
    [DesignerCategory("Form")]
    public partial class LQASettingsForm : ResourceEditFormBase
    {
        LQAModel initLQAModel;            // used for checking change of content
        DateTime timeStampFormResource;   // ensure we do not loose it on save


        /// <summary>
        /// Create a LQASettingsForm for editing a perticular resource.
        /// </summary>
        /// <param name="resourceInfo">The resource being edited.</param>
        /// <param name="resource">The current content of this resource.</param>
        /// <param name="handleCommit">The method to call when and if the user saves the result.</param>
        public LQASettingsForm(ResourceInfo resourceInfo, XMLSerializedLQAModel resource, ResourceEditSaveDelegate handleCommit)
            : base(resourceInfo, handleCommit, "edit_lqa_models.html")
        {
            this.initLQAModel = resource.GetLQAModel();
            this.timeStampFormResource = resource.Timestamp;

            InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.Text = string.Format(RentaZoResourceManager.Instance.GetString("LQASettingsForm.Caption"), initLQAModel.Name);

            // The editor gets a clone so edits never touch initLQAModel, which HasChanges compares
            // against.
            lqaResourceEditorControl.SetLQAModel(initLQAModel.Clone());
            lqaResourceEditorControl.ConsistencyProblem += lqaResourceEditorControl_ConsistencyProblem;
        }

        void lqaResourceEditorControl_ConsistencyProblem(bool consistent)
        {
            // While the editor reports an inconsistent model, OK stays disabled so that model
            // cannot be committed.
            this.btnOK.Enabled = consistent;
        }

        /// <summary>
        /// Get the resource edited on this form.
        /// </summary>
        /// <remarks>You can call this any time.</remarks>
        public override RentaZo.Common.IDataWithTimestamp ResourceData
        {
            get
            {
                XMLSerializedLQAModel res = new XMLSerializedLQAModel(lqaResourceEditorControl.FinalLqaModel, resourceInfo.Name);
                // Carries over the timestamp read when the form opened, so the saved resource
                // keeps it.
                res.Timestamp = timeStampFormResource;
                return res;
            }
        }

        protected override bool HasChanges()
        {
            // The GUID is left out of the comparison, so a model that differs only in its GUID
            // counts as unchanged.
            if (!lqaResourceEditorControl.FinalLqaModel.HasSameContentWithoutGUID(initLQAModel))
                return true;

            return false;
        }

        private void LQASettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close with a Cancel result and real edits asks for confirmation; closing with
            // OK goes through directly.
            if (DialogResult != DialogResult.Cancel || !HasChanges())
                return;

            // Answering Cancel in the message box keeps the form open with its edits.
            if (MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("LQA.ResourceEditor.DiscardChanges.Text"),
                                RentaZoResourceManager.Instance.GetString("LQA.ResourceEditor.DiscardChanges.Caption"),
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                e.Cancel = true;
        }

        protected override bool customValidationOK()
        {
            // Shown on every validation; the method always returns true, so this notice never
            // blocks saving.
            System.Windows.Forms.MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("LQA.ResourceEditor.AppliesToNewDocsOnly.Text"),
                              RentaZoResourceManager.Instance.GetString("LQA.ResourceEditor.AppliesToNewDocsOnly.Caption"),
                              MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return true;
        }

        protected override void ShowHelp()
        {
            HelpHelper.ShowHelp("Edit-LQA-models.html");
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The designer sets KeyPreview, so F1 reaches the form even when a child control has
            // focus.
            if (e.KeyData == Keys.F1)
                ShowHelp();
        }
    }
}
