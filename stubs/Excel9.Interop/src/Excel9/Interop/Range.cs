// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
using System.Collections;

namespace Excel9.Interop
{
    /// <summary>A range of cells; enumerates its cells as ranges.</summary>
    public interface Range : IEnumerable
    {
        Range Rows { get; }
        int Count { get; }
        object Value { get; set; }
        object Text { get; }
        int Row { get; }
        int Column { get; }
        object HasFormula { get; }
        object Formula { get; set; }
        Worksheet Worksheet { get; }
        Areas Areas { get; }
        Application Application { get; }
        Interior Interior { get; }
        string get_Address(object rowAbsolute, object columnAbsolute, XlReferenceStyle referenceStyle, object external, object relativeTo);
        Characters get_Characters(object start, object length);
        void Select();
    }
}
