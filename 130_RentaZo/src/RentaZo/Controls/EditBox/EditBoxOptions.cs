using System.Drawing;

namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// Options of one edit box: the formatting applied to typed text (set by name through
    /// IEditBox.SetOption) and the default colours of its colour slots.
    /// </summary>
    public class EditBoxOptions
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Superscript { get; set; }
        public bool Subscript { get; set; }

        static readonly Color[] insertion = { Color.Blue, Color.Green, Color.DarkOrange, Color.Purple, Color.Teal, Color.Brown, Color.DeepPink };
        static readonly Color[] deletion = { Color.Red, Color.DarkRed, Color.OrangeRed, Color.Crimson, Color.Maroon, Color.Firebrick, Color.IndianRed };
        static readonly Color[] highlight = { Color.Yellow, Color.LightGreen, Color.LightBlue, Color.Orange, Color.LightPink, Color.Aquamarine, Color.Khaki,
            Color.Violet, Color.LightSalmon, Color.PaleTurquoise, Color.Wheat, Color.Plum, Color.LightSteelBlue, Color.PaleGreen, Color.Gold };

        /// <summary>
        /// The default colour of a slot; numbered slots of one kind differ by their number.
        /// </summary>
        public Color GetColor(EditBoxColors ebColor)
        {
            if (ebColor >= EditBoxColors.Background0 && ebColor <= EditBoxColors.Background7)
                return SystemColors.Window;
            if (ebColor >= EditBoxColors.InsertionText1 && ebColor <= EditBoxColors.InsertionText7)
                return insertion[ebColor - EditBoxColors.InsertionText1];
            if (ebColor >= EditBoxColors.DeletionText1 && ebColor <= EditBoxColors.DeletionText7)
                return deletion[ebColor - EditBoxColors.DeletionText1];
            if (ebColor >= EditBoxColors.InsertionBackground1 && ebColor <= EditBoxColors.InsertionBackground7
                || ebColor >= EditBoxColors.DeletionBackground1 && ebColor <= EditBoxColors.DeletionBackground7)
                return SystemColors.Window;
            if (ebColor >= EditBoxColors.Highlight0 && ebColor <= EditBoxColors.Highlight14)
                return highlight[ebColor - EditBoxColors.Highlight0];
            switch (ebColor)
            {
                case EditBoxColors.FgColor: return SystemColors.Window; // the grid's plain cell background (its appearances say so)
                case EditBoxColors.Background: case EditBoxColors.Inactive: return SystemColors.Window;
                case EditBoxColors.ActiveBackground: case EditBoxColors.Active: return SystemColors.Info;
                case EditBoxColors.LabelBackground: return SystemColors.Control;
                case EditBoxColors.SelBackground: return SystemColors.Highlight;
                case EditBoxColors.SelText: return SystemColors.HighlightText;
                case EditBoxColors.HighlightGR: return Color.Blue;
                case EditBoxColors.SegPartText: return Color.Gray;
                case EditBoxColors.ITagBorder: return Color.DarkOrange;
                case EditBoxColors.ITagBackground: return Color.LightYellow;
                case EditBoxColors.ITagText: return Color.Black;
                case EditBoxColors.SpecialITagBorder: return Color.SteelBlue;
                case EditBoxColors.SpecialITagBackground: return Color.AliceBlue;
                case EditBoxColors.SpecialITagText: return Color.Black;
                case EditBoxColors.UseBackColor: return Color.Transparent;
                case EditBoxColors.Invalid: return Color.MistyRose;
                case EditBoxColors.InvalidSelected: return Color.IndianRed;
                default: return SystemColors.WindowText;
            }
        }
    }
}
