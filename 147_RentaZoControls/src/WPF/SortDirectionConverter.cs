/*
 * One-way WPF value converter that turns a ListSortDirection into an arrow BitmapImage. Both
 * images are loaded on the first conversion into a static dictionary, so every converter instance
 * reuses the same two image objects. Converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RentaZo.Controls.WPF
{
	class SortDirectionConverter : IValueConverter
	{
        #region Caching
        /// <summary>
        /// Null until the first Convert call, then filled once by loadImages and shared by all
        /// instances.
        /// </summary>
        private static Dictionary<ListSortDirection, BitmapImage> sortDirectionImages;//use the cached BitmapImages to avoid the overhead
        #endregion

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            // Null or any other type throws here, so the binding source must be a
            // ListSortDirection.
            if (!(value is ListSortDirection)) throw new NotImplementedException("SortDirectionImageConverter can convert only from ListSortDirection values");
            
            loadImages();

            var sortDirection = (ListSortDirection)value;
            // Ascending gets the Ascending.png image; every other value gets the Descending.png
            // image.
            return sortDirection == ListSortDirection.Ascending ? sortDirectionImages[ListSortDirection.Ascending] : sortDirectionImages[ListSortDirection.Descending];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Private Methods

        private static void loadImages()
        {
            // The null check makes the two images load only once; later calls return at once.
            if (sortDirectionImages == null)
            {
                sortDirectionImages = new Dictionary<ListSortDirection, BitmapImage>();
                var arrowUpImage = ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/Ascending.png");
                var arrowDownImage = ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/Descending.png");
                sortDirectionImages.Add(ListSortDirection.Ascending, arrowUpImage);
                sortDirectionImages.Add(ListSortDirection.Descending, arrowDownImage);
            }
        }
		#endregion
	}
}
