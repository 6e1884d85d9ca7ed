/*
 * User control that only loads its markup; its attribute keeps it out of localization.
 */
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for SPProgressDocumentView.xaml
    /// </summary>
    [NonLocalized]
    internal partial class SPProgressDocumentView : UserControl
    {
        public SPProgressDocumentView()
        {
          InitializeComponent();
        }
    }
}
