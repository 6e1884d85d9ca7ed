/*
 * Abstract text style with five formatting flags, XML export and cloning; Txt2Style implements it
 * over a parsed node tree.
 */
using System.Xml;

namespace RentaZo.DocConverters.PSD
{
    public abstract class Style
    {
        public abstract bool IsBold { get; set; }

        public abstract bool IsItalic { get; set; }

        public abstract bool IsUnderline { get; set; }

        public abstract bool IsSub { get; set; }

        public abstract bool IsSuper { get; set; }

        public abstract void Export(XmlWriter writer);
        public abstract Style Clone();
    }
}
