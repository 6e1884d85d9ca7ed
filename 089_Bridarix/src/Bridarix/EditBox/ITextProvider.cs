/*
 * Contract that returns a string for a requested Texts value.
 */
namespace Bridarix.EditBox
{
    using System;
    using RentaZo.Controls.EditBox;


    public interface ITextProvider
    {
        String GetText(Texts what);
    }
}
