/*
 * Buffers progress-log changes made from any thread and later writes them into a RichTextBox in
 * one CommitToRtb call. Element 0 of lines stands for the last line already shown in the box, and
 * later elements are new lines still to append. lastLineStartPosInRtb remembers where that shown
 * last line begins. Setter methods change the buffer under syncObject. CommitToRtb applies the
 * clear, the queued inserts, the last-line rewrite and the appends in that order, then resets the
 * buffer while keeping the position.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using RentaZo.Common.Job;

namespace RentaZo.Common
{
	/// <summary>
	/// A structure to update the progress form's progress log.
	/// </summary>
	internal class ProgressDelta
	{
		// RentaZo.Common.Job.JobProgressLogLine now holds a ProgressLogColor; the lines here keep the drawing colour.
		private class JobProgressLogLine
		{
			public readonly string Text;
			public readonly Color Color;
			public JobProgressLogLine(string text, Color color) { Text = text; Color = color; }
		}

		private object syncObject = new object();
		private bool changeLastLineInRtb = false;
		/// <summary>
		/// Character offset where the last line in the box starts; Reset leaves it alone so it
		/// carries over from one commit to the next.
		/// </summary>
		private int lastLineStartPosInRtb = 0;
		private void addDummyLine()
		{
			lines.Add(new JobProgressLogLine(String.Empty, Color.Black));
		}
		private List<JobProgressLogLine> lines = new List<JobProgressLogLine>();
		private List<JobProgressLogLine> linesToInsertBeforeLast = new List<JobProgressLogLine>();
		private bool resetContent = false;
		private Color? overrideColor = null;

		public ProgressDelta()
		{
			addDummyLine();
		}

		public void Reset()
		{
			overrideColor = null;
			lines.Clear();
			addDummyLine();
			changeLastLineInRtb = false;
			linesToInsertBeforeLast.Clear();
			resetContent = false;
		}

		public void SetText(string text)
		{
			SetText(text, Color.Black);
		}

		public void SetText(string text, Color color)
		{
			lock (syncObject)
			{
				this.Reset();

				// Set after Reset, since Reset clears this flag.
				resetContent = true;
				if (text != String.Empty)
				{
					this.AppendLine(text, color);
				}
			}
		}

		public void AppendLine(string text, Color color)
		{
			lock (syncObject)
			{
				lines.Add( new JobProgressLogLine(text, color) );
			}
		}

		public void AppendLine(string text)
		{
			AppendLine(text, Color.Black);
		}

		public void SetColorOfAllText(Color color)
		{
			lock (syncObject)
			{
				overrideColor = color;
			}
		}

		public void SetLastLineText(string text, Color color)
		{
			lock (syncObject)
			{
				// With only the placeholder in the list, the line being replaced is the one
				// already in the box, so the commit must rewrite it there.
				if (lines.Count == 1) changeLastLineInRtb = true;
				this.lines[this.lines.Count - 1] = new JobProgressLogLine(text, color);
			}
		}

		public void InsertLineBeforeLast(string text, Color color)
		{
			lock (syncObject)
			{
				// With no pending lines yet, the new line is queued to go into the box ahead of
				// its shown last line at commit time.
				if (lines.Count == 1)
				{
					linesToInsertBeforeLast.Add(new JobProgressLogLine(text, color));
				}
				else
				{
					this.lines.Insert(this.lines.Count - 1, new JobProgressLogLine(text, color));
				}
			}
		}

		public void CommitToRtb(RichTextBox rtb)
		{
			int originalSelStart = rtb.SelectionStart;
			int originalSelLength = rtb.SelectionLength;

			// The view follows new output only if the caret sat at the very end before the update.
			bool mustScrollToEnd = originalSelStart == rtb.TextLength;

			bool changeMade = false;
			bool resetSelection = false;

			lock (syncObject)
			{
				if (resetContent)
				{
					rtb.Clear();
					changeMade = true;
				}

				if (linesToInsertBeforeLast.Count > 0)
				{
					foreach (JobProgressLogLine line in linesToInsertBeforeLast)
					{
						rtb.Select(
							lastLineStartPosInRtb,
							0);
						rtb.SelectedText = line.Text + "\n";
						rtb.Select(
							lastLineStartPosInRtb,
							line.Text.Length + 1);
						rtb.SelectionColor = line.Color;
						// Each insert pushes the last line further down; for example, inserting
						// "ab" moves the start by 3, two letters plus the line break.
						lastLineStartPosInRtb += line.Text.Length + 1;
						changeMade = true;
					}
				}
				if (changeLastLineInRtb)
				{
					// The huge length runs the selection to the end of the text, so the whole last
					// line is replaced.
					rtb.Select(
						lastLineStartPosInRtb,
						2000000000);
					rtb.SelectedText = lines[0].Text + "\n";
					rtb.Select(
						lastLineStartPosInRtb,
						2000000000);
					rtb.SelectionColor = lines[0].Color;
					changeMade = true;
				}

				if (lines.Count > 1)
				{
					changeMade = true;

					int firstLetterOfChanges = rtb.TextLength;
					StringBuilder originalText = new StringBuilder();
					for (int i = 1; i < lines.Count; i++)
						originalText.AppendLine(lines[i].Text);
					rtb.SelectionStart = 2000000000;
					rtb.SelectionColor = Color.Black;
					rtb.AppendText(originalText.ToString());

					if (overrideColor.HasValue)
					{
						rtb.Select(0, 2000000000);
						rtb.SelectionColor = overrideColor.Value;
					}
					else
					{
						int pos = firstLetterOfChanges;

						for (int i = 1; i < lines.Count; i++)
						{
							JobProgressLogLine line = lines[i];

							if (line.Color != Color.Black)
							{
								rtb.Select(
									pos,
									line.Text.Length);
								rtb.SelectionColor = line.Color;
								resetSelection = true;
							}

							// The +1 steps over the single line-break character that follows each
							// appended line.
							pos += line.Text.Length + 1;
						}
					}
				}
				if (changeMade)
				{
					if (lines.Count > 1 || changeLastLineInRtb)
					{
						// For example, after appending "A" and "BC" to an empty box the text is
						// "A\nBC\n", length 5, so the last line "BC" starts at 5 - 2 - 1 = 2.
						lastLineStartPosInRtb = Math.Max(0, rtb.TextLength - lines[lines.Count - 1].Text.Length - 1);
					}

					this.Reset();
				}
			}

			if (mustScrollToEnd)
			{
				if (resetSelection)
				{
					// reselect but scroll to the end
					rtb.Select(2000000000, 0);
				}

				// WM_VSCROLL, SB_BOTTOM
				ProgressForm.SendMessage(new HandleRef(rtb, rtb.Handle), 277, 7, 0);
			}
			else if (changeMade)
			{
				// When the caret was not at the end, the user's earlier selection is restored so
				// their view stays where it was.
				rtb.Select(originalSelStart, originalSelLength);
				rtb.ScrollToCaret();
			}
		}
	}
}
