using System;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Project.ServerProject.SDLPackage;
using RentaZo.DocConverterFramework;
using RentaZo.Common.Framework;
using RentaZo.TranslationMemory.GUI;
using RentaZo.DocConverterConfiguration;

namespace RentaZo.Project.ServerProject.SDLPackage
{
    public partial class SDLPackageImportControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.llConverterConfig = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.cbImportTM = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblImportTB = new System.Windows.Forms.Label();
            this.cbImportTB = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // llConverterConfig
            // 
            this.llConverterConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.llConverterConfig.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.llConverterConfig.Location = new System.Drawing.Point(8, 12);
            this.llConverterConfig.Name = "llConverterConfig";
            this.llConverterConfig.Size = new System.Drawing.Size(554, 20);
            this.llConverterConfig.TabIndex = 1;
            this.llConverterConfig.TabStop = true;
            this.llConverterConfig.Text = "Configure the SDLXIFF filter";
            this.llConverterConfig.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llConverterConfig_LinkClicked);
            // 
            // cbImportTM
            // 
            this.cbImportTM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportTM.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbImportTM.Location = new System.Drawing.Point(8, 76);
            this.cbImportTM.Name = "cbImportTM";
            this.cbImportTM.Size = new System.Drawing.Size(512, 20);
            this.cbImportTM.TabIndex = 0;
            this.cbImportTM.Text = "Import translation memories";
            this.cbImportTM.UseVisualStyleBackColor = true;
            this.cbImportTM.CheckedChanged += new System.EventHandler(this.cbImportTM_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(512, 32);
            this.label2.TabIndex = 3;
            this.label2.Text = "Click this link to configure how the SDLXLIFF filter should import the documents " +
                "in the package. Normally, the default settings are fine.";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(28, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(492, 32);
            this.label1.TabIndex = 2;
            this.label1.Text = "If this option is checked, rentaZo will import the translation memories included in" +
                " the package.";
            // 
            // lblImportTB
            // 
            this.lblImportTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblImportTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblImportTB.Location = new System.Drawing.Point(28, 144);
            this.lblImportTB.Name = "lblImportTB";
            this.lblImportTB.Size = new System.Drawing.Size(492, 32);
            this.lblImportTB.TabIndex = 7;
            this.lblImportTB.Text = "If this option is checked, rentaZo will import the term bases included in the packa" +
                "ge.";
            // 
            // cbImportTB
            // 
            this.cbImportTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportTB.Checked = true;
            this.cbImportTB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbImportTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbImportTB.Location = new System.Drawing.Point(8, 124);
            this.cbImportTB.Name = "cbImportTB";
            this.cbImportTB.Size = new System.Drawing.Size(512, 20);
            this.cbImportTB.TabIndex = 6;
            this.cbImportTB.Text = "Import term bases";
            this.cbImportTB.UseVisualStyleBackColor = true;
            this.cbImportTB.CheckedChanged += new System.EventHandler(this.cbImportTB_CheckedChanged);
            // 
            // SDLPackageImportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblImportTB);
            this.Controls.Add(this.cbImportTB);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbImportTM);
            this.Controls.Add(this.llConverterConfig);
            this.Name = "SDLPackageImportControl";
            this.Size = new System.Drawing.Size(542, 267);
            this.ResumeLayout(false);

        }

        #endregion

        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llConverterConfig;
        private ServerSDLPackageImportController ctrlr;
        private RentaZo.DocConverterFramework.Sdk.IDocumentConverter sdlxliffDocConverter;
        private System.Windows.Forms.CheckBox cbImportTM;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblImportTB;
        private System.Windows.Forms.CheckBox cbImportTB;
    }
}
