/*
 * A WPF user control for one language of a termbase entry; its constructor loads the markup and,
 * outside the designer, applies localized texts found through the executing assembly.
 */
using System.Reflection;
using System.Windows.Controls;
using RentaZo.Controls;
using RentaZo.Termbase.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.GUI;
using RentaZo.Translation.Termbase.Interfaces;

namespace RentaZo.Translation.Termbase
{
    public partial class TBLanguageDetailsControl : UserControl
    {
        public TBLanguageDetailsControl()
        {
            this.InitializeComponent();
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }
    }
}
