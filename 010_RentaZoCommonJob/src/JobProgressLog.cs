/*
 * Serializable list of coloured log lines for a job. Each public change or copy takes a private
 * lock. The IProgressLogAccessor members hand out that lock object and the live list, so outside
 * code can lock and work on the list directly. Clone builds a separate log whose line objects are
 * new copies.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common.Job
{
	[Serializable]
	public class JobProgressLog : IProgressLogAccessor
	{
		public void Reset()
		{
			lock (syncObject)
			{
				lines.Clear();
			}
		}

		public IEnumerable<JobProgressLogLine> GetLines()
		{
			lock (syncObject)
			{
				// Returns a copy taken under the lock, so callers can enumerate it while other
				// threads keep appending.
				return new List<JobProgressLogLine>(lines);
			}
		}

		public void Append(string text, ProgressLogColor color)
		{
			lock (syncObject)
			{
				lines.Add(new JobProgressLogLine(text, color));
			}
		}

		public void Append(string text)
		{
			Append(text, ProgressLogColor.Black);
		}

		public void AppendMany(IEnumerable<JobProgressLogLine> lines)
		{
			lock (syncObject)
			{
				this.lines.AddRange(lines);
			}
		}

		public int LogLineCount
		{
			get { return lines.Count; }
		}

#region IProgressLogAccessor Members

		object IProgressLogAccessor.GetSyncObject()
		{
			return syncObject;
		}

		List<JobProgressLogLine> IProgressLogAccessor.GetLines()
		{
			// Exposes the live list rather than a copy; code using it should hold the object from
			// GetSyncObject while it reads or changes the list.
			return lines;
		}

#endregion

		private List<JobProgressLogLine> lines = new List<JobProgressLogLine>();
		private readonly object syncObject = new object();

		public JobProgressLog Clone()
		{
			var copy = new JobProgressLog();
			lock (syncObject)
			{
				foreach (JobProgressLogLine jobProgressLogLine in this.lines)
				{
					// Copies are built under the source's lock only; the new log is not yet
					// visible to other threads.
					copy.lines.Add(new JobProgressLogLine(jobProgressLogLine.Text, jobProgressLogLine.Color));
				}
			}
			return copy;
		}
	}

	[Serializable]
	public class JobProgressLogLine
	{
		public readonly ProgressLogColor Color;
		public readonly string Text;

		public JobProgressLogLine(string text, ProgressLogColor color)
		{
			// Strips carriage returns, so "a\r\nb" is stored as "a\nb"; a null text throws here.
			Text = text.Replace("\r", "");
			Color = color;
		}
	}
}
