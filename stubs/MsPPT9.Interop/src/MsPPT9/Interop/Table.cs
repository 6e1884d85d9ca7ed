// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>A table; row and column are 1-based.</summary>
    public interface Table
    {
        Cell Cell(int row, int column);
        Columns Columns { get; }
        Rows Rows { get; }
    }
}
