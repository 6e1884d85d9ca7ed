/*
 * Holds five System.Drawing colors for the resource selector, each with a preset default and a
 * setter, which ResourceSelectorControl turns into brushes. Passing DefaultScheme is not the same
 * as passing no scheme: with a scheme, the control replaces its own built-in brushes with these
 * presets.
 */
using System.Drawing;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// The resource selector supports different color schemes.
    /// </summary>
    public class ResourceSelectorColorScheme
    {
        private Color borderColor = Color.FromArgb(191, 191, 191);
        /// <summary>
        /// ResourceSelectorControl uses only the R, G and B parts of each color here, so an alpha
        /// value set on it has no effect there.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
            }
        }

        private Color headerColor = Color.FromArgb(249, 93, 16);
        public Color HeaderColor
        {
            get
            {
                return headerColor;
            }
            set
            {
                headerColor = value;
            }
        }

        private Color languageNameColor = Color.FromArgb(0, 0, 0);
        public Color LanguageNameColor
        {
            get
            {
                return languageNameColor;
            }
            set
            {
                languageNameColor = value;
            }
        }

        private Color resourceItemColor = Color.FromArgb(191, 191, 191);
        public Color ResourceItemColor
        {
            get
            {
                return resourceItemColor;
            }
            set
            {
                resourceItemColor = value;
            }
        }

        private Color selectedResourceItemColor = Color.FromArgb(58, 80, 160);
        public Color SelectedResourceItemColor
        {
            get
            {
                return selectedResourceItemColor;
            }
            set
            {
                selectedResourceItemColor = value;
            }
        }

        /// <summary>
        /// Gets default color scheme for the resource selector.
        /// </summary>
        public static ResourceSelectorColorScheme DefaultScheme
        {
            get
            {
                // Returns a new instance on every read, so changing one returned scheme does not
                // affect later ones.
                return new ResourceSelectorColorScheme();
            }
        }
    }
}
