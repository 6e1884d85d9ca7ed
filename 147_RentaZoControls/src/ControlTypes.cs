/*
 * Gathers small types the controls share: inline tag display levels, a mouse-over callback, a
 * callback that restores a row version, a ribbon category name constant, share and remove modes,
 * and a classification of Unicode characters.
 */
using System.Windows.Forms;

using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
    public enum InlineTagShowState
    {
        Short,
        Medium,
        Filtered,
        Long
    }

    public delegate void MouseOverControlEventHandler(Control control);

    public delegate void RestoreRowVersionDelegate(RentaZo.CoreStructures.TranslationRow tr);

    public static class RibbonCategoryNames
    {
        public const string HeavyResources = "rpcHeavyResource";
    }

    public enum ShareRemoveModes
    {
        /// <summary>
        /// None is 0 and so is the default value; the NeitherShare alias has the same value, so the
        /// two compare equal and a switch cannot list both as case labels.
        /// </summary>
        None,
        Share,
        Remove,
        // 064's filter configuration wizards: neither sharing nor removal offered.
        NeitherShare = None
    }

    public enum UnicodeCharType
    {
        Normal,
        CJKIdeographExtensionA,
        CJKIdeograph,
        HangulSyllable,
        PrivateUseArea
    }
}
