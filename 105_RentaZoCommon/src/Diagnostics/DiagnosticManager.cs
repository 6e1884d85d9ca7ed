using System.Collections.Generic;
using System.Diagnostics;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Collects the measurement results of one kind of diagnostic.
	/// </summary>
	public class DiagnosticManager<TResult>
	{
		private readonly List<TResult> results = new List<TResult>();
		private readonly DiagnosticManagerSettings settings;
		private readonly Stopwatch stopwatch = new Stopwatch();

		public DiagnosticManager()
		{
		}

		public DiagnosticManager(DiagnosticManagerSettings settings)
		{
			this.settings = settings;
		}

		/// <summary>
		/// Starts a measurement: the results of an earlier one are dropped.
		/// </summary>
		public void StartMeasurement()
		{
			lock (results)
				results.Clear();
			stopwatch.Restart();
		}

		/// <summary>
		/// Ends the measurement and traces its name, length and result count, and the first
		/// ResultCount results (all of them when writeAllResults is true).
		/// </summary>
		public void StopMeasurement(bool writeAllResults)
		{
			stopwatch.Stop();
			string name = settings?.Name ?? typeof(TResult).Name;
			List<TResult> copy;
			lock (results)
				copy = new List<TResult>(results);
			DTrace.WriteNoSwitchCheck(string.Format("{0}: {1} results in {2} ms", name, copy.Count, stopwatch.ElapsedMilliseconds), name);
			int count = writeAllResults || settings == null ? copy.Count : System.Math.Min(copy.Count, (int)settings.ResultCount);
			for (int i = 0; i < count; i++)
				DTrace.WriteNoSwitchCheck(copy[i]?.ToString(), name);
		}

		public void RegisterMeasurementResult(TResult result)
		{
			lock (results)
				results.Add(result);
			if (settings != null && settings.TraceEachResult)
				DTrace.WriteNoSwitchCheck(result?.ToString(), settings.Name);
		}
	}
}
