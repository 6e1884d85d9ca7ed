using System;
using System.Drawing;
using System.Drawing.Imaging;
using RentaZo.CoreStructures;
using Uniscribe;

namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// A tag in the edit box text. With TagData it is an inline tag shown by its name; without
    /// (null) it is a structural tag, shown by its number QIX.
    /// </summary>
    [Serializable]
    public class EbTag : InlineObject
    {
        public enum OpeningType { Opening, Closing, Empty }

        public readonly InlineTag TagData;
        private int pos;
        private int qix;
        private string fontFace;
        private int height;
        private int width;
        [NonSerialized] private Bitmap bmp;
        [NonSerialized] private Bitmap bmpS;

        public EbTag(int pos, InlineTag tagData)
        {
            this.pos = pos;
            TagData = tagData;
        }

        public bool Structural => TagData == null;

        public override bool Numbered => Structural;

        public override int Pos { get { return pos; } set { pos = value; } }

        public override int QIX { get { return qix; } set { qix = value; } }

        public override Bitmap Image => bmp;

        public override Bitmap ImageS => bmpS;

        public override string URDisplayText => Structural ? "{" + qix + "}"
            : TagData.TagType == InlineTagTypes.Close ? "</" + TagData.Name + ">"
            : TagData.TagType == InlineTagTypes.Empty ? "<" + TagData.Name + "/>" : "<" + TagData.Name + ">";

        /// <summary>
        /// The clone has the same tag and position but no images until CreateImage runs on it.
        /// </summary>
        public override object Clone() => new EbTag(pos, TagData) { qix = qix };

        public override int CreateImage(Graphics g, string fontFace, int height, bool RTL, EditBoxOptions options)
        {
            this.fontFace = fontFace;
            this.height = height;
            using (Font f = labelFont())
                width = (int)Math.Ceiling(g.MeasureString(URDisplayText, f).Width) + 4;
            draw(options);
            return width;
        }

        public override void ReCreateImage(EditBoxOptions options)
        {
            if (bmp != null)
                draw(options);
        }

        private Font labelFont() => new Font(fontFace ?? FontFamily.GenericSansSerif.Name, Math.Max(1f, height * 0.6f), GraphicsUnit.Pixel);

        private void draw(EditBoxOptions options)
        {
            bmp?.Dispose();
            bmpS?.Dispose();
            bmp = Structural
                ? paint(options.GetColor(EditBoxColors.SpecialITagBorder), options.GetColor(EditBoxColors.SpecialITagBackground), options.GetColor(EditBoxColors.SpecialITagText))
                : paint(options.GetColor(EditBoxColors.ITagBorder), options.GetColor(EditBoxColors.ITagBackground), options.GetColor(EditBoxColors.ITagText));
            bmpS = paint(options.GetColor(EditBoxColors.SelText), options.GetColor(EditBoxColors.SelBackground), options.GetColor(EditBoxColors.SelText));
        }

        private Bitmap paint(Color border, Color back, Color text)
        {
            Bitmap b = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(b))
            using (Font f = labelFont())
            using (Brush backBrush = new SolidBrush(back))
            using (Brush textBrush = new SolidBrush(text))
            using (Pen pen = new Pen(border))
            {
                g.FillRectangle(backBrush, 0, 1, b.Width - 1, b.Height - 3);
                g.DrawRectangle(pen, 0, 1, b.Width - 1, b.Height - 3);
                g.DrawString(URDisplayText, f, textBrush, 2, (b.Height - f.Height) / 2f);
            }
            return b;
        }
    }
}
