/*
 * Code-behind for the image details view: it loads the markup and then localizes all texts,
 * skipping localization while in the designer.
 */
using RentaZo.Controls;
using System.Reflection;
using System.Windows.Controls;

namespace RentaZo.Project.TranslationsTab.Details
{
    public partial class ImageDetailsView : UserControl
    {
        public ImageDetailsView()
        {
            this.InitializeComponent();

            if (WPFDesignHelper.IsDesigning()) return;
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }
}
