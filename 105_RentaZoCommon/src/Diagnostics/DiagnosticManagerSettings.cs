namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// The settings of a DiagnosticManager measurement: its name, whether each result is traced as it
	/// comes in, and how many results are traced when it stops (written from its caller, the
	/// pre-translate and statistics controller; no part holds it).
	/// </summary>
	public class DiagnosticManagerSettings
	{
		public string Name { get; }
		public bool TraceEachResult { get; }
		public ushort ResultCount { get; }

		public DiagnosticManagerSettings(string name, bool traceEachResult, ushort resultCount)
		{
			Name = name;
			TraceEachResult = traceEachResult;
			ResultCount = resultCount;
		}
	}
}
