/*
 * One matched anchor text, with its unit indexes and document-wide positions on both sides.
 */
namespace RentaZo.Alignment
{
    public class Anchor
    {
        public string Text;
        public int STextUnitIndex;
        public int TTextUnitIndex;
        public int SPosition;
        public int TPosition;
    }
}
