/*
 * Provides WPF binding converters that turn view state into images for the document list. The
 * sort-direction converter maps a ListSortDirection to an ascending or descending arrow bitmap.
 * Each multi-value converter takes two bools and returns a bitmap: the first bool selects the
 * active image, and for most converters the second selects a hover image, with inactive as the
 * fallback. Each converter loads its bitmaps lazily on its first Convert call, from pack URIs in
 * the RentaZo.Controls assembly via ImageProviderProxy.LoadAndFreezeBitmapImage. The bitmaps are
 * cached in static fields, so every instance of a converter shares the same images. All converters
 * are one-way, and in design mode they return an empty Image instead of a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace RentaZo.Project
{
#region Converters

    /// <summary>
    /// Maps a ListSortDirection value to one of two cached arrow bitmaps.
    /// </summary>
    internal class DocumentListSortDirectionImageConverter : IValueConverter
    {
        /// <summary>
        /// Cache shared by all instances; loadImages fills it once with exactly two entries,
        /// Ascending and Descending. It stays null until the first Convert call outside design
        /// mode.
        /// </summary>
        private static Dictionary<System.ComponentModel.ListSortDirection, System.Windows.Media.Imaging.BitmapImage> sortDirectionImages;

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other input throws instead of returning a fallback image, including null and
            // DependencyProperty.UnsetValue, because neither is a ListSortDirection.
            if (!(value is System.ComponentModel.ListSortDirection))
            {
                throw new NotImplementedException("SortDirectionImageConverter can convert only from ListSortDirection values");
            }

            // In the designer, return an empty Image instead of touching the pack resources from
            // RentaZo.Controls.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                // In design mode the result is an Image control, whereas the runtime path returns
                // a BitmapImage.
                return new System.Windows.Controls.Image();
            }

            // Must run before the dictionary lookups below. The first call populates the cache;
            // later calls find it non-null and return at once.
            loadImages();

            // Only Ascending is tested, so every other value of the enum gets the Descending
            // image.
            if ((System.ComponentModel.ListSortDirection)value == System.ComponentModel.ListSortDirection.Ascending)
            {
                return sortDirectionImages[System.ComponentModel.ListSortDirection.Ascending];
            }
            else
            {
                return sortDirectionImages[System.ComponentModel.ListSortDirection.Descending];
            }
        }

        /// <summary>
        /// One-way only: this throws, so a binding that uses this converter must not push values
        /// back to its source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Creates the dictionary on the first call and loads both arrows into it; the null check
        /// turns every later call into a no-op.
        /// </summary>
        private static void loadImages()
        {
            if (sortDirectionImages == null)
            {
                sortDirectionImages = new Dictionary<System.ComponentModel.ListSortDirection, System.Windows.Media.Imaging.BitmapImage>();
                // The pack URI resolves the PNG as a resource of the RentaZo.Controls assembly, so
                // that assembly must be loadable at run time.
                System.Windows.Media.Imaging.BitmapImage imageUp = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/Ascending.png");
                System.Windows.Media.Imaging.BitmapImage imageDown = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/Descending.png");
                sortDirectionImages.Add(System.ComponentModel.ListSortDirection.Ascending, imageUp);
                sortDirectionImages.Add(System.ComponentModel.ListSortDirection.Descending, imageDown);
            }
        }

    }

    /// <summary>
    /// Picks the image for the details toggle from two bools: the first selects the active image,
    /// and the second selects the hover image.
    /// </summary>
    internal class ShowHideDetailsImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Process-wide caches shared by every instance. Each field is loaded independently on
        /// first need and then reused.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage showDetailsImageActive;
        private static System.Windows.Media.Imaging.BitmapImage showDetailsImageInactive;
        private static System.Windows.Media.Imaging.BitmapImage showDetailsImageHover;

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Requires exactly two values, both boxed bools. A MultiBinding with a different count
            // throws here. So does a source that is still unresolved, because
            // DependencyProperty.UnsetValue is not a bool.
            if (values.Length != 2 || !(values[0] is bool) || !(values[1] is bool))
            {
                throw new NotImplementedException("ShowHideDetailsImageConverter can convert only from two bool values");
            }
            
            // Same design-mode shortcut as the sort converter, which avoids loading pack resources
            // in the designer.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return new System.Windows.Controls.Image();
            }

            // Fills any still-null image fields before one of them is returned.
            loadImages();

            // Active takes priority over hover. For example, {true, true} gives the active image,
            // {false, true} the hover image and {false, false} the inactive image.
            if((bool)values[0])
            {
                return showDetailsImageActive;
            }
            else if((bool)values[1])
            {
                return showDetailsImageHover;
            }
            return showDetailsImageInactive;
        }

        /// <summary>
        /// Not supported; the conversion is one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each field is null-checked on its own, so an image still missing is loaded on a later
        /// call while the loaded ones are kept.
        /// </summary>
        private static void loadImages()
        {
            if (showDetailsImageActive == null)
            {
                showDetailsImageActive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideDetails_Active.png");
            }
            if (showDetailsImageInactive == null)
            {
                showDetailsImageInactive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideDetails_Inactive.png");
            }
            if (showDetailsImageHover == null)
            {
                showDetailsImageHover = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideDetails_Hover.png");
            }
        }
        #endregion
    }

    /// <summary>
    /// Same three-state scheme as the details converter, applied to the structure toggle's images.
    /// </summary>
    internal class ShowHideStructureImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Static caches for the active, inactive and hover images, filled lazily by loadImages.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage showStructureImageActive;
        private static System.Windows.Media.Imaging.BitmapImage showStructureImageInactive;
        private static System.Windows.Media.Imaging.BitmapImage showStructureImageHover;

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same contract as the other multi-value converters: exactly two bools, or an
            // exception is thrown.
            if (values.Length != 2 || !(values[0] is bool) || !(values[1] is bool))
            {
                throw new NotImplementedException("ShowHideStructureImageConverter can convert only from a bool value");
            }

            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return new System.Windows.Controls.Image();
            }

            loadImages();

            // For example, {true, false} gives the active image, {false, true} the hover image and
            // {false, false} the inactive image.
            if ((bool)values[0])
            {
                return showStructureImageActive;
            }
            else if ((bool)values[1])
            {
                return showStructureImageHover;
            }
            return showStructureImageInactive;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads each of the three structure images only while its field is still null.
        /// </summary>
        private static void loadImages()
        {
            if (showStructureImageActive == null)
            {
                showStructureImageActive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideStructure_Active.png");
            }
            if (showStructureImageInactive == null)
            {
                showStructureImageInactive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideStructure_Inactive.png");
            }
            if (showStructureImageHover == null)
            {
                showStructureImageHover = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideStructure_Hover.png");
            }
        }
        #endregion
    }

    /// <summary>
    /// Two-state variant with no hover image. Only the first bool affects the result, but the
    /// second must still be a bool to pass the check.
    /// </summary>
    internal class ShowHidePackagesImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Static caches for the two package images, shared by all instances.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage showPackagesImageActive;
        private static System.Windows.Media.Imaging.BitmapImage showPackagesImageInactive;

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 2 || !(values[0] is bool) || !(values[1] is bool))
            {
                throw new NotImplementedException("ShowHidePackagesImageConverter can convert only from a bool value");
            }

            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return new System.Windows.Controls.Image();
            }

            loadImages();

            // {true, x} gives the active image and {false, x} the inactive image, whatever x is.
            if ((bool)values[0])
            {
                return showPackagesImageActive;
            }

            return showPackagesImageInactive;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads the active and inactive package images on the first call only.
        /// </summary>
        private static void loadImages()
        {
            if (showPackagesImageActive == null)
            {
                showPackagesImageActive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHidePackages_Active.png");
            }
            if (showPackagesImageInactive == null)
            {
                showPackagesImageInactive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHidePackages_Inactive.png");
            }
        }
        #endregion
    }

    /// <summary>
    /// Three-state converter for the full-path toggle, with the same active-over-hover priority.
    /// </summary>
    internal class ShowHideFullPathImageConverter : IMultiValueConverter
    {
        private static System.Windows.Media.Imaging.BitmapImage showFullPathImageActive;
        private static System.Windows.Media.Imaging.BitmapImage showFullPathImageInactive;
        private static System.Windows.Media.Imaging.BitmapImage showFullPathImageHover;

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 2 || !(values[0] is bool) || !(values[1] is bool))
            {
                throw new NotImplementedException("ShowHideFullPathImageConverter can convert only from two bool values");
            }

            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return new System.Windows.Controls.Image();
            }

            loadImages();

            // {true, any} gives active, {false, true} gives hover and {false, false} gives
            // inactive.
            if ((bool)values[0])
            {
                return showFullPathImageActive;
            }
            else if ((bool)values[1])
            {
                return showFullPathImageHover;
            }
            return showFullPathImageInactive;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each full-path image is loaded once, on the first Convert call outside design mode.
        /// </summary>
        private static void loadImages()
        {
            if (showFullPathImageActive == null)
            {
                showFullPathImageActive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideFullPath_Active.png");
            }
            if (showFullPathImageInactive == null)
            {
                showFullPathImageInactive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideFullPath_Inactive.png");
            }
            if (showFullPathImageHover == null)
            {
                showFullPathImageHover = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowHideFullPath_Hover.png");
            }
        }
        #endregion
    }


    /// <summary>
    /// Three-state converter for the assignment-columns toggle, following the same pattern as the
    /// details converter.
    /// </summary>
    internal class ShowHideAssignmentColumnsImageConverter : IMultiValueConverter
    {
        private static System.Windows.Media.Imaging.BitmapImage showAssignmentColumnsImageActive;
        private static System.Windows.Media.Imaging.BitmapImage showAssignmentColumnsImageInactive;
        private static System.Windows.Media.Imaging.BitmapImage showAssignmentColumnsImageImageHover;

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 2 || !(values[0] is bool) || !(values[1] is bool))
            {
                throw new NotImplementedException("ShowHideAssignmentColumnsImageConverter can convert only from two bool values");
            }

            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return new System.Windows.Controls.Image();
            }

            loadImages();

            // The first bool wins: if it is true, the second bool is ignored.
            if ((bool)values[0])
            {
                return showAssignmentColumnsImageActive;
            }
            else if ((bool)values[1])
            {
                return showAssignmentColumnsImageImageHover;
            }
            return showAssignmentColumnsImageInactive;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The image resource names here start with ShowAssignmentColumns, unlike the ShowHide
        /// prefix used by the other toggles.
        /// </summary>
        private static void loadImages()
        {
            if (showAssignmentColumnsImageActive == null)
            {
                showAssignmentColumnsImageActive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowAssignmentColumns_Active.png");
            }
            if (showAssignmentColumnsImageInactive == null)
            {
                showAssignmentColumnsImageInactive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowAssignmentColumns_Inactive.png");
            }
            if (showAssignmentColumnsImageImageHover == null)
            {
                showAssignmentColumnsImageImageHover = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/ShowAssignmentColumns_Hover.png");
            }
        }
        #endregion
    }

    /// <summary>
    /// Three-state converter for the group-documents toggle.
    /// </summary>
    internal class GroupDocumentsImageConverter : IMultiValueConverter
    {
        private static System.Windows.Media.Imaging.BitmapImage groupDocumentsImageActive;
        private static System.Windows.Media.Imaging.BitmapImage groupDocumentsImageInactive;
        private static System.Windows.Media.Imaging.BitmapImage groupDocumentsImageImageHover;

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 2 || !(values[0] is bool) || !(values[1] is bool))
            {
                throw new NotImplementedException("GroupDocumentsImageConverter can convert only from two bool values");
            }

            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return new System.Windows.Controls.Image();
            }

            loadImages();

            // For example, {false, true} gives the hover image, while {true, false} and {true,
            // true} both give the active image.
            if ((bool)values[0])
            {
                return groupDocumentsImageActive;
            }
            else if ((bool)values[1])
            {
                return groupDocumentsImageImageHover;
            }
            return groupDocumentsImageInactive;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads the three grouping images lazily, one null check per field.
        /// </summary>
        private static void loadImages()
        {
            if (groupDocumentsImageActive == null)
            {
                groupDocumentsImageActive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/GroupDocuments_Active.png");
            }
            if (groupDocumentsImageInactive == null)
            {
                groupDocumentsImageInactive = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/GroupDocuments_Inactive.png");
            }
            if (groupDocumentsImageImageHover == null)
            {
                groupDocumentsImageImageHover = RentaZo.Controls.ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/GroupDocuments_Hover.png");
            }
        }
        #endregion
    }

#endregion

}
