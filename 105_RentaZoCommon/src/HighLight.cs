using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.Common
{
    /// <summary>
    /// A highlighted range of a segment's text and the hit that made it (not serialized).
    /// </summary>
    public struct HighLight
    {
        public int Start;
        public int Length;
        public IHighlightSource creator;
    }
}
