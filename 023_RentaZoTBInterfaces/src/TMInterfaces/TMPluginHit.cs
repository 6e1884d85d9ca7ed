namespace RentaZo.TMInterfaces
{
	/// <summary>One lookup hit: the entry, its match rate (0-100) and the penalty the host takes off it.</summary>
	public class TMPluginHit
	{
		public readonly TMPluginEntry Entry;
		public readonly int MatchRate, Penalty;
		public string PluginID { get; set; }
		public string PluginName { get; set; }

		public TMPluginHit(TMPluginEntry entry, int matchRate, int penalty)
		{
			Entry = entry;
			MatchRate = matchRate;
			Penalty = penalty;
		}
	}
}
