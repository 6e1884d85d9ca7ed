/*
 * Settings page that hosts a single DefaultResourcesControl filling the whole page and forwards
 * the page lifecycle to it. onInit calls the child's OnInit, OnClose closes the base page first
 * and then the child, and SelectResourceCategory passes a category id through. onApply reports
 * success without writing anything itself.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Project.GlobalSettings
{
    public class DefaultClientResourcesControl : RentaZo.Controls.ConfigPageBase2
    {
        private System.ComponentModel.Container components = null;
        private RentaZo.Project.GlobalSettings.DefaultResourcesControl defaultResourcesControl;

        public DefaultClientResourcesControl()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        #region ConfigPageBase2 overrides
        protected override bool onInit()
        {
            defaultResourcesControl.OnInit();
            return true;
        }

        /// <summary>
        /// Forwards the id only when the child exists; with a null child the call does nothing.
        /// </summary>
        internal void SelectResourceCategory(string categoryId) 
        {
            if (defaultResourcesControl != null)
            {
                defaultResourcesControl.SelectCategory(categoryId);
            }
        }

        protected override bool onApply()
        {
            // The page itself writes no settings on apply and always reports success.
            return true;
        }

        public override void OnClose()
        {
            // The base page is closed before the hosted control is told to close.
            base.OnClose();
            this.defaultResourcesControl.OnClose();
        }

        #endregion


        #region Dispose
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
        #endregion

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.defaultResourcesControl = new RentaZo.Project.GlobalSettings.DefaultResourcesControl();
            this.SuspendLayout();
            // 
            // defaultResourcesControl
            // 
            this.defaultResourcesControl.AutoSize = true;
            this.defaultResourcesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.defaultResourcesControl.Location = new System.Drawing.Point(0, 0);
            this.defaultResourcesControl.Name = "defaultResourcesControl";
            this.defaultResourcesControl.Size = new System.Drawing.Size(463, 403);
            this.defaultResourcesControl.TabIndex = 1;
            // 
            // DefaultClientResourcesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.defaultResourcesControl);
            this.Name = "DefaultClientResourcesControl";
            this.Size = new System.Drawing.Size(463, 403);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
