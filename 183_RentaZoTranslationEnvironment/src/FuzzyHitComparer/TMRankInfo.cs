/*
 * Holds a TM's primary and master flags, which are set only through Create; note that Create takes
 * primary before master.
 */
namespace RentaZo.TranslationEnvironment.FuzzyHitComparer
{
	public class TMRankInfo
	{
		public bool IsPrimary { get; private set; }

		public bool IsMaster { get; private set; }

		public static TMRankInfo Create(bool isPrimary, bool isMaster)
		{
			return new TMRankInfo() { IsPrimary = isPrimary, IsMaster = isMaster };
		}
	}
}
