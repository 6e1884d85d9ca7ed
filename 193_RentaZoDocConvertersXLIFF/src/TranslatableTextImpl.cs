// The stored translation state codes that TranslationStatusWrapper converts to and from; no part holds the class.
// Each code is the number its name carries.
namespace RentaZo.DocConverters.XLIFF
{
	internal static class TranslatableTextImpl
	{
		internal const ushort TranslationState1000PreTranslated = 1000;
		internal const ushort TranslationState2000PartiallyEdited = 2000;
		internal const ushort TranslationState3000ManuallyConfirmed = 3000;
		internal const ushort TranslationState3200Reviewer1Confirmed = 3200;
		internal const ushort TranslationState4000AssembledFromFragments = 4000;
		internal const ushort TranslationState5000Proofread = 5000;
		internal const ushort TranslationState6000MachineTranslated = 6000;
		internal const ushort TranslationState7000Rejected = 7000;
	}
}
