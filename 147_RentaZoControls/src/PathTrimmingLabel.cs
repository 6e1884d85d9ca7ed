/*
 * A Label that shows its Path property shortened to fit inside its horizontal padding. The trimmed
 * text is recomputed from the current width and font on every read of Text.
 */
using System.Windows.Forms;

namespace RentaZo.Controls
{
    public class PathTrimmingLabel : Label
    {
        string path;

        public PathTrimmingLabel()
        {
            // These settings keep '&' in paths literal and stop Label's own ellipsis from
            // competing with PathTrimming.
            UseMnemonic = false;
            AutoEllipsis = false;
        }

        public string Path
        {
            get => path;
            set
            {
                if (path == value)
                    return;
                path = value;
                // Text is derived from Path, so raising TextChanged here is what tells the label
                // its displayed text changed.
                OnTextChanged(new System.EventArgs());
            }
        }

        public override string Text
        {
            get
            {
                if (Path != null)
                {
                    return PathTrimming.GetTrimmedPath(
                        Path,
                        Width - Padding.Left - Padding.Right,
                        wm);
                }
                else
                    return "";
            }
        }

        double wm(string t) => TextRenderer.MeasureText(t, Font).Width;
    }
}
