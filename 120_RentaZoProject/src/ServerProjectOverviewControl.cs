/*
 * Hosts the WPF overview view inside a Windows Forms control and forwards refresh requests to its
 * view model. The document setter creates the model and view once, and later refresh calls go to
 * that model. Data is reloaded lazily: InvalidateData only sets a flag, and RefreshData reloads
 * when the flag is set, then clears it.
 */
using System.Windows.Forms;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.Controls.WPF;

namespace RentaZo.Project
{
    [NonLocalized]
    public partial class ServerProjectOverviewControl : UserControl
    {
        private ServerProjectDocument document;
        private SPOverviewViewModel model;
        
        /// <summary>
        /// Starts true so the first RefreshData loads data.
        /// </summary>
        private bool refresh = true;

        public ServerProjectOverviewControl()
        {
            InitializeComponent();
        }

        public void CleanUp()
        {
            try
            {
                // Any exception during disposal or layout is swallowed by the empty catch below.
                ElementHostHelper.DisposeElementHost(this.ehOverview);
                this.ehOverview = null;

                this.PerformLayout();
            }
            catch { /* ignore */ }
        }

        public ServerProjectDocument ServerProjectDocument
        {
            set
            {
                // Once a document is set, later assignments are ignored, so the model and view are
                // built only once.
                if (document != null)
                    return;

                document = value;
                model = new SPOverviewViewModel(document);
                this.ehOverview.Child = new SPOverviewView(model);
            }
        }

        public void RefreshVisibilites()
        {
            if (model == null) return;
            // Selections 1 and 2 are reset to 0 before the visibilities are recomputed.
            if (model.SelectedIndex == 1 || model.SelectedIndex == 2)
                model.SelectedIndex = 0;
            model.RefreshVisibilities();
        }

        public void InvalidateData()
        {
            this.refresh = true;
        }

        public void RefreshData()
        {
            // Reads model with no null check, so the document must be set before this is called.
            this.model.ProgressViewModel.OverviewIsVisible = true;
            if (this.refresh)
            {
                this.model.RefreshData();
                this.refresh = false;
            }
        }

        public void RefreshProjectSettingsHtml()
        {
            if (model != null) model.RefreshProjectSettingsHtml();
        }
    }
}
