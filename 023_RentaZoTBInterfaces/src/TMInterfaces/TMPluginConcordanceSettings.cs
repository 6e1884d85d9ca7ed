namespace RentaZo.TMInterfaces
{
	/// <summary>How a concordance search runs: on the target side or the source side, and how many items at most.</summary>
	public class TMPluginConcordanceSettings
	{
		public bool TargetSideSearch { get; set; }
		public int Limit { get; set; }
	}
}
