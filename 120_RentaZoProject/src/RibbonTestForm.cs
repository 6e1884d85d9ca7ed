/*
 * A bare ribbon form that hosts one OnlinePMRibbonControl, whose only item is the expand/collapse
 * button, above an empty client area.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using RentaZo.Controls;
using RentaZo.Project.RibbonLayout;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    [NonLocalized]
    public class RibbonTestForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private IContainer components;

        private OnlinePMRibbonControl ribbonControl1;

        public RibbonTestForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the designer container is disposed here. The base form handles its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit/EndInit and Suspend/ResumeLayout bracket the settings so the ribbon applies
        /// them in one pass.
        /// </summary>
        private void InitializeComponent()
        {
            ribbonControl1 = new OnlinePMRibbonControl();
            ((System.ComponentModel.ISupportInitialize)(ribbonControl1)).BeginInit();
            SuspendLayout();

            // 
            // ribbonControl1 
            // 
            ribbonControl1.AutoHideEmptyItems = true;
            ribbonControl1.ExpandCollapseItem.AllowDrawArrow = true;
            ribbonControl1.ExpandCollapseItem.Id = 0;
            ribbonControl1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                ribbonControl1.ExpandCollapseItem
            });
            ribbonControl1.Location = new System.Drawing.Point(0, 0);
            ribbonControl1.MaxItemId = 2;
            ribbonControl1.Name = "ribbonControl1";
            ribbonControl1.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            ribbonControl1.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.True;
            ribbonControl1.Size = new System.Drawing.Size(1027, 147);
            ribbonControl1.Toolbar.ShowCustomizeItem = false;

            // 
            // RibbonTestForm 
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1027, 487);
            Controls.Add(ribbonControl1);
            Name = "RibbonTestForm";
            Ribbon = ribbonControl1;
            RibbonAlwaysAtBack = false;
            RibbonVisibility = DevExpress.XtraBars.Ribbon.RibbonVisibility.Visible;
            Text = "RibbonTestForm";

            ((System.ComponentModel.ISupportInitialize)(ribbonControl1)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
