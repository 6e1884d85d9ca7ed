using System;
using RentaZo.Languages;

namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// Makes the edit box of one segment in a language (in no part; written from its callers in 022, 048, 113, 120):
    /// imeContext gives the IME mode the box takes when it gets the focus.
    /// </summary>
    public static class EditBoxFactory
    {
        public static IEditBox Create(Language lang, Func<ImeContext> imeContext)
        {
            return new EditBoxControl(lang, imeContext);
        }
    }
}
