using Bridarix.Utils;

namespace RentaZo.Project
{
	/// <summary>
	/// The other half of TranslationViewDisplayedRecord (in no part), written from its callers (its 12-argument
	/// constructor, ViewsProjectSettingsControl): a view row with the hand-off status of each role; a view has no topic.
	/// </summary>
	public partial class TranslationViewDisplayedRecord
	{
		public TranslationViewDisplayedRecord(
			string name,
			int segmentNumber,
			double statusConfirmedPercent,
			double rev1ConfirmedPercent,
			double rev2ConfirmedPercent,
			TimeStamp deadline,
			string translator,
			byte translatorHoStatus,
			string reviewer1,
			byte reviewer1HoStatus,
			string reviewer2,
			byte reviewer2HoStatus,
			TimeStamp lastChanged,
			string targetLanguage,
			ProjectTranslationDocumentInfo[] translationViewInfos)
			: base(name, segmentNumber, statusConfirmedPercent, rev1ConfirmedPercent, rev2ConfirmedPercent, deadline,
				translator, translatorHoStatus, reviewer1, reviewer1HoStatus, reviewer2, reviewer2HoStatus,
				lastChanged, targetLanguage, false, translationViewInfos)
		{
		}
	}
}
