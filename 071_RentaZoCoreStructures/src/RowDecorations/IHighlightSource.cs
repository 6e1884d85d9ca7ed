using System.Linq;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures.RowDecorations
{
    public interface IHighlightSource
    {
        string GetTooltip();
        /// <summary>
        /// Used to transform positions from one text to another.
        /// </summary>
        /// <returns></returns>
        ITextPairProvider GetCreatorObject();
    }

    public interface IHighlightSourceWithPosition : IHighlightSource
    {
        CharIndex StartPosInSegment { get; }
        int LengthInSegment { get; }
    }
}
