using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common.Job;
using System.Drawing;
using RentaZo.Controls.Async;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using RentaZo.Controls.Job;
using ProgressForm = RentaZo.Common.ProgressForm; // its SendMessage (105's; 105's ProgressDelta calls it so)

namespace RentaZo.Controls.Legacy
{
	/// <summary>
	/// Keeps track of changes in the rtbProgress.
	/// Changes can be aplied if required. Used for reducing repaints.
	/// </summary>
	class ProgressDelta
	{
		/// <summary>
		/// Store lines to update the Progress Form
		/// </summary>
		List<JobProgressLogLine> lines = new List<JobProgressLogLine>();
		List<JobProgressLogLine> linesToInsertBeforeLast = new List<JobProgressLogLine>();

		/// <summary>
		/// Track changes. When true, we can optimalize the update of lines.
		/// </summary>
		bool changeLastLineInRtb = false;

		/// <summary>
		/// Store the position of the last line start in the rtb.
		/// </summary>
		int lastLineStartPosInRtb = 0;

		/// <summary>
		/// Reset the whole content of the rtb control or TextBox.
		/// </summary>
		bool resetContent = false;

		/// <summary>
		/// To keep thread safety.
		/// </summary>
		readonly object syncRoot = new object();

		/// <summary>
		/// Creates new instance and reset the delta data.
		/// </summary>
		public ProgressDelta()
		{
			// The list always starts with a placeholder at index 0 that stands for the status line
			// already shown in the rtb; later entries are new lines to append.
			this.addDummyLine();
		}

		/// <summary>
		/// Reset all tracked data.
		/// </summary>
		public void Reset()
		{
			// Clear, then re-add the placeholder, so lines[0] keeps meaning the status line on
			// screen and lines is never empty.
			this.lines.Clear();
			this.addDummyLine();
			this.changeLastLineInRtb = false;
			this.linesToInsertBeforeLast.Clear();
			this.resetContent = false;
		}


		private void addDummyLine()
		{
			this.lines.Add(new JobProgressLogLine("", ProgressLogColor.Black));
		}


		/// <summary>
		/// Set the whole content of the log window
		/// </summary>
		public void SetText(string text)
		{
			SetText(text, ProgressLogColor.Black);
		}

		/// <summary>
		/// Set the whole content of the log window
		/// </summary>
		public void SetText(string text, ProgressLogColor color)
		{
			lock (syncRoot)
			{
				this.Reset();
				this.resetContent = true;
				// An empty text leaves only the placeholder, so the reset clears the box and adds
				// nothing.
				if (text != string.Empty)
				{
					this.AppendLine(text, color);
				}
			}
		}

		/// <summary>
		/// Appends a new line and makes it to last one.
		/// </summary>
		public void AppendLine(string text, ProgressLogColor color)
		{
			lock (syncRoot)
			{
				this.lines.Add(new JobProgressLogLine(text, color));
			}
		}

		/// <summary>
		/// Appends a new line and makes it to last one.
		/// </summary>
		public void AppendLine(string text)
		{
			AppendLine(text, ProgressLogColor.Black);
		}

		/// <summary>
		/// Set the text value of the last line when updating values.
		/// </summary>
		/// <param name="text"></param>
		public void SetLastLineText(string text, ProgressLogColor color)
		{
			lock (syncRoot)
			{
				// Only the placeholder is present, so the last line is the one already in the rtb
				// and it must be rewritten in place at commit. Otherwise the last line is still
				// pending and replacing the list entry is enough.
				if (this.lines.Count == 1)
					this.changeLastLineInRtb = true;
				this.lines[this.lines.Count - 1] = new JobProgressLogLine(text, color);
			}
		}

		/// <summary>
		/// Inserts a line just before the last line (the 'progress' line).
		/// </summary>
		/// <param name="text"></param>
		public void InsertLineBeforeLast(string text, ProgressLogColor color)
		{
			lock (syncRoot)
			{
				// The status line is already in the rtb, so the new line is queued for insertion
				// at lastLineStartPosInRtb instead of going into the list.
				if (this.lines.Count == 1)
				{
					this.linesToInsertBeforeLast.Add(new JobProgressLogLine(text, color));
					return;
				}

				// Keeps the pending last line at the end of the list, so it stays the status line.
				this.lines.Insert(this.lines.Count - 1, new JobProgressLogLine(text, color));
			}
		}

		/// <summary>
		/// Take all tracked changes and show them in the rtb. Then reset the Delta.
		/// </summary>
		/// <param name="rtb"></param>
		public void CommitToRtb(RichTextBox rtb)
		{
			int oldSelectionStart;
			int oldSelectionLength;
			bool wasAtEnd;
			bool changed = false;
			bool anythingNotBlack = false;

			oldSelectionStart = rtb.SelectionStart;
			oldSelectionLength = rtb.SelectionLength;
			// Taken before any edit, because inserting text moves the caret and changes
			// TextLength.
			wasAtEnd = (oldSelectionStart == rtb.TextLength);

			lock (syncRoot)
			{
				JobProgressLogLine[] linesWithPrefixOnly =
					JobProgressFormLinePrefixTransformer.ToPrefixedLines(this.lines, 0);

				JobProgressLogLine[] newLinesWithPrefixOnly =
					JobProgressFormLinePrefixTransformer.ToPrefixedLines(this.linesToInsertBeforeLast, 0);

				if (resetContent)
				{
					rtb.Clear();
					changed = true;
				}

				if (newLinesWithPrefixOnly.Length > 0)
				{
					foreach (JobProgressLogLine l in newLinesWithPrefixOnly)
					{
						// Each queued line goes in just above the status line, and the start is
						// then moved past it. For example, start 40 and text "abc" gives 44.
						rtb.Select(lastLineStartPosInRtb, 0);
						rtb.SelectedText = l.Text + "\n";
						rtb.Select(lastLineStartPosInRtb, l.Text.Length + 1);
						rtb.SelectionColor = JobProgressLogHelper.GetDrawingColor(l.Color);
						lastLineStartPosInRtb = lastLineStartPosInRtb + l.Text.Length + 1;
						changed = true;
					}
				}
				if (changeLastLineInRtb)
				{
					// The length runs past the end of the text, which selects everything from the
					// status line start to the end.
					rtb.Select(lastLineStartPosInRtb, 2000000000);
					rtb.SelectedText = linesWithPrefixOnly[0].Text + "\n";
					rtb.Select(lastLineStartPosInRtb, 2000000000);
					rtb.SelectionColor = JobProgressLogHelper.GetDrawingColor(linesWithPrefixOnly[0].Color);
					changed = true;
				}

				if (linesWithPrefixOnly.Length > 1)
				{
					changed = true;
					int newTextPos = rtb.TextLength;
					StringBuilder newText = new StringBuilder();
					for (int i = 1; i < linesWithPrefixOnly.Length; i++)
						newText.AppendLine(linesWithPrefixOnly[i].Text);

					// Puts the caret at the end so that the appended text starts out black. Only
					// non-black lines are recoloured below.
					rtb.SelectionStart = 2000000000;
					rtb.SelectionColor = Color.Black;
					rtb.AppendText(newText.ToString());

					int lineCountPos = newTextPos;
					for (int i = 1; i < linesWithPrefixOnly.Length; i++)
					{
						JobProgressLogLine l = linesWithPrefixOnly[i];

						if (l.Color != ProgressLogColor.Black)
						{
							rtb.Select(lineCountPos, l.Text.Length);
							rtb.SelectionColor = JobProgressLogHelper.GetDrawingColor(l.Color);
							anythingNotBlack = true;
						}

						// Moves past the line text and its one-character break.
						lineCountPos += l.Text.Length + 1;
					}
				}

				if (changed)
				{
					if (linesWithPrefixOnly.Length > 1 || changeLastLineInRtb)
						lastLineStartPosInRtb = Math.Max(0, rtb.TextLength - linesWithPrefixOnly[linesWithPrefixOnly.Length - 1].Text.Length - 1);


					// Clears the pending changes only when something was written.
					this.Reset();
				}
			}

			if (wasAtEnd)
			{
				// we keep the position at the end of the control

				if (anythingNotBlack)
				{
					rtb.Select(2000000000, 0);
				}

				// scroll from external callers are ignored, so we send these
#pragma warning disable SecurityIntelliSenseCS // MS Security rules violation
				ProgressForm.SendMessage(new HandleRef(rtb, rtb.Handle), 0x115, 7, 0);
#pragma warning restore SecurityIntelliSenseCS // MS Security rules violation
			}
			else if (changed)
			{
				// Restores the saved selection and scrolls it into view when the user was not
				// at the end.
				rtb.Select(oldSelectionStart, oldSelectionLength);
				rtb.ScrollToCaret();
			}
		}
	}
}
