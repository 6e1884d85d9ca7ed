/*
 * Hosts a WPF quoting view inside a WinForms control through an ElementHost that fills the
 * control. Quoting status and price offer data arrive through RefreshLTData and are cached in
 * fields, so they can come before or after the document is assigned. Assigning the document builds
 * the view model, feeds it the cached data and attaches the view. Later refreshes go straight to
 * the view model.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;

namespace RentaZo.Project
{
    [Bridarix.Utils.GUI.RentaZoLocalizedAttribute()]
    public class ServerProjectQuotingControl
        : UserControl
    {
        private System.ComponentModel.IContainer components;
        private ServerProjectDocument document;

        private ElementHost ehQuoting;
        /// <summary>
        /// Latest price offer data passed to RefreshLTData, kept so the document setter can apply
        /// it.
        /// </summary>
        private RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.priceOfferInfo ltPriceOfferInfo;
        private RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.quotingStatus ltQuotingStatus;
        /// <summary>
        /// Null until a document is assigned; RefreshLTData uses this to decide whether to forward
        /// data.
        /// </summary>
        private QuotingViewModel viewModel;

        /// <summary>
        ///  CardQuotingView requires this to know which details to display.
        /// </summary>
        public ServerProjectDocument ServerProjectDocument
        {
            set
            {
                // Once a non-null document is held, later assignments return here, so the view
                // model and view are built only once.
                if ( document != null ) return;

                document = value;

                viewModel = new QuotingViewModel( new ServerQuotingModel( document ) );

                // Applies whatever RefreshLTData cached earlier; if it has not been called yet,
                // both arguments are still null.
                viewModel.RefreshData( ltQuotingStatus, ltPriceOfferInfo );

                ehQuoting.Child = new QuotingView( viewModel );
            }
        }

        public ServerProjectQuotingControl()
        {
            InitializeComponent();
        }

        public void RefreshLTData( RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.quotingStatus ltQuotingStatus, RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.priceOfferInfo ltPriceOfferInfo )
        {
            // Stored even when no view model exists yet, so the document setter can apply them
            // later.
            this.ltPriceOfferInfo = ltPriceOfferInfo;
            this.ltQuotingStatus = ltQuotingStatus;

            if ( viewModel!=null)
            {
                viewModel.RefreshData( ltQuotingStatus, ltPriceOfferInfo );
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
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
            this.ehQuoting = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // ehQuoting
            // 
            this.ehQuoting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehQuoting.Location = new System.Drawing.Point(0, 0);
            this.ehQuoting.Name = "ehQuoting";
            this.ehQuoting.Size = new System.Drawing.Size(735, 476);
            this.ehQuoting.TabIndex = 1;
            this.ehQuoting.Text = "ehQuoting";
            this.ehQuoting.Child = null;
            // 
            // ServerProjectPeopleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ehQuoting);
            this.Name = "ServerProjectPeopleControl";
            this.Size = new System.Drawing.Size(735, 476);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
