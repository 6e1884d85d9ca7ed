/*
 * Holds only the font name that the matching dialog formats into its message.
 */
namespace RentaZo.Controls
{
    public class MissingUnknownFontDialogViewModel
    {
        public string FontName;
    }
}
