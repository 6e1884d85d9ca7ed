// The activation product codes (in no part of the first commit), written from TMPropertiesControl, which asks the
// activation handler for the TM server product before it offers context matching (simple / IceSpice) and reverse
// lookup. That is the feature the other parts ask for as ActivationCode.ExactMatchWithContext; with no licence the
// activator grants nothing, so the options stay off.
namespace ARC
{
	public static class ActivationKeyGenerator
	{
		public static class ProductCode
		{
			public const int eTranslationMemoryServerOnly = RentaZo.Common.Activation.ActivationCode.ExactMatchWithContext;
		}
	}
}
