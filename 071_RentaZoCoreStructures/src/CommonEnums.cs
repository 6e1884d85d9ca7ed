using System;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Backed by a byte; the values are stored by position, so new states must go at the end.
	/// </summary>
	[Serializable]
	public enum ChangeTrackingEnabledStates : byte
	{
		/// <summary>
		/// Не отслеживать изменения
		/// </summary>
		Off,

		/// <summary>
		/// отслеживать изменения
		/// </summary>
		On,

		/// <summary>
		/// Отключено всегда.
		/// </summary>
		/// <remarks>
		/// Следует использовать, когда запись изменений запрещена сервером.
		/// Никогда не следует отображать в интерфейсе.</remarks>
		AlwaysOff,

		/// <summary>
		/// включено всегда.
		/// </summary>
		/// <remarks>
		/// Следует использовать, когда запись изменений принудительно включена сервером.
		/// Никогда не следует отображать в интерфейсе.</remarks>
		AlwaysOn,

		// The names 120's ChangeTrackingSettingsControl gives the same stored values (its combo lists them as 0..3:
		// off by default, on by default, off, on); the compact form keeps two bits a role, so they stay aliases.
		On_Default = On,
		On_ReadOnly = AlwaysOff
	}

	/// <summary>
	/// Values take their default positions from zero, so reordering changes any stored numbers.
	/// </summary>
	public enum CommentAppliesTo
	{
		Document,
		Row,
		Source,
		Target,
		SourceRange,
		TargetRange, SourceSegment,
		// 082's SplitSegmentHelper and RowToSegmentCollectionAdapter
		TargetSegment, SourceSegmentRange, TargetSegmentRange, NonInlineComment, InlineComment, UploadNote,
		// 177's XliffExportPolicy: comments written as the unit's XLIFF note
		LocalToSegment,
		// 168's XLIFF 2 filter: a note without appliesTo is the row's
		SourceAndTarget = Row
	}

	public enum CommentCategory
	{
		Information,
		Warning,
		Error,
		/// <summary>
		/// Keeping the default setup means this value stays last so the earlier values keep their
		/// numbers.
		/// </summary>
		Other, // lets keep the default setup
		// 222's PixelLength: comments given no severity (the Other choice of the comment editor)
		NotSpecified = Other
	}

	public enum CommentOrigin
	{
		SourceFile,
		User,
		Legacy, //existing annotations which doe not have any guids (it was not yet in the spec) 
		// 022's TranslationControl: the placeholder comment it measures its comment layout with
		ExtendedTranslationControl,
		// 177's XliffImportPolicy: a comment stored without its origin
		Unknown,
		// 168's XLIFF 2 filter: the notes of the file
		Regular = SourceFile
	}

	public enum CorpusHitSources
	{
		AlignmentAuto,
		AlignmentManual,
		BiLingUnconfirmed,
		BiLingConfirmed,
		BiLingProofread,
		MonoLing,
		AlignmentCross,
		// the names the concordance hit row uses
		AlignAutom = AlignmentAuto,
		AlignManu = AlignmentManual,
		AlignCross = AlignmentCross,
		Document = MonoLing
	}

	public enum CriteriaDefinitionType
	{
		PenaltyPoints,
		NormalizedPenaltyScore,
		RuleList,
		// the names the LQA model editor uses: without penalty points the criterion counts errors by the rule list
		PenaltyPoint = PenaltyPoints,
		ErrorNumber = RuleList,
		MaximumNumberOfErrors = RuleList
	}

	public enum EditDistanceVersions
	{
		InsertedMatchesVSCurrentText,
		TranslatorVSReviewer1,
		TranslatorVSReviewer2,
		Reviewer1VSReviewer2,
		LastdeliveryVSCurrentText
	}

	public enum EntityAnalysisVersions
	{
		legacy,
		v78
	}

	public static class EntityWordTypes
	{
		#region Separators
		/// <summary>
		/// These are regex character classes meant to be built into patterns.
		/// </summary>
		public const string chClThSepNBSp = @"[\u00A0\u202F]";           //NonBreakingSpace, NarrowNonBreakingSpace
		public const string chClThSepSpace = @"[\u0020\u3000]";            //Space, IdeographicSpace
		public const string chClThSep = @"[\u0020\u3000\u00A0\u202F.,]";
		public const string chClMinus = @"[\u002D\uFE63\uFF0D\u2212]";
		public const string chClPlus = @"[\u002B\uFF0B]";
		public const string chClSign = @"[\u002D\uFE63\uFF0D\u2212\u002B\uFF0B]";
		/// <summary>
		/// Holds the same sign characters as chClSign without brackets, so they can be placed
		/// inside another character class.
		/// </summary>
		public const string chClSignChars = @"-" + "\uFE63" + "\uFF0D" + "\u2212" + @"+" + "\uFF0B";
		#endregion

		/// <summary>
		/// New structured numeric subtypes start at 32, above the older subtypes numbered 1 to 18.
		/// </summary>
		const int v78offset = 32;
		public const uint None = 0x0000;

		/// <summary>
		/// Each class is a multiple of 0x100 with subtypes below it, so subtypes from 1 to 255 can
		/// be added to a class value without clashing.
		/// </summary>
		public const uint ClsMonster = 0x0100,
				Monster1 = 1,
				Monster2 = 2,
				Monster3 = 3,
				Monster4 = 4,
				Monster5 = 5,
				Monster6 = 6;

		public const uint ClsRealNumeric = 0x0200,
				Simple1 = 1,
				Simple2 = 2,
				Simple3 = 3,
				Simple4 = 4,
				Year = 5,
				SimpleLong = 6,
				FractionDot = 7,
				FractionComma = 8,
				MinusSimple = 9,
				MinusFractionDot = 10,
				MinusFractionComma = 11,
				PlusSimple = 12,
				PlusFractionDot = 13,
				PlusFractionComma = 14,
				LongSimple4Parts = 15,
				LongSimple3Parts = 16,
				LongSimple2Parts = 17,
				AsianSimple = 18;

		//New "structured numeric" types
		public const uint SepFracNBSpDot = v78offset;
		public const uint SepFracNBSpComma = v78offset + 1;
		public const uint SepFracSpaceDot = v78offset + 2;
		public const uint SepFracSpaceComma = v78offset + 3;
		public const uint SepFracDotComma = v78offset + 4;
		public const uint SepFracCommaDot = v78offset + 5;

		public const uint ClsStructuredNumeric = 0x0300,
			SimplePairColon = 1,
			SimplePairDash = 2,
			SimplePairSlash = 3,
			ThreeDashGeneral = 4,
			ThreeSlashGeneral = 5,
			DateDash422 = 6,
			DateDash224 = 7,
			DateSlash422 = 8,
			DateSlash224 = 9,
			DateDot422 = 10,
			DateDot224 = 11,
			PlusPhone = 12;

		public const uint ClsNumericCode = 0x0400,
				MultiDotChapter = 1,
				DigitsLetter = 2;

		/// <summary>
		/// Subtype numbers here are not in declaration order, so the value counts and not the
		/// position.
		/// </summary>
		public const uint ClsIdentifier = 0x0500,
				ULettersDigits = 3,
				URL = 1,
				Email = 2;
	}

	/// <summary>
	/// Provides ID for the generators of errors- and warnings. 
	/// Each of these generators can have own code-list (E.g: QAProviderID+ code=2010: not  wellformed source xml)
	/// Use code range for extension steps. See the the type-enum for further understanding.
	/// </summary>
	public enum ErrorWarningProviderID
	{
		TagProviderID = 1,
		XmlProviderID = 2,

		QAProviderID = 3,
		FindReplaceWarningsSegmentInfoProviderID = 4,
		BilingUpdateWarningProviderID = 5,
		DocumentSyncWarningProviderID = 6,
		XliffDocProviderID = 7,
		// 022's DocumentAccessor: the spelling (Hunspell) and grammar-check warning providers
		Hunspell = 8,
		GrammarCheck = 9,
		// 022's DocumentAccessor (bilingual-update warning filter)
		DocSync_BilingSuggestion = BilingUpdateWarningProviderID,
		// 022's FilterPredicate: the markers of the rows a text filter matches
		Filtering = 10,
		// 120's FindReplaceController and ReviewDocumentConflictsChangesController: the providers above under their names
		FindAndReplace = FindReplaceWarningsSegmentInfoProviderID,
		DocSyncMarkChecker = DocumentSyncWarningProviderID,
		// 120's ResolveErrorsWarningsController: the translation memory's own warnings, which that listing skips
		TranslationMemory = 11
	}

	public enum FindMatchType
	{
		Anything, OnlyWholeWords, CompleteMatch
	}
}
