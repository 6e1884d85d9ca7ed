/*
 * A WinForms control for listing and handling project template resources, built on
 * BasicResourceControl with the resource kind "ProjectTemplate". The static constructor registers
 * a GUI factory for ProjectTemplateResourceInfo, and each instance lays out the inherited filter
 * and command controls, then localizes its texts and starts in viewing mode. Editing opens a
 * ProjectTemplateEditForm. Sharing to or importing from a remote server below a minimum version
 * first asks the user to confirm with a Yes/No warning, while URLs for the local computer skip
 * that check.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;
using System.Reflection;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common.Framework;
using RentaZo.TranslationEnvironment;
using RentaZo.Security;

namespace RentaZo.Project {
  [DesignerCategory("UserControl")]
  public class ProjectTemplateResourceControl : BasicResourceControl {
    public static void Nothing() { }
    protected static Guid globalPreferredGuid = Guid.NewGuid();

    private System.ComponentModel.IContainer components = null;

    public ProjectTemplateResourceControl() : base("ProjectTemplate") {
      InitializeComponent();

      // In the designer the control stops here, so localization, display mode and the preferred
      // Guid are set only at run time.
      if (DesignHelper.IsDesigning())
        return;

      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
      SetDisplayMode(ResourceControlDisplayMode.Viewing);

      // Type.GUID is fixed for the type, so the preferred Guid is the same on every run.
      this.myPreferredGuid = typeof(ProjectTemplateResourceControl).GUID;
    }

    static ProjectTemplateResourceControl() {
      // A static constructor runs once per type, so the factory is registered only once; in the
      // designer it is skipped.
      if (DesignHelper.IsDesigning())
        return;

      GuiFactory.RegisterGuiFactory(typeof(ProjectTemplateResourceInfo), new ProjectTemplateResourceInfoGuiFactory());
    }
    
    #region IResourceControl Members
    
    protected override IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData, ResourceEditSaveDelegate handleEdit) {
      // Throws InvalidCastException if resourceData is not a ProjectTemplateData.
      return new ProjectTemplateEditForm(info, (ProjectTemplateData)resourceData, handleEdit);
    }

    public void handleNewFromExistingProject() {
    // The using block disposes the form once the modal dialog closes; the dialog result is not
    // read.
    using (ProjectTemplateResourcePropertyForm projTemplatePropForm = new ProjectTemplateResourcePropertyForm())
    {
      projTemplatePropForm.ShowDialog();
    }
  }
    #endregion

    protected override void handleShareOnServer() {
      // Prompts only when the server is remote and below the version; No cancels the share, while
      // Yes or no prompt falls through to the base share.
      if (!Defines.IsMyComputerUrl(this.ServerURL) && !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.MissingTBLangsInTemplates, this.ServerURL)) {
        string caption = RentaZoResourceManager.Instance.GetString("ShareProjectTemplateOnServer.LegacyServer.Caption");
        string message = RentaZoResourceManager.Instance.GetString("ShareProjectTemplateOnServer.LegacyServer.Text");
        if (MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) {
          return;
        }
      }
      base.handleShareOnServer();
    }

    protected override bool CheckServerVersionBeforeImport(string serverUrl) {
      if (!Defines.IsMyComputerUrl(serverUrl) && !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.MissingTBLangsInTemplates, serverUrl)) {
        string caption = RentaZoResourceManager.Instance.GetString("ImportProjectTemplateOnServer.LegacyServer.Caption");
        string message = RentaZoResourceManager.Instance.GetString("ImportProjectTemplateOnServer.LegacyServer.Text");
        // Returns false if the user answers No, and true only for Yes.
        return MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
      }
      return true;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      // components is null unless designer components were added, and it is disposed only on the
      // managed (disposing) path.
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      ((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // nameLangFilterControl
      // 
      this.nameLangFilterControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.nameLangFilterControl.Location = new System.Drawing.Point(3, 0);
      this.nameLangFilterControl.Size = new System.Drawing.Size(719, 68);
      // 
      // commandControl
      // 
      this.commandControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.commandControl.Location = new System.Drawing.Point(3, 400);
      this.commandControl.Size = new System.Drawing.Size(719, 0);
      // 
      // ProjectTemplateResourceControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "ProjectTemplateResourceControl";
      this.Controls.SetChildIndex(this.nameLangFilterControl, 0);
      this.Controls.SetChildIndex(this.commandControl, 0);
      ((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

  }
}
