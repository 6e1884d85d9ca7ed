/*
 * A settings panel that ties one checkbox to the stencil-data import flag of a configuration
 * object. Loading copies the flag into the checkbox and clears the changed state; toggling the
 * checkbox writes the flag back and raises the change notification.
 */
using System;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.MicrosoftVisioCharts;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
namespace RentaZo.DocConverters.MicrosoftVisioCharts.UI
{
  [Control(typeof (MicrosoftVisioChartsConfig))]
  public class MicrosoftVisioChartsConfigControl : ConverterConfiguratorControlBase
  {
    private MicrosoftVisioChartsConfig config;
    private System.ComponentModel.IContainer components;
    private CheckBox importDocumentStencilData;
    private GroupBox gbImportSettings;

    /// <summary>
    /// Leaves the configuration null and skips loading, so the checkbox stays unchecked.
    /// </summary>
    public MicrosoftVisioChartsConfigControl()
      : this((MicrosoftVisioChartsConfig) null)
    {
    }

    public MicrosoftVisioChartsConfigControl(MicrosoftVisioChartsConfig config)
    {
      this.InitializeComponent();
      // Runs after InitializeComponent so that the controls it relabels already exist.
      ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), (Control) this);
      this.config = config;
      if (config == null)
        return;
      this.LoadDataFromConfiguration();
    }

    public override RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase Configuration
    {
      get
      {
        return (RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase) this.config;
      }
      set
      {
        ((RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase) this.config).CopyData((RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase) (MicrosoftVisioChartsConfig) (object) value);
        this.LoadDataFromConfiguration();
        this.ResetChanged();
      }
    }

    public void LoadDataFromConfiguration()
    {
      // If the value differs, this fires the CheckedChanged handler, which raises OnChanged; the
      // ResetChanged call below clears that.
      this.importDocumentStencilData.Checked = this.config.ImportDocumentStencilData;
      this.ResetChanged();
    }

    private void importDocumentStencilData_CheckedChanged(object sender, EventArgs e)
    {
      this.config.ImportDocumentStencilData = this.importDocumentStencilData.Checked;
      this.OnChanged(sender, e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.importDocumentStencilData = new System.Windows.Forms.CheckBox();
      this.gbImportSettings = new System.Windows.Forms.GroupBox();
      this.gbImportSettings.SuspendLayout();
      this.SuspendLayout();
      this.importDocumentStencilData.Location = new System.Drawing.Point(8, 20);
      this.importDocumentStencilData.Name = "importDocumentStencilData";
      this.importDocumentStencilData.Size = new System.Drawing.Size(474, 17);
      this.importDocumentStencilData.TabIndex = 0;
      this.importDocumentStencilData.Text = "Import document &stencil data";
      this.importDocumentStencilData.UseVisualStyleBackColor = true;
      this.importDocumentStencilData.CheckedChanged += new System.EventHandler(this.importDocumentStencilData_CheckedChanged);
      this.gbImportSettings.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      this.gbImportSettings.Controls.Add(this.importDocumentStencilData);
      this.gbImportSettings.Location = new System.Drawing.Point(2, 2);
      this.gbImportSettings.Name = "gbImportSettings";
      this.gbImportSettings.Size = new System.Drawing.Size(500, 50);
      this.gbImportSettings.TabIndex = 0;
      this.gbImportSettings.TabStop = false;
      this.gbImportSettings.Text = "Import settings";
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.gbImportSettings);
      this.Name = "MicrosoftVisioChartsConfigControl";
      this.Size = new System.Drawing.Size(504, 60);
      this.gbImportSettings.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
