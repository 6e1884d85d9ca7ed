/*
 * Shows the bitmap found under the resource key ImgProgress in a WPF Image and can step through
 * its frames with GDI+'s ImageAnimator. On Loaded the resource is converted from a WPF BitmapImage
 * into a System.Drawing.Bitmap, kept in _bitmap, and turned back into a BitmapSource for Source.
 * StartAnimate registers OnFrameChanged with ImageAnimator, and each frame change is passed to the
 * Dispatcher, where the current frame is rebuilt into a new BitmapSource. StartAnimate has a
 * bitmap to work with only after Loaded has run, and Unloaded stops the animation.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    public class AnimatedGIFControl : System.Windows.Controls.Image
    {
        public delegate void FrameUpdatedEventHandler();

        /// <summary>
        /// Both WPF-side conversions read from this bitmap, and it is disposed and replaced
        /// whenever Loaded runs again.
        /// </summary>
        private Bitmap _bitmap = null; // Local cache of the image
        private BitmapSource _bitmapSource = null;

        /// <summary>
        /// Releases the GDI bitmap handle that Bitmap.GetHbitmap allocates, because the garbage
        /// collector does not free that handle.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject); //Added function to release hBitmap

        #region Create BitMap From Embeded Resource
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The resource lookup waits for Loaded, when the control is in the element tree and
            // TryFindResource can see resources from its ancestors.
            Loaded += new RoutedEventHandler(AnimatedGIFControl_Loaded);
            Unloaded += new RoutedEventHandler(AnimatedGIFControl_Unloaded);
        }

        void AnimatedGIFControl_Loaded(object sender, RoutedEventArgs e)
        {
            Object resource = TryFindResource("ImgProgress");
            var bitmapImage = resource as BitmapImage;
            var bitmap = BitmapImage2Bitmap(bitmapImage);
            // Loaded can fire more than once, so the previous GDI+ bitmap is disposed before the
            // new one replaces it.
            if (_bitmap != null)
                _bitmap.Dispose();
            _bitmap = bitmap;
            _bitmapSource = GetBitmapSource();
            this.Source = _bitmapSource;
        }

        private Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            // BitmapImage -> Bitmap
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                // A GDI+ Bitmap built from a stream needs that stream to stay open, so it is
                // copied into a new Bitmap that outlives the disposed MemoryStream.
                using (Bitmap bitmap = new Bitmap(outStream))
                {
                    return new Bitmap(bitmap);
                }
            }
        }
        #endregion

        void AnimatedGIFControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.StopAnimate();
        }

        public void StartAnimate()
        {
            ImageAnimator.Animate(_bitmap, OnFrameChanged);
        }

        public void StopAnimate()
        {
            ImageAnimator.StopAnimate(_bitmap, OnFrameChanged);
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            // ImageAnimator raises frame changes off the UI thread, so BeginInvoke queues the
            // update onto the control's Dispatcher, where Source may be set.
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new FrameUpdatedEventHandler(FrameUpdatedCallback));
        }

        private void FrameUpdatedCallback()
        {
            // Advances _bitmap to the frame that is due now, so GetBitmapSource below picks up
            // that frame.
            ImageAnimator.UpdateFrames();
            // Get new Bitmap
            if (_bitmapSource != null)
            {
                _bitmapSource.Freeze();
            }
            _bitmapSource = GetBitmapSource();
            // Add them to Control
            this.Source = _bitmapSource;
            this.InvalidateVisual();
        }

        private BitmapSource GetBitmapSource()
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
                // The finally block deletes the handle even if the conversion throws, so each call
                // leaves no GDI object behind. The result is stored in _bitmapSource as well as
                // returned.
                handle = _bitmap.GetHbitmap();
                _bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    handle,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (handle != IntPtr.Zero)
                    DeleteObject(handle);
            }

            return _bitmapSource;
        }
    }
}
