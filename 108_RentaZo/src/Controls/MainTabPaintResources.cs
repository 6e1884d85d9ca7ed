/*
 * Creates and holds the GDI+ brushes, pens, fonts and images used to paint main tabs and document
 * tabs. Colors come from the MainTabColorScheme passed to the constructor, and images are loaded
 * by file name through BasicImageProvider. Everything is built once in the constructor and exposed
 * as public fields, so painting code can reuse the objects instead of allocating them on each
 * paint. Dispose releases every field, so the instance must outlive any drawing that reads its
 * fields.
 */
using System;
using System.Drawing;
using RentaZo.ApplicationFramework.Images;

namespace RentaZo.Controls
{
    internal class MainTabPaintResources : IDisposable
    {
        /// <summary>
        /// Painting code reads these public, mutable fields directly, but this instance owns the
        /// objects. If a field is reassigned, Dispose releases the new object, and nothing here
        /// releases the old one.
        /// </summary>
        public Brush HeaderBgBrush;
        public Image ImgMainTab1, ImgMainTab2, ImgMainTab3;
        /// <summary>
        /// These fields are typed Bitmap because the constructor stores its own Bitmap copies here
        /// rather than the loaded Image objects.
        /// </summary>
        public Bitmap ImgMainTabClose, ImgMainTabCloseActive;
        public Brush ContentDarkBgBrush;
        public Font DocTabHeaderFont, MainTabHeaderFont;

        public Image ImgDocTabRight;
        public Image ImgDocTabRightXHover, ImgDocTabRightNoClose;
        public Image ImgDocTabRightEnabled, ImgDocTabRightDisabled, ImgDocTabRightHover;
        public Image ImgDocTabDownEnabled, ImgDocTabDownDisabled, ImgDocTabDownHover;
        public Image ImgDocTabLeftEnabled, ImgDocTabLeftDisabled, ImgDocTabLeftHover;
        public Image ImgDocTabSeparator;
        public Image ImgDocTabHideBeginners, ImgDocTabHideBeginnersHover;
        public Image ImgDocTabShowBeginners, ImgDocTabShowBeginnersHover;

        public Brush InactiveForeBrush, ActiveForeBrush;
        public Pen ContentVerticalLinePen;
        public Pen MainTabHeaderBorderPen;

        public MainTabPaintResources(MainTabColorScheme scheme)
        {

            HeaderBgBrush = new SolidBrush(scheme.HeaderBgColor);
            // Each load pulls a named file from the FancyControls group. The returned Image is
            // kept in a field until Dispose.
            ImgMainTab1 = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab1.bmp");
            ImgMainTab2 = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab2.bmp");
            ImgMainTab3 = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab3.bmp");
            // The loaded image is copied into a new Bitmap, and the using block then disposes the
            // source. The field holds only the copy, so it stays valid after the source is
            // released.
            using (Image closeBase = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab-close-base.png"))
                ImgMainTabClose = new Bitmap(closeBase);
            using (Image closeActive = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-mainTab-close-active.png"))
                ImgMainTabCloseActive = new Bitmap(closeActive);

            // The right-edge and arrow images come in state variants (normal, hover, disabled,
            // no-close). Every variant is loaded up front, so painting can switch states without
            // loading files.
            ImgDocTabRight = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRight.bmp");
            ImgDocTabRightXHover = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightHover.bmp");
            ImgDocTabRightNoClose = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightNoClose.bmp");
            ImgDocTabRightEnabled = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightArrowEnabled.bmp");
            ImgDocTabRightDisabled = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightArrowDisabled.bmp");
            ImgDocTabRightHover = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabRightArrowHover.bmp");
            ImgDocTabDownEnabled = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabDownArrowEnabled.bmp");
            ImgDocTabDownDisabled = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabDownArrowDisabled.bmp");
            ImgDocTabDownHover = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabDownArrowHover.bmp");
            ImgDocTabLeftEnabled = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabLeftArrowEnabled.bmp");
            ImgDocTabLeftDisabled = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabLeftArrowDisabled.bmp");
            ImgDocTabLeftHover = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabLeftArrowHover.bmp");
            ImgDocTabSeparator = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-docTabSeparator.bmp");

            // These toggle images are PNG files, like the close images, while the other tab images
            // are BMP files.
            ImgDocTabHideBeginners = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-HideBeginners.png");
            ImgDocTabHideBeginnersHover = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-HideBeginnersHover.png");
            ImgDocTabShowBeginners = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-ShowBeginners.png");
            ImgDocTabShowBeginnersHover = BasicImageProvider.GetImageFromFile("FancyControls", "MainTab-ShowBeginnersHover.png");

            // This is a solid brush that uses only the scheme's ContentDarkBgTop color.
            ContentDarkBgBrush = new SolidBrush( scheme.ContentDarkBgTop );

            // The font family and sizes are fixed here rather than taken from the scheme. Sizes
            // are in points, the Font constructor's default unit.
            DocTabHeaderFont = new Font("Segoe UI", 9.5f);
            MainTabHeaderFont = new Font("Segoe UI", 10.5f, FontStyle.Bold);

            // Two brushes hold text colors, one for the inactive state and one for the active
            // state.
            InactiveForeBrush = new SolidBrush(scheme.InactiveForeColor);
            ActiveForeBrush = new SolidBrush(scheme.ActiveForeColor);

            ContentVerticalLinePen = new Pen(scheme.ContentVerticalLineColor);
            MainTabHeaderBorderPen = new Pen(scheme.MainTabHeaderBorderColor);
        }

        /// <summary>
        /// Each field is disposed directly with no null checks, so this relies on the constructor
        /// having completed and assigned every field. The temporary close-button sources are not
        /// listed because their using blocks already released them.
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

            ImgDocTabHideBeginners.Dispose();
            ImgDocTabHideBeginnersHover.Dispose();
            ImgDocTabShowBeginners.Dispose();
            ImgDocTabShowBeginnersHover.Dispose();

            ContentDarkBgBrush.Dispose();

            DocTabHeaderFont.Dispose();
            MainTabHeaderFont.Dispose();

            InactiveForeBrush.Dispose();
            ActiveForeBrush.Dispose();

            ContentVerticalLinePen.Dispose();
            MainTabHeaderBorderPen.Dispose();
        }
    }
}
