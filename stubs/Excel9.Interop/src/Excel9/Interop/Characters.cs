// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
namespace Excel9.Interop
{
    /// <summary>A run of characters in a cell or a text frame.</summary>
    public interface Characters
    {
        string Text { get; set; }
        Font Font { get; }
        object Insert(string value);
    }
}
