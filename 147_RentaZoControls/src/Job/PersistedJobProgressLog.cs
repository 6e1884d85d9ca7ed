using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// The progress log lines of a persisted Task Tracker job.
	/// </summary>
	public class PersistedJobProgressLog
	{
		public class Line
		{
			public string Text;
			public ProgressLogColor Color;
		}

		public List<Line> Lines = new List<Line>();

		public PersistedJobProgressLog()
		{
		}

		public PersistedJobProgressLog(IEnumerable<JobProgressLogLine> lines)
		{
			Lines = lines.Select(l => new Line { Text = l.Text, Color = l.Color }).ToList();
		}
	}
}
