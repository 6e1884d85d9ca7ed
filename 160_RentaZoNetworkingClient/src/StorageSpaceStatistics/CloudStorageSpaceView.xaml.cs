/*
 * Code-behind for the WPF control that shows storage statistics for a cloud server; its
 * constructor only loads the XAML layout, and the data arrives through the DataContext.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using RentaZo.Utils.Gui;

namespace RentaZo.Networking.Client.StorageSpaceStatistics
{
    /// <summary>
    /// Interaction logic for CloudStorageSpaceView.xaml
    /// </summary>
    [NonLocalized]
    public partial class CloudStorageSpaceView : UserControl
    {
        #region Constructor

        public CloudStorageSpaceView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
