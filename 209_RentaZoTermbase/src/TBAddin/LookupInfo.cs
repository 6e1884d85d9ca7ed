/*
 * Holds one lookup's language pair, segment and lookup session id in readonly fields, which the
 * constructor sets once and nothing can reassign afterwards.
 */
using RentaZo.TBInterfaces;
using RentaZo.Common;
using RentaZo.Addins.Common.Framework;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;


namespace RentaZo.Termbase.TBAddin
{
	public class LookupInfo
	{
		public readonly LanguagePair LanguagePair;
		public readonly Segment Segment;
		public readonly int LookupSessionId;

		public LookupInfo( LanguagePair lp, Segment s, int lookupSessionId )
		{
			LanguagePair = lp;
			Segment = s;
			LookupSessionId = lookupSessionId;
		}
	}
}
