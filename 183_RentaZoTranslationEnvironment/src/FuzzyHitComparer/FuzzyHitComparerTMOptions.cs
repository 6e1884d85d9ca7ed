/*
 * Carries the flags and the rank provider that FuzzyHitComparer reads: whether empty-target hits
 * are pushed down, and whether strict sub-language matching applies. All three values are set once
 * in the constructor.
 */
namespace RentaZo.TranslationEnvironment.FuzzyHitComparer
{
	public class FuzzyHitComparerTMOptions
	{
		public FuzzyHitComparerTMOptions(bool limitTMHitsEnabled, ITMInfoProvider tMInfoProvider, bool strictSubLangMatchingTM)
		{
			this.LimitTmHitsEnabled = limitTMHitsEnabled;
			this.TMInfoProvider = tMInfoProvider;
			this.StrictSubLangMatchingTM = strictSubLangMatchingTM;
		}

		public bool LimitTmHitsEnabled { get; private set; }

		public ITMInfoProvider TMInfoProvider { get; private set; }

		public bool StrictSubLangMatchingTM { get; private set; }
	}
}
