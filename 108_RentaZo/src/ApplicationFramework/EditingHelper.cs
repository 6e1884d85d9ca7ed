/*
 * Maps each CharFormatType value to a format name string, with one case per enum member and an
 * empty string for anything else.
 */
using RentaZo.Common;
using Bridarix.EditBox;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
    public class EditingHelper
    {
        public enum CharFormatType
        {
            Bold,
            Italics,
            Underline,
            Superscript,
            Subscript
        }

        /// <summary>
        /// Italics maps to "Italic" rather than to its member name, and a value outside the five
        /// members, such as an integer cast to the enum, falls through to string.Empty.
        /// </summary>
        public static string GetCharFormatTypeFromCommandId(EditingHelper.CharFormatType style)
        {
            switch (style)
            {
                case EditingHelper.CharFormatType.Bold:
                    return "Bold";
                case EditingHelper.CharFormatType.Italics:
                    return "Italic";
                case EditingHelper.CharFormatType.Underline:
                    return "Underline";
                case EditingHelper.CharFormatType.Superscript:
                    return "Superscript";
                case EditingHelper.CharFormatType.Subscript:
                    return "Subscript";
            }
            return string.Empty;
        }

    }
}
