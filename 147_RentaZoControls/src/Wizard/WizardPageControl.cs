/*
 * Contract a wizard form drives: InitializePage and then FocusPage when a page is shown,
 * ValidatePage before moving forward, CleanupPage when leaving forward or on Cancel, and Title
 * plus two description lines for the header.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Controls.Wizard
{
    [NonLocalized]
    [TypeDescriptionProvider(typeof (AbstractControlDescriptionProvider<WizardPageControl, UserControl>))]
    public abstract class WizardPageControl : UserControl
    {
        public abstract void CleanupPage();
        public abstract String DescriptionLine1 { get; }
        public abstract String DescriptionLine2 { get; }
        public abstract void FocusPage();
        public abstract void InitializePage();
        public abstract Boolean IsVisible { get; set; }

        /// <summary>
        /// Consulted only when not on the last page; returning false keeps Next disabled.
        /// </summary>
        public virtual Boolean NextButtonIsEnabled()
        {
            return true;
        }

        public abstract String Title { get; }
        public abstract Boolean ValidatePage();
    }
}
