/*
 * Two public fields, a font name and an install flag, with no logic.
 */
namespace RentaZo.Controls
{
    public class MissingFontDialogViewModel
    {
        public bool InstallFont;

        public string FontName;
    }
}
