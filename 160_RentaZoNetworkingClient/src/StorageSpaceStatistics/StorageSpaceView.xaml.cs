/*
 * Code-behind for the WPF control that shows storage statistics for a single server instance; it
 * only loads its XAML, and the data arrives through the DataContext.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using RentaZo.Utils.Gui;

namespace RentaZo.Networking.Client.StorageSpaceStatistics
{
    /// <summary>
    /// Interaction logic for StorageSpaceView.xaml
    /// </summary>
    [NonLocalized]
    public partial class StorageSpaceView : UserControl
    {
        #region Constructor

        public StorageSpaceView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
