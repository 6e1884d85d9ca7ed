/*
 * Creates the brushes, fonts and images used to paint tab headers, from a MainTabColorScheme and a
 * set of named image files, and releases them all in Dispose. Every member is a public field
 * filled once in the constructor. Whoever creates an instance owns it and must dispose it. Colors
 * are read from the scheme only at construction, so a changed scheme needs a new instance, which
 * is what OnlineProjectPanel builds when its scheme is replaced.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RentaZo.Controls
{
    /// <summary>
    /// Resources for painting the closeable tab headers.
    /// </summary>
    internal class MainTabPaintResources : IDisposable
    {
        public Brush HeaderBgBrush;

        /// <summary>
        /// Loaded through ImageProvider under the "FancyControls" group; this instance disposes
        /// every one of them.
        /// </summary>
        public Image ImgMainTab1, ImgMainTab2, ImgMainTab3;
        public Bitmap ImgMainTabClose, ImgMainTabCloseActive;

        public Brush ContentDarkBgBrush;

        public Font DocTabHeaderFont, MainTabHeaderFont;

        public Image ImgDocTabRight, ImgDocTabRightXHover, ImgDocTabRightNoClose;
        public Image ImgDocTabRightEnabled, ImgDocTabRightDisabled, ImgDocTabRightHover;
        public Image ImgDocTabDownEnabled, ImgDocTabDownDisabled, ImgDocTabDownHover;
        public Image ImgDocTabLeftEnabled, ImgDocTabLeftDisabled, ImgDocTabLeftHover;
        public Image ImgDocTabSeparator;

        public Brush InactiveForeBrush;
        public Brush ActiveForeBrush;

        public MainTabPaintResources(MainTabColorScheme scheme)
        {
            // Each SolidBrush takes the color value at this moment, so later edits to the scheme
            // do not change it.
            HeaderBgBrush = new SolidBrush(scheme.HeaderBgColor);

            ImgMainTab1 = ImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab1.bmp");
            ImgMainTab2 = ImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab2.bmp");
            ImgMainTab3 = ImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab3.bmp");
            // The two close images are copied into new Bitmaps and the loaded source is disposed
            // right away. These fields therefore hold their own copies, while the other image
            // fields keep the loaded objects themselves.
            using (var closeBase = ImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab-close-base.png"))
                ImgMainTabClose = new Bitmap(closeBase);
            using (var closeActive = ImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab-close-active.png"))
                ImgMainTabCloseActive = new Bitmap(closeActive);
            ImgDocTabRight = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRight.bmp");
            ImgDocTabRightXHover = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightHover.bmp");
            ImgDocTabRightNoClose = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightNoClose.bmp");
            ImgDocTabRightEnabled = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightArrowEnabled.bmp");
            ImgDocTabRightDisabled = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightArrowDisabled.bmp");
            ImgDocTabRightHover = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightArrowHover.bmp");
            ImgDocTabDownEnabled = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabDownArrowEnabled.bmp");
            ImgDocTabDownDisabled = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabDownArrowDisabled.bmp");
            ImgDocTabDownHover = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabDownArrowHover.bmp");
            ImgDocTabLeftEnabled = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabLeftArrowEnabled.bmp");
            ImgDocTabLeftDisabled = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabLeftArrowDisabled.bmp");
            ImgDocTabLeftHover = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabLeftArrowHover.bmp");
            ImgDocTabSeparator = ImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabSeparator.bmp");

            // Only the top color of the scheme's dark content background is used here, as a flat
            // fill.
            ContentDarkBgBrush = new SolidBrush(scheme.ContentDarkBgTop);

            // The fonts are created here and owned by this instance, so Dispose releases them as
            // well.
            DocTabHeaderFont = new Font("Segoe UI", 9.5f);
            MainTabHeaderFont = new Font("Segoe UI", 10.5f, FontStyle.Bold);

            InactiveForeBrush = new SolidBrush(scheme.InactiveForeColor);
            ActiveForeBrush = new SolidBrush(scheme.ActiveForeColor);
        }


        #region IDisposable Members

        /// <summary>
        /// Disposes every field without a null check, so each field must hold an object. After this
        /// call none of the brushes, fonts or images can be used.
        /// </summary>
        public void Dispose()
        {
            HeaderBgBrush.Dispose();

            ImgMainTab1.Dispose();
            ImgMainTab2.Dispose();
            ImgMainTab3.Dispose();
            ImgMainTabClose.Dispose();
            ImgMainTabCloseActive.Dispose();
            ImgDocTabRight.Dispose();
            ImgDocTabRightXHover.Dispose();
            ImgDocTabRightNoClose.Dispose();
            ImgDocTabRightEnabled.Dispose();
            ImgDocTabRightHover.Dispose();
            ImgDocTabRightDisabled.Dispose();
            ImgDocTabLeftEnabled.Dispose();
            ImgDocTabLeftHover.Dispose();
            ImgDocTabLeftDisabled.Dispose();
            ImgDocTabDownEnabled.Dispose();
            ImgDocTabDownHover.Dispose();
            ImgDocTabDownDisabled.Dispose();
            ImgDocTabSeparator.Dispose();

            ContentDarkBgBrush.Dispose();

            DocTabHeaderFont.Dispose();
            MainTabHeaderFont.Dispose();

            InactiveForeBrush.Dispose();
            ActiveForeBrush.Dispose();
        }

        #endregion
    }
}
