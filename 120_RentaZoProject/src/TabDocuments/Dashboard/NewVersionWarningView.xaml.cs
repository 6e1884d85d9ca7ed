/*
 * Shows new-version and update notices through its own view model and decides whether the links
 * fit. Whenever visibility, the kind of notice or the control's size changes, it adds up the
 * widths of the text pieces currently shown and sets IsLinkCollapsed when they exceed the root
 * element's width. The view model is created with the control and exposed through ViewModel.
 * Before the Visible flag changes, subscribers to IsVisibleChanging are told the coming value.
 */
using RentaZo.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls.Application.UserSettings;
using System.Windows.Markup;
using System.Reflection;
using GalaSoft.MvvmLight;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    public partial class NewVersionWarningView : UserControl
    {        
        /// <summary>
        /// Created per view. In the designer no handlers are attached and it is not set as the
        /// DataContext.
        /// </summary>
        NewVersionWarningViewModel viewModel 
            = new NewVersionWarningViewModel();

        public NewVersionWarningView()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            if (WPFDesignHelper.IsDesigning())
            {
                return;
            }

            viewModel.PropertyChanging += onPropertyChanging;
            viewModel.PropertyChanged += viewModel_PropertyChanged;
            this.DataContext = viewModel;
            calculateTextWidth();
        }

        /// <summary>
        /// These three properties decide which pieces count towards the width total.
        /// </summary>
        void viewModel_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if ( e.PropertyName == "HasUpdate" || e.PropertyName == "HasNewVersion" || e.PropertyName == "Visible" )
            {
                this.calculateTextWidth();
            }
        }

        public NewVersionWarningViewModel ViewModel
        {
            get { return this.viewModel; }
        }


        public event Action<bool> IsVisibleChanging;

        /// <summary>
        /// Runs only when something subscribes to IsVisibleChanging. The argument is the negation
        /// of the current Visible, which is the new value when the flag flips.
        /// </summary>
        void onPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            //we have to calculate the size at property changing else the size of textbox won't be appropriate
            if (e.PropertyName == "Visible" && IsVisibleChanging != null)
            {  
              IsVisibleChanging(!viewModel.Visible);
              calculateTextWidth();
            }
        }

        public void ShowNextState()
        {
            viewModel.ShowNextState();
        }

        #region View logic
        /// <summary>
        /// The available width changes with the size, so whether the links fit is recomputed.
        /// </summary>
        private void rootElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.calculateTextWidth();
        }

        /// <summary>
        /// Remembered widths. Each one only grows, so a piece keeps its widest measured size after
        /// it is collapsed and reports zero.
        /// </summary>
        double textWidth;
        double txtUpgradeWidth;
        double txtUpdateWidth;
        double lnkDownloadWidth;
        double lnkMoreInfoWidth;
        double lnkUpdateWidth;
        double txtSeparatorWidth;

        /// <summary>
        /// Example: with a new version, both links and an update shown, six pieces count. Widths
        /// 100, 60, 70, 80, 50 and 10 give 370, plus 3 × 6 = 388, so a root element 380 wide
        /// collapses the links.
        /// </summary>
        private void calculateTextWidth()
        {
            txtUpgradeWidth   = Math.Max(this.txtUpgrade.ActualWidth  , Math.Max(this.txtUpgrade.DesiredSize.Width  , this.txtUpgradeWidth  ));
            lnkDownloadWidth  = Math.Max(this.lnkDownload.ActualWidth , Math.Max(this.lnkDownload.DesiredSize.Width , this.lnkDownloadWidth ));
            lnkMoreInfoWidth  = Math.Max(this.lnkMoreInfo.ActualWidth , Math.Max(this.lnkMoreInfo.DesiredSize.Width , this.lnkMoreInfoWidth ));
            txtSeparatorWidth = Math.Max(this.txtSeparator.ActualWidth, Math.Max(this.txtSeparator.DesiredSize.Width, this.txtSeparatorWidth));
            txtUpdateWidth    = Math.Max(this.txtUpdate.ActualWidth   , Math.Max(this.txtUpdate.DesiredSize.Width   , this.txtUpdateWidth   ));
            lnkUpdateWidth    = Math.Max(this.lnkUpdate.ActualWidth   , Math.Max(this.lnkUpdate.DesiredSize.Width   , this.lnkUpdateWidth   ));

            double totalTextWidth = 0d;
            int textCount = 0;

            if (viewModel.HasNewVersion)
            {
                totalTextWidth += this.txtUpgradeWidth;
                textCount++;

                totalTextWidth += viewModel.IsDownloadVisible ? this.lnkDownloadWidth : 0;
                textCount += viewModel.IsDownloadVisible ? 1 : 0;
                totalTextWidth += viewModel.IsMoreInfoVisible ? this.lnkMoreInfoWidth : 0;
                textCount += viewModel.IsMoreInfoVisible ? 1 : 0;
            }

            if (viewModel.HasUpdate)
            {
                totalTextWidth += this.txtUpdateWidth + this.lnkUpdateWidth;
                textCount += 2;
            }

            if (viewModel.HasUpdate && viewModel.HasNewVersion)
            {
                totalTextWidth += this.txtSeparatorWidth;
                textCount++;
            }

            totalTextWidth += 3*textCount; // this is to ease the margin that shows ellipsis

            textWidth = totalTextWidth;

            // Set on every call, so widening the control past the total clears the flag again.
            viewModel.IsLinkCollapsed = rootElement.ActualWidth < textWidth;
        }
        #endregion
    }
}
