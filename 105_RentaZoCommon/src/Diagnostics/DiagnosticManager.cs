using System.Collections.Generic;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Collects the measurement results of one kind of diagnostic.
	/// </summary>
	public class DiagnosticManager<TResult>
	{
		private readonly List<TResult> results = new List<TResult>();

		public void RegisterMeasurementResult(TResult result)
		{
			lock (results)
				results.Add(result);
		}
	}
}
