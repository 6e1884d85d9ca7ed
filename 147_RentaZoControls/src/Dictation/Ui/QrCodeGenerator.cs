/*
 * Renders an ident string as a QR code for WPF. QRCoder builds the code data and a GDI+ bitmap,
 * which is then turned into a BitmapSource through a native bitmap handle. Every intermediate
 * object is disposed or freed before the result is returned.
 */
using QRCoder;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace RentaZo.Controls.Dictation.Ui
{
    internal static class QrCodeGenerator
    {
        public static BitmapSource Generate(string identString)
        {
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            {
                // ECC level L is QR's lowest error-correction level, which gives the fewest
                // modules for a given text.
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(identString, QRCodeGenerator.ECCLevel.L))
                {
                    using (QRCode qrCode = new QRCode(qrCodeData))
                    {
                        // Each module is drawn 8 pixels wide in black on white, with the
                        // quiet-zone border included.
                        using (Bitmap bitmap = qrCode.GetGraphic(8, Color.Black, Color.White, true))
                        {
                            return convertToBitmapSource(bitmap);
                        }
                    }
                }
            }
        }

        private static BitmapSource convertToBitmapSource(Bitmap source)
        {
            // GetHbitmap creates a native GDI bitmap that the caller owns and must free with
            // DeleteObject.
            IntPtr hBitmap = source.GetHbitmap();
            BitmapSource retval = null;
            try
            {
                retval = Imaging.CreateBitmapSourceFromHBitmap(
                     hBitmap,
                     IntPtr.Zero,
                     Int32Rect.Empty,
                     BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // The handle is freed whether or not the conversion succeeds.
                DeleteObject(hBitmap);
            }
            return retval;
        }

        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);
    }
}
