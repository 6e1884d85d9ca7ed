/*
 * Builds the attributes view from its XAML and, unless WPFDesignHelper reports design mode, fills
 * its texts from the executing assembly's localized strings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

using RentaZo.Controls;
using RentaZo.Controls.WPF;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for SPAttributesView.xaml
    /// </summary>
    internal partial class SPAttributesView : UserControl
    {
        public SPAttributesView()
        {
            InitializeComponent();

            // In design mode the constructor returns here, so only the XAML texts appear.
            if (WPFDesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }
    }
}
