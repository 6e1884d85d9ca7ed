using RentaZo.Languages;

namespace RentaZo.Common
{
	/// <summary>
	/// The open project's source and target languages as the old grid's rich text boxes and
	/// RichTextAdapter read them: right-to-left and CJK flags per side. Written from those callers
	/// (no part holds it); whoever opens a project sets the two languages.
	/// </summary>
	public static class ProjectLanguageInfo
	{
		public static Language SourceLanguage { get; set; }
		public static Language TargetLanguage { get; set; }

		public static bool RTLSource => isRtl(SourceLanguage);
		public static bool RTLTarget => isRtl(TargetLanguage);

		public static CCJKLanguage CCJKSourceLang => ccjkOf(SourceLanguage);
		public static CCJKLanguage CCJKTargetLang => ccjkOf(TargetLanguage);

		public static bool CCJKSource => CCJKSourceLang != CCJKLanguage.None;
		public static bool CCJKTarget => CCJKTargetLang != CCJKLanguage.None;

		private static bool isRtl(Language l)
		{
			return l != null && LanguageData.IsRTL(l);
		}

		private static CCJKLanguage ccjkOf(Language l)
		{
			if (l == null || !LanguageData.IsCCJK(l))
				return CCJKLanguage.None;
			switch (l.LangCode.Split('-')[0])
			{
				case "jpn": return CCJKLanguage.Japanese;
				case "kor": return CCJKLanguage.Korean;
				default: return CCJKLanguage.Chinese;
			}
		}
	}

	/// <summary>
	/// The CJK language of an edit box's side (the old grid's rich text box picks its fonts and
	/// input handling by it).
	/// </summary>
	public enum CCJKLanguage
	{
		None,
		Chinese,
		Japanese,
		Korean,
		// The names 108's FormattingHelper uses.
		Cht = Chinese,
		Ja = Japanese,
		Ko = Korean
	}
}
