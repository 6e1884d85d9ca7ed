/*
 * Holds one history entry of a translation row: which parts changed, the target text, the version,
 * date and user as strings, and optionally the row as it was at that version.
 */
namespace RentaZo.CoreStructures.DocElements
{
	public class TranslationRowHistoryElement
	{
		public bool IsCommentChanged { get; private set; }
		public bool IsOtherSegStatusDataChanged { get; private set; }
		public bool IsSourceChanged { get; private set; }
		public string TargetText { get; private set; }
		public string Version { get; private set; }
		public string Date { get; private set; }
		public string User { get; private set; }
		public TranslationRow? VersionOfTranslationRow { get; private set; }

		/// <summary>
		/// Copies each argument into the matching property. The parameters share the property
		/// names, so the this. qualifier is needed to assign the properties rather than the
		/// parameters. VersionOfTranslationRow stays null when omitted.
		/// </summary>
		public TranslationRowHistoryElement(
									bool IsCommentChanged,
									bool IsOtherSegStatusDataChanged,
									bool IsSourceChanged,
									string TargetText,
									string Version,
									string Date,
									string User,
									TranslationRow? VersionOfTranslationRow = null
		) 
		{
			this.IsCommentChanged = IsCommentChanged;
			this.IsOtherSegStatusDataChanged = IsOtherSegStatusDataChanged;
			this.IsSourceChanged = IsSourceChanged; 
			this.TargetText = TargetText;
			this.Version = Version;
			this.Date = Date;
			this.User = User;
			this.VersionOfTranslationRow = VersionOfTranslationRow;
		}
	}
}
