using Bridarix.Utils.Serialization;
using System.Xml.Serialization;

namespace RentaZo.CoreStructures.RowDecorations
{
    /// <summary>
    /// The class implements the highlight
    /// The highlght has is creator so you can later find which object created the highlight. 
    /// </summary>
    public class Highlight
    {
        /// <summary>
        /// Public field, so the creator can be looked up later to find or remove its own
        /// highlights.
        /// </summary>
        public IHighlightSource Creator;

        public CharIndex Start { get; private set; }
        public int Length { get; private set; }

        /// <summary>
        /// Start and Length are stored unchecked against any segment.
        /// </summary>
        public Highlight(IHighlightSource mycreator, CharIndex start, int length)
        {
            Start = start;
            Length = length;
            Creator = mycreator;
        }
    }

   
}
