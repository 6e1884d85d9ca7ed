/*
 * Times a sequence of named phases on one running stopwatch, recording the start offset of each
 * phase in milliseconds and whether the last phase ended by timeout or failure. Callers use
 * StartNew or Create, then StartPhase for each later phase, then one of the Stop methods, and
 * finally GetTimesAsString for the total and per-phase durations.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Common.Diagnostics
{
	public class MultiPhaseStopwatch
	{
		private readonly Stopwatch stopwatch = new Stopwatch();
		/// <summary>
		/// Each item is a phase label and its start offset. A phase's length is the next item's
		/// offset, or the current elapsed time for the last item.
		/// </summary>
		private readonly List<(string label, long ellapsesInMs)> ellapsesInMs = new List<(string label, long ellapsesInMs)>();
		private bool lastPhaseTimedOut;
		private bool lastPhaseFailed;

		public static MultiPhaseStopwatch StartNew(string labelOfFirstPhase)
		{
			MultiPhaseStopwatch newMpsw = new MultiPhaseStopwatch();
			newMpsw.ellapsesInMs.Add((labelOfFirstPhase, 0L));
			newMpsw.stopwatch.Start();
			return newMpsw;
		}

		public static MultiPhaseStopwatch Create()
		{
			return new MultiPhaseStopwatch();
		}

		/// <summary>
		/// Called after Stop, this resumes the watch, so the stopped interval is not counted in any
		/// phase.
		/// </summary>
		public void StartPhase(string label)
		{
			ellapsesInMs.Add((label, stopwatch.ElapsedMilliseconds));
			stopwatch.Start();
		}

		public void Stop()
		{
			stopwatch.Stop();
		}

		public void StopWithTimeoutResult()
		{
			stopwatch.Stop();
			lastPhaseTimedOut = true;
		}

		public void StopWithFailedResult()
		{
			stopwatch.Stop();
			lastPhaseFailed = true;
		}

		public long ElapsedMilliseconds => stopwatch.ElapsedMilliseconds;

		public TimeSpan Elapsed => stopwatch.Elapsed;

		public string GetTimesAsString()
		{
			StringBuilder result = new StringBuilder();
			result.Append(stopwatch.ElapsedMilliseconds);
			if (lastPhaseTimedOut)
				result.Append(" (timed out)");
			if (lastPhaseFailed)
				result.Append(" (failed)");
			result.Append(" [");
			for (int i = 1; i <= ellapsesInMs.Count(); i++)
			{
				if (i > 1)
					result.Append(", ");
				result.Append(ellapsesInMs[i - 1].label);
				result.Append(": ");
				// Example: StartNew("a"), StartPhase("b") at 100 ms and Stop at 250 ms give "250
				// [a: 100, b: 150]".
				result.Append(((i < ellapsesInMs.Count()) ? ellapsesInMs[i].ellapsesInMs : stopwatch.ElapsedMilliseconds) - ellapsesInMs[i - 1].ellapsesInMs);
				if (i == ellapsesInMs.Count() && lastPhaseTimedOut)
					result.Append(" (timed out)");
			}
			result.Append("]");
			return result.ToString();
		}
	}
}
