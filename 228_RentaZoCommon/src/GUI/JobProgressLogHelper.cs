using RentaZo.Common.Job;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Common.GUI
{
    public static class JobProgressLogHelper
    {
        /// <summary>
        /// Indexed by the numeric value of ProgressLogColor, so the enum values must stay 0, 1, 2
        /// in this order.
        /// </summary>
        static readonly Color[] colorMapping =
        {
            Color.Black,
            Color.Blue,
            Color.Red,
        };

		public static Color GetDrawingColor(ProgressLogColor progressColor)
		{
			return colorMapping[(int)progressColor];
		}

        /// <summary>
        /// appends new lines to specified RichTextBox, also preserving colors.
        /// Call this function not-so-often, this call might be slow.
        /// </summary>
        public static void AppendToRtb(IProgressLogAccessor progressLog, RichTextBox rtb)
        {
            // rtb.Tag holds how many log lines the box already shows; any other box using Tag for
            // something else breaks the cast.
            int linesToCopyInRtb = (rtb.Tag == null) ? 0 : (int)rtb.Tag;

			// three cases:
			// 1. progresLog has new lines since last call - add them to end ( after loop )
			// 2. no new lines, so don't do anything
			// 3. progressLog has fewer lines than rtb.Tag, take its line count as the starting point ( before loop )
			JobProgressLogLine[] linesToAdd = null;
			lock (progressLog.GetSyncObject()) {
				List<JobProgressLogLine> lines = progressLog.GetLines();
				if (linesToCopyInRtb == lines.Count) {
					// case 2
					return;
				}
				if (lines.Count == 0) {
					// case 2
					return;
				}
				if (lines.Count < linesToCopyInRtb) {
					// case 3
					linesToCopyInRtb = lines.Count;
				}

				// create array of new lines
				{
					// Lines are copied under the lock, and the slower text building and colouring
					// run after it is released.
					linesToAdd = new JobProgressLogLine[lines.Count - linesToCopyInRtb];
					int i = 0;
					for (int s = linesToCopyInRtb; s < lines.Count; s++) {
						linesToAdd[i++] = lines[s];
					}
				}

				rtb.Tag = lines.Count; // mark how many lines already in rtb
			}

			int toAppend = rtb.TextLength;

			StringBuilder newTexts = new StringBuilder();
			for (int i = 0; i < linesToAdd.Length; i++) {
				newTexts.AppendLine(linesToAdd[i].Text);
			}

		// Colours are applied after appending by selecting each line range; each line takes its
		// text length plus one character, because the rich text box stores a line break as a
		// single character.
		rtb.SelectionStart = toAppend;
		rtb.SelectionColor = Color.Black;
		rtb.AppendText(newTexts.ToString());

		int iLocation = toAppend;
		for (int b = 0; b < linesToAdd.Length; b++) {
			JobProgressLogLine lineToAdd = linesToAdd[b];
			if (lineToAdd.Color != ProgressLogColor.Black) {
				rtb.Select(iLocation, lineToAdd.Text.Length);
				rtb.SelectionColor = GetDrawingColor( lineToAdd.Color );
			}
			iLocation += lineToAdd.Text.Length + 1;
		}

		// Selects past the end so the caret sits after the text and later typing or appending
		// starts in black.
		rtb.Select(2000000000, 0);
		rtb.SelectionColor = Color.Black;
        }

        /// <summary>
        /// sets whole content of RTB, including progress colors
        /// </summary>
        public static void SetInRtb(IProgressLogAccessor progressLog, RichTextBox rtb)
        {
			// lines copied here, because .ToString() is very heavy
			// so we don't want a lock, but we neeed a copy
			JobProgressLogLine[] logLines = null;
			lock (progressLog.GetSyncObject()) {
				List<JobProgressLogLine> lines = progressLog.GetLines();
				if (lines.Count == 0) {
					rtb.Text = String.Empty;
					return;
				}
				// Copy so the heavy text building runs outside the lock.
				logLines = lines.ToArray();	// copy
			}

			StringBuilder newTexts = new StringBuilder();
			foreach (JobProgressLogLine l in logLines) {
				newTexts.AppendLine(l.Text);
			}
			rtb.Text = newTexts.ToString();
			
			int idx = 0;
			for (int i = 0; i < logLines.Length; i++) {
				JobProgressLogLine line = logLines[i];

				if (line.Color != ProgressLogColor.Black) {
					rtb.Select(idx, line.Text.Length);
					rtb.SelectionColor = GetDrawingColor(line.Color);
				}

				idx += line.Text.Length + 1;
			}

			rtb.Select(2000000000, 0);
			rtb.SelectionColor = Color.Black;
        }
    }
}
