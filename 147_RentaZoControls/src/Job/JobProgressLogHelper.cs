using RentaZo.Common.Job;
using RentaZo.Controls.Async;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Helps in using the job progress log.
    /// </summary>
    public static class JobProgressLogHelper
    {
        /// <summary>
        /// Indexed by the numeric value of ProgressLogColor, so the order here must follow the
        /// enum; a value outside 0 to 2 throws IndexOutOfRangeException.
        /// </summary>
        private static readonly Color[] colorMapping = new Color[] {
            Color.Black,
            Color.Blue,
            Color.Red
        };

        private static readonly System.Windows.Media.Color[] colorMappingWPF = new System.Windows.Media.Color[] {
            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("Black"),
            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("Blue"),
            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("Red")
        };

        /// <summary>
        /// Gets the drawing color (<see cref="System.Drawing.Color"/>) that corresponds to the given 
        /// job progress log color.
        /// </summary>
        public static Color GetDrawingColor(ProgressLogColor progressColor) {
            return colorMapping[(int)progressColor];
        }

        /// <summary>
        /// Gets the WPF drawing color (<see cref="System.Windows.Media.Color"/>) that corresponds to the given 
        /// job progress log color.
        /// </summary>
        public static System.Windows.Media.Color GetWPFDrawingColor(ProgressLogColor progressColor) {
            return colorMappingWPF[(int)progressColor];
        }

        /// <summary>
        /// Appends the contents of a progress log to a rich text box.
        /// </summary>
        /// <param name="progressLog">The progress log to append.</param>
        /// <param name="rtb">The rich text box to append to.</param>
        public static void AppendToRtb(IProgressLogAccessor progressLog, RichTextBox rtb) {
            // The text box Tag stores how many log lines were already appended, so each call adds
            // only the new ones; null means none yet.
            int lastIndex = (rtb.Tag == null) ? 0 : (int)rtb.Tag;
            JobProgressLogLine[] lines = null;
            lock (progressLog.GetSyncObject()) {
                var progressLogLines = progressLog.GetLines();
                // Nothing new since the last call, so the box is not touched.
                if (lastIndex == progressLogLines.Count)
                    return;
                if (progressLogLines.Count == 0)
                    return;
                lines = JobProgressFormLinePrefixTransformer.ToPrefixedLines(progressLogLines, lastIndex);
                // Stored inside the lock, so the count matches exactly the lines taken.
                rtb.Tag = progressLogLines.Count;
            }

            // Starting offset of the new text; later colouring positions are computed from it.
            int index = rtb.TextLength; // calling it later would be very expensive

            // preparing the text, this is more efficient that 
            // setting the color at every line
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lines.Length; ++i) {
                sb.AppendLine(lines[i].Text);
            }
            rtb.SelectionStart = index;
            rtb.SelectionColor = Color.Black;
            rtb.AppendText(sb.ToString());

            for (int i = 0; i < lines.Length; ++i) {
                JobProgressLogLine line = lines[i];
                if (line.Color != ProgressLogColor.Black) {
                    rtb.Select(index, line.Text.Length);
                    rtb.SelectionColor = JobProgressLogHelper.GetDrawingColor(line.Color);
                }
                // Assumes AppendLine and the text box each count a newline as one character;
                // otherwise the colour ranges drift line by line.
                index += (line.Text.Length + 1); // length of text and newline
            }
            // A start past any real text moves the caret to the end, so text typed or appended
            // later is black.
            rtb.Select(2000000000, 0);
            rtb.SelectionColor = Color.Black;
        }

        /// <summary>
        /// Places the contents of a progress log in a rich text box.
        /// </summary>
        /// <param name="progressLog">The progress log to use.</param>
        /// <param name="rtb">The rich text box to get the text.</param>
        /// <param name="scrollToEnd">If true, the text box will be scrolled to the end.</param>
        public static void SetInRtb(IProgressLogAccessor progressLog, System.Windows.Controls.RichTextBox rtb, bool scrollToEnd) {
            JobProgressLogLine[] lines = null;
            lock (progressLog.GetSyncObject()) {
                var progressLogLines = progressLog.GetLines();
                if (progressLogLines.Count == 0) {
                    // The WPF box is cleared when the log is empty, unlike the Windows Forms
                    // append, which just returns.
                    rtb.Document.Blocks.Clear();
                    return;
                }
                lines = JobProgressFormLinePrefixTransformer.ToPrefixedLines(progressLogLines, 0);
            }

            // The whole document is rebuilt on every call, which costs more as the log grows.
            rtb.Document.Blocks.Clear();
            for (int i = 0; i < lines.Length; ++i) {
                JobProgressLogLine line = lines[i];
                var par = new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(line.Text));
                par.Margin = new System.Windows.Thickness(0);
                par.Foreground = new System.Windows.Media.SolidColorBrush(JobProgressLogHelper.GetWPFDrawingColor(line.Color));
                rtb.Document.Blocks.Add(par);
            }

            if (scrollToEnd) {
                rtb.ScrollToEnd();
            }
        }
    }
}
