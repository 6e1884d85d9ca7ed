using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using RentaZo.Controls;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
    partial class LocalProjectDeletedSourceFilesControl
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
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new RentaZo.Controls.ContextMenuStripEx(this.components);
            this.tsmiReports = new System.Windows.Forms.ToolStripMenuItem();
            this.tss1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiExpandCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ehDocumentGrid
            // 
            this.ehDocumentGrid.Child = null;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiExpandCollapse,
            this.tsmiExpandAll,
            this.tsmiCollapseAll,
            this.tss1,
            this.tsmiReports});
            this.contextMenuStrip.Name = "contextMenuStripSelectionAvailable";
            this.contextMenuStrip.Size = new System.Drawing.Size(153, 120);
            // 
            // tsmiReports
            // 
            this.tsmiReports.Name = "tsmiReports";
            this.tsmiReports.Size = new System.Drawing.Size(152, 22);
            this.tsmiReports.Text = "Reports...";
            this.tsmiReports.Click += new System.EventHandler(this.tsmiReports_Click);
            // 
            // tss1
            // 
            this.tss1.Name = "tss1";
            this.tss1.Size = new System.Drawing.Size(149, 6);
            // 
            // tsmiExpandCollapse
            // 
            this.tsmiExpandCollapse.Name = "tsmiExpandCollapse";
            this.tsmiExpandCollapse.Size = new System.Drawing.Size(152, 22);
            this.tsmiExpandCollapse.Text = "Expand";
            this.tsmiExpandCollapse.Click += new System.EventHandler(this.tsmiExpandCollapse_Click);
            // 
            // tsmiExpandAll
            // 
            this.tsmiExpandAll.Name = "tsmiExpandAll";
            this.tsmiExpandAll.Size = new System.Drawing.Size(152, 22);
            this.tsmiExpandAll.Text = "Expand All";
            this.tsmiExpandAll.Click += new System.EventHandler(this.tsmiExpandAll_Click);
            // 
            // tsmiCollapseAll
            // 
            this.tsmiCollapseAll.Name = "tsmiCollapseAll";
            this.tsmiCollapseAll.Size = new System.Drawing.Size(152, 22);
            this.tsmiCollapseAll.Text = "Collapse All";
            this.tsmiCollapseAll.Click += new System.EventHandler(this.tsmiCollapseAll_Click);
            // 
            // LocalProjectDeletedSourceFilesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LocalProjectDeletedSourceFilesControl";
            this.Controls.SetChildIndex(this.ehDocumentGrid, 0);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private RentaZo.Controls.ContextMenuStripEx contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem tsmiReports;
        private System.Windows.Forms.ToolStripSeparator tss1;
        private System.Windows.Forms.ToolStripMenuItem tsmiExpandCollapse;
        private System.Windows.Forms.ToolStripMenuItem tsmiExpandAll;
        private System.Windows.Forms.ToolStripMenuItem tsmiCollapseAll;
    }
}
