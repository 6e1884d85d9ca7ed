using RentaZo.Common.Job;

namespace RentaZo.DocConverters.INX
{
    /// <summary>
    /// Font class styles.
    /// </summary>
    internal enum FontStyles { Bold, Black, Italic, Semibold, Regular, Bold_Italic,Oldstyle_Book_Italic, BookItalic, Medium, Light, none, other };
}
