/*
 * Code-behind for a WPF user control: builds the XAML-defined tree, then, only outside the
 * designer, sets its texts through the shared control localizer for this assembly.
 */
using System.Reflection;
using System.Windows.Controls;

using RentaZo.Controls;

namespace RentaZo.Project.TranslationsTab.Details {
    public partial class HandoffPackageDetailsView : UserControl {
        public HandoffPackageDetailsView() {
            InitializeComponent();

            if (WPFDesignHelper.IsDesigning()) {
                return;
            }

            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }
}
