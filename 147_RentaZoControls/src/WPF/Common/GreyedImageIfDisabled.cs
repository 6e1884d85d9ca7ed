/*
 * Shows an Image in grayscale while it is disabled and puts the original picture back when it is
 * enabled again. The static constructor hooks change callbacks on IsEnabled and Source, and both
 * lead to transformImageSourceIfNeeded. Disabling wraps the current bitmap in a
 * FormatConvertedBitmap, and enabling unwraps it. The original bitmap is kept only as that
 * wrapper's Source, with an ImageBrush of it set as OpacityMask.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.Common
{
    public class GreyedImageIfDisabled : Image
    {
        static GreyedImageIfDisabled()
        {
            // The default stays true, so a new control starts enabled and is drawn in colour.
            IsEnabledProperty.OverrideMetadata(typeof(GreyedImageIfDisabled),
                new FrameworkPropertyMetadata(true,
                    new PropertyChangedCallback(isEnabledChanged)));
            Image.SourceProperty.OverrideMetadata(typeof(GreyedImageIfDisabled),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(sourceChanged)));
        }

        private static void isEnabledChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            var image = source is GreyedImageIfDisabled ? source as GreyedImageIfDisabled : null;
            var isEnabled = Convert.ToBoolean(args.NewValue);
            if (image != null)
            {
                transformImageSourceIfNeeded(image, isEnabled);
            }
        }

        private static void sourceChanged(DependencyObject eventSource, DependencyPropertyChangedEventArgs args)
        {
            var image = eventSource is GreyedImageIfDisabled ? eventSource as GreyedImageIfDisabled : null;
            if (image != null)
            {
                transformImageSourceIfNeeded(image, image.IsEnabled);
            }
        }

        private static void transformImageSourceIfNeeded(GreyedImageIfDisabled image, bool isEnabled)
        {
            if (isEnabled)
            {
                restoreOriginalSourceIfConvertedBefore(image);
            }
            else
            {
                makeSourceGrayscale(image);
            }
        }

        private static void restoreOriginalSourceIfConvertedBefore(GreyedImageIfDisabled image)
        {
            var converted = image.Source is FormatConvertedBitmap ? image.Source as FormatConvertedBitmap : null;
            bool isConverted = (converted != null);
            if (isConverted)
            {
                // Setting Source here fires sourceChanged again, but with IsEnabled true it finds
                // no wrapper and stops.
                image.Source = converted.Source;
                image.OpacityMask = null;
            }
        }

        private static void makeSourceGrayscale(GreyedImageIfDisabled image)
        {
            var sourceImage = getSourceOfImage(image);
            // Setting Source below fires sourceChanged again while disabled; this early return on
            // an already converted source is what ends that second pass.
            if (sourceImage == null || sourceImage is FormatConvertedBitmap)
            {
                return;
            }
            image.Source = new FormatConvertedBitmap(sourceImage, PixelFormats.Gray32Float, null, 0);
            // Gray32Float has no alpha channel, so a mask made from the original keeps its
            // transparent areas see-through.
            image.OpacityMask = new ImageBrush(sourceImage);
        }

        private static BitmapSource getSourceOfImage(GreyedImageIfDisabled image)
        {
            if (image.Source == null)
            {
                return null;
            }
            var source = image.Source is BitmapSource ? image.Source as BitmapSource : null;
            // A source that is not a BitmapSource is loaded again from its ToString() text through
            // ImageProviderProxy.
            return source != null ? source : ImageProviderProxy.LoadAndFreezeBitmapImage(image.Source.ToString());
        }
    }
}
