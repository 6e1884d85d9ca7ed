using System;

namespace Uniscribe
{
    /// <summary>
    /// Character formatting of one character in the edit box. The font key holds the formatting
    /// bits, so two characters with the same key share one display font (see UscFonts).
    /// </summary>
    [Serializable]
    public struct Attr
    {
        const uint BOLD = 0x01, ITALIC = 0x02, UNDERLINE = 0x04, SUB = 0x08, SUPER = 0x10, CJKFONT = 0x20;

        public uint fontKey;

        /// <summary>
        /// Plain text: no formatting bit set.
        /// </summary>
        public static readonly Attr Default = new Attr();

        public bool bold { get { return get(BOLD); } set { set(BOLD, value); } }
        public bool italic { get { return get(ITALIC); } set { set(ITALIC, value); } }
        public bool underline { get { return get(UNDERLINE); } set { set(UNDERLINE, value); } }
        public bool sub { get { return get(SUB); } set { set(SUB, value); } }
        public bool super { get { return get(SUPER); } set { set(SUPER, value); } }
        public bool CJK { get { return get(CJKFONT); } set { set(CJKFONT, value); } }

        bool get(uint bit) => (fontKey & bit) != 0;

        void set(uint bit, bool on)
        {
            fontKey = on ? fontKey | bit : fontKey & ~bit;
        }
    }
}
