/*
 * A Windows Forms settings panel edits the ImportUnsegmentedContent flag of a TTXConverterConfig
 * through one checkbox inside a group box. Assigning ViewState copies the given config into a
 * private instance, shows its flag in the checkbox and resets the changed state. Reading ViewState
 * returns a fresh copy with the current checkbox value applied. Toggling the checkbox reports a
 * change through the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverters.TTX.UI
{
    [Control(typeof(TTXConverterConfig))]
    public class TTXConfigControl : ParagraphBasedConfigControlBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gbImportableContent;
        private System.Windows.Forms.CheckBox cbImportUnsegmentedContent;
        /// <summary>
        /// Initialised here so that reading ViewState before it is ever assigned still has data to
        /// copy.
        /// </summary>
        private TTXConverterConfig config = new TTXConverterConfig();

        public TTXConfigControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent because the child controls must exist before their
            // texts can be set.
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts( Assembly.GetExecutingAssembly(), this );

            ResetChanged();
        }

        public override ParagraphBasedConverterConfigBase ViewState
        {
            get
            {
                // Each read builds a new configuration from the stored config with the checkbox
                // applied, so the result reflects the view without sharing the stored object.
                TTXConverterConfig state = new TTXConverterConfig();
                state.CopyData( config );
                state.ImportUnsegmentedContent = cbImportUnsegmentedContent.Checked;
                return state;
            }
            set
            {
                config = new TTXConverterConfig();
                config.CopyData( value as TTXConverterConfig );
                updateView();
                // Setting Checked in updateView can raise CheckedChanged and so OnChanged, so
                // ResetChanged has to come after it for a freshly loaded state to count as
                // unchanged.
                ResetChanged();
            }
        }

        private void updateView()
        {
            cbImportUnsegmentedContent.Checked = config.ImportUnsegmentedContent;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer container is disposed only on an explicit Dispose call, not during
            // finalization.
            if ( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbImportableContent = new System.Windows.Forms.GroupBox();
            this.cbImportUnsegmentedContent = new System.Windows.Forms.CheckBox();
            this.gbImportableContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbImportableContent
            // 
            this.gbImportableContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbImportableContent.Controls.Add(this.cbImportUnsegmentedContent);
            this.gbImportableContent.Location = new System.Drawing.Point(0, 0);
            this.gbImportableContent.Name = "gbImportableContent";
            this.gbImportableContent.Size = new System.Drawing.Size(504, 48);
            this.gbImportableContent.TabIndex = 0;
            this.gbImportableContent.TabStop = false;
            this.gbImportableContent.Text = "Content to import";
            // 
            // cbImportUnsegmentedContent
            // 
            this.cbImportUnsegmentedContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportUnsegmentedContent.Location = new System.Drawing.Point(8, 19);
            this.cbImportUnsegmentedContent.Name = "cbImportUnsegmentedContent";
            this.cbImportUnsegmentedContent.Size = new System.Drawing.Size(490, 20);
            this.cbImportUnsegmentedContent.TabIndex = 0;
            this.cbImportUnsegmentedContent.Text = "Import &unsegmented content";
            this.cbImportUnsegmentedContent.UseVisualStyleBackColor = true;
            this.cbImportUnsegmentedContent.CheckedChanged += new System.EventHandler(this.cbImportUnsegmentedContent_CheckedChanged);
            // 
            // TTXConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbImportableContent);
            this.MinimumSize = new System.Drawing.Size(504, 512);
            this.Name = "TTXConfigControl";
            this.Size = new System.Drawing.Size(504, 512);
            this.gbImportableContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void cbImportUnsegmentedContent_CheckedChanged( object sender, EventArgs e )
        {
            // Forwards the checkbox event to the base class change notification.
            OnChanged( sender, e );
        }
    }
}
