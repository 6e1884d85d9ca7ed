/*
 * Hosts a WPF finances view inside a WinForms control through an ElementHost. The view model and
 * view are built once, when the document is first assigned. Before that, every refresh or update
 * call does nothing because it goes through a null-conditional call. Finance refresh events
 * refresh the view model, and Dispose runs UnInit, which cleans up the view and disposes the host.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using RentaZo.CommonControls;
using Bridarix.Utils;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using RentaZo.Project.ServerProject.Finances;
using RentaZo.Project.LogicAndData.LanguageTerminal.DataConversion;

namespace RentaZo.Project
{
    [NonLocalized]
    public class ServerProjectFinancesControl : UpdatableOnEvent
    {
        private ServerProjectDocument document;
        internal FinancesView View;
        internal FinancesViewModel ViewModel;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost1;

        public ServerProjectFinancesControl()
        {
            InitializeComponent();
        }

        public ServerProjectDocument ServerProjectDocument
        {
            get
            {
                return document;
            }
            set
            {
                // After the first assignment, any later value, including null, is ignored, so the
                // view model and view are built only once per control.
                if (document != null)
                    return;
                document = value;

                ViewModel = new FinancesViewModel(document);
                // The view model is refreshed before the view is constructed, so the view receives
                // a view model that already holds data.
                ViewModel.Refresh();
                elementHost1.Child = View = new FinancesView(ViewModel, document, elementHost1);
            }
        }

        /// <summary>
        /// Before the document is set, ViewModel is null, so a sales data event at that point
        /// refreshes nothing.
        /// </summary>
        public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
        {
            // Events of any other category are ignored.
            if (cat == GUIRefreshCategories.ProjectDocument_Finances)
            {
                ViewModel?.Refresh();
            }
        }

        /// <summary>
        /// This refreshes the view, whereas the finance event refreshes the view model.
        /// </summary>
        public void RefreshData()
        {
            View?.Refresh();
        }

        public void InvalidatePeopleAndPricesData()
        {
            ViewModel?.InvalidatePeopleAndPrices();
        }

        public void UpdateProjectStatus(LTProjectStatuses status)
        {
            // The status is converted with ToDao first; nothing happens if either the view model
            // or its settings view model is null.
            ViewModel?.SettingsViewModel?.UpdateProjectStatus(status.ToDao());
        }

        public void UnInit()
        {
            if (View != null)
            {
                View.Cleanup();
            }
            ElementHostHelper.DisposeElementHost(elementHost1);
            elementHost1 = null;
        }

        protected override void Dispose(bool disposing)
        {
            // UnInit runs whether disposing is true or false, while components are disposed only
            // when disposing is true.
            this.UnInit();
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(735, 476);
            this.elementHost1.TabIndex = 1;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // ServerProjectFinancesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Name = "ServerProjectFinancesControl";
            this.Size = new System.Drawing.Size(735, 476);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
