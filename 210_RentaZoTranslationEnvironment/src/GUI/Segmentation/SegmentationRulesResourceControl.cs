/*
 * Resource list control for segmentation rules, registered with the base under the type name
 * "SegRules". The base control calls these overrides. CreateEditForm opens a
 * SegmentationRulesEditForm on the data. GetProjectAssignmentObjectId picks the assignment key
 * from the display mode. Adding to a project goes through the single-selection helper, and removal
 * is always refused. CreatePropertyForm builds a basic property form and passes it a one-language
 * list only in the tab display modes. The display mode is applied in the constructor after
 * localization, and every later choice reads it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using RentaZo.Common;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.SegmentationRules;
using System.Drawing;
using RentaZo.Framework;

namespace RentaZo.TranslationEnvironment.GUI.Segmentation
{
    [RentaZoLocalized]
	[DesignerCategory("UserControl")]
	public class SegmentationRulesResourceControl 
		: BasicResourceControl
    {
        private System.ComponentModel.IContainer components;

        public SegmentationRulesResourceControl(ResourceControlDisplayMode displayMode) : base("SegRules")
        {
            InitializeComponent();
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            SetDisplayMode(displayMode);
        }

        protected override IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData,
            ResourceEditSaveDelegate handleEdit)
        {
            // The cast throws InvalidCastException if the base hands over data of another type.
            return new SegmentationRulesEditForm(info, (SegmentationRulesData)resourceData, handleEdit);
        }

        protected override string GetProjectAssignmentObjectId()
        {
            // In plugin-option mode the key is the current target language, for example "de". A
            // null target language maps to "AllLang", so a null key is never returned from this
            // branch.
            if (this.DisplayMode == ResourceControlDisplayMode.PluginOption)
            {
                return (this.CurrentTargetLanguageCode == null) ? "AllLang" : this.CurrentTargetLanguageCode;
            }
            else
            {
                // In every other mode the key is the code of the language picked in the control.
                return this.SelectedLanguage.LangCode;
            }
        }

        protected override void AddResourceToProject(ResourceInfoGui resourceInfoGui)
        {
            // The single-selection helper means a project holds at most one segmentation rules
            // resource per assignment key.
            AddResourceToProjectWhenOnlyOneSelectionIsAllowed(resourceInfoGui);
        }

        protected override bool RemoveResourceFromProject(ResourceInfoGui resourceInfoGui)
        {
            // Returning false reports the resource as not removed, for every input.
            return false;
        }

        protected override ILightResourcePropertyForm CreatePropertyForm(ResourceInfo info,
            CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string urlOfServer,
            RentaZo.Controls.ShareRemoveModes shareRemoveMode)
        {
            // The list stays null in PluginOption mode, so the property form gets no language list
            // there.
            List<RentaZo.Languages.Language> languages = null;
            if (this.DisplayMode == ResourceControlDisplayMode.LanguageTabs ||
                this.DisplayMode == ResourceControlDisplayMode.NoLanguageTabs)
            {
                languages = new List<RentaZo.Languages.Language>();
                languages.Add(this.nameLangFilterControl.Language);
            }

            // The final argument is true only in NoLanguageTabs mode. The share/remove mode is set
            // on the form after it is built.
            BasicResourcePropertyForm bResForm = new BasicResourcePropertyForm(ResourceTypeName, info,
                handleCommit, showMode, urlOfServer, languages, this.DisplayMode == ResourceControlDisplayMode.NoLanguageTabs);
            bResForm.ShareRemoveMode = shareRemoveMode;
            return bResForm;
        }

        #region Component Designer generated code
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // SegmentationRulesResourceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "SegmentationRulesResourceControl";
            ((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
