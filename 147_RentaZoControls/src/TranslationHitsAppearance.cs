namespace RentaZo.Controls
{
	/// <summary>
	/// Colour table of the translation hit rows (written from its callers: the hit rows of 022, 177 and 048 ask for it by
	/// hit kind, UIColorSchemeManager resets it). The rows show the compare box's colours, whatever the kind of hit.
	/// </summary>
	public class TranslationHitsAppearance
	{
		public delegate void TranslationHitsAppearanceChangedHandler();
		public static event TranslationHitsAppearanceChangedHandler TranslationHitsAppearanceChanged;

		public static EditBoxAppearanceOptions GetAppearanceForHit(string hitType)
		{
			return SegmentCompareControlAppearance.Instance;
		}

		public static void Reset()
		{
			SegmentCompareControlAppearance.Reset();
		}

		/// <summary>
		/// Notifies all instances that appearance settings are changed
		/// </summary>
		public static void SignalChange()
		{
			if (TranslationHitsAppearanceChanged != null)
				TranslationHitsAppearanceChanged();
		}
	}
}
