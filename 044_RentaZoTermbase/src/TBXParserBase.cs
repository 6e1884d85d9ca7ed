/*
 * Provides the shared machinery for TBX termbase importers: subclasses supply preparation, parsing
 * and element reading, and the base class interprets meta elements, builds per-level field
 * definitions and reports problems. ReadMeta switches on ReadContent. When it is false,
 * CheckSimpleMeta and CheckGroupMeta validate each meta value against xcsMetaDefinitions, fill the
 * entry-, language- and term-level definition dictionaries and record rejected element positions
 * in elementPositionsToSkip. When it is true, the subclass's ReadSimpleMeta and ReadGroupMeta read
 * the values, and the Handle*LevelMeta methods store them on entries, language items and terms.
 * GetLanguagesAndMetaDefinitions turns the collected definitions and language codes into the tuple
 * shape that Prepare returns. Every warning goes through LogWarningMessage to JobInfo and
 * RecordedWarnings, and the counters feed the LogWarnings summary.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.TBX;
using Bridarix.Utils.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.Termbase
{
	public abstract class TBXParserBase
	{
		/// <summary>
		/// Backing fields for the three validation error counts. They are written only through the
		/// properties below, whose setters store 0 unless Version matches the TBX variant the count
		/// belongs to.
		/// </summary>
		private int _xcsDTDErrorCount;
		private int _xsdErrorCount;
		private int _tbxDTDErrorCount;

		/// <summary>
		/// Returns the same tuple shape as GetLanguagesAndMetaDefinitions: distinct three-letter
		/// language codes, their options and the meta definitions for the termbase.
		/// </summary>
		public abstract (HashSet<string> langs, List<TBLangOptions> langOptions, TBMetaDefinitionData metaDefinitionData) Prepare(bool useExistingTB,
			string tempFilesPath, bool suppressValidation);

		/// <summary>
		/// Reads the item passed to the importer.
		/// </summary>
		public abstract void Parse();


		/// <summary>
		/// Checks the source TBX based on the given ImportOptions
		/// </summary>
		protected abstract void CheckTBX();

		#region Read methods
		/// <summary>
		/// Reads the imported TB file (all <termEntry> elements)
		/// </summary>
		protected abstract void ReadTermEntries();

		/// <summary>
		/// Reads a TB entry from the TBX File
		/// </summary>
		protected abstract void ReadEntry();

		/// <summary>
		/// Called by CheckSimpleMeta when the key "{element local name}_{type attribute}" is absent
		/// from xcsMetaDefinitions; the override decides how that element is reported or skipped.
		/// </summary>
		protected abstract void HandleMissingXCSDefinition(MetaInfo metaInfo, string metaDefinitionTypeAndName);

		/// <summary>
		/// Called from ReadMeta and ReadGroupMeta in the read pass, with element being the entry,
		/// language item or term being filled. ReadGroupMeta does not call Reader.Read after it, so
		/// an override must leave the reader on the node that follows the meta element.
		/// </summary>
		protected abstract void ReadSimpleMeta(MetaValueLevel level, object element);

		/// <summary>
		/// Supplies the tag name inserted into the MissingDescripLevel warning for the given level.
		/// </summary>
		protected abstract string GetMetaLevelTagName(MetaValueLevel level);

		protected abstract bool ReadLang(TBEntry entry);

		protected abstract void ReadTerm(TBItem langItem);

		protected abstract void ReadMetas(object element, MetaValueLevel level);

		protected abstract void ReadTBX(XmlReaderSettings settings, bool collectLangCodes);
		#endregion

		/// <summary>
		/// Retrieves the number of errors encountered while validating against
		/// the XCS DTD (only available in TBX resource bundle V2)
		/// </summary>
		public int XcsDTDErrorCount
		{
			get => _xcsDTDErrorCount;
			// The value is kept only when Version is V2 at the time of assignment; a later change
			// of Version does not recompute the stored count, so Version must be set before
			// counting starts.
			protected set => _xcsDTDErrorCount = Version == TBXParserVersion.V2 ? value : 0;
		}

		/// <summary>
		/// Retrieves the number of errors encountered while validating against
		/// the TBX DTD (only available in TBX resource bundle V2)
		/// </summary>
		public int TbxDTDErrorCount
		{
			get => _tbxDTDErrorCount;
			protected set => _tbxDTDErrorCount = Version == TBXParserVersion.V2 ? value : 0;
		}

		/// <summary>
		/// Retrieves the number of errors encountered while validating against
		/// the TBX schema (only available in TBX resource bundle V3)
		/// </summary>
		public int XsdErrorCount
		{
			get => _xsdErrorCount;
			// Same rule as the V2 counts, but kept only for V3.
			protected set => _xsdErrorCount = Version == TBXParserVersion.V3 ? value : 0;
		}

		/// <summary>
		/// Every counter from here down except EntryCountInTBX appears in the LogWarnings summary
		/// when above zero; most of them are incremented in this class next to the matching
		/// LogWarningMessage call.
		/// </summary>
		public int BuiltInMetaNameCollisionCount { get; protected set; }

		public int MissingLanguageCount { get; protected set; }

		public int MetaNameCollisionCount { get; protected set; }

		public int MissingXCSDefinitionCount { get; protected set; }

		public int DifferentXCSDefCount { get; protected set; }

		public int MissingImageFileCount { get; protected set; }

		public int MissingTargetAttributeCount { get; protected set; }

		public int InvalidFloatFormatCount { get; protected set; }

		public int InvalidIntegerVectorFormatCount { get; protected set; }

		public int InvalidIntegerFormatCount { get; protected set; }

		public int InvalidBoolFormatCount { get; protected set; }

		public int InvalidDateFormatCount { get; protected set; }

		public int UndefinedPicklistValueCount { get; protected set; }

		public int InvalidPicklistValueImportedAsStringCount { get; protected set; }

		public int MissingDescripLevelCount { get; protected set; }

		public int LongFieldValueCount { get; protected set; }
		/// <summary>
		/// Not part of the warning summary.
		/// </summary>
		public int EntryCountInTBX { get; protected set; }

		/// <summary>
		/// Exposes the langCodes list instance itself, so callers see codes the parser adds later.
		/// </summary>
		public List<string> LangCodes => langCodes;

		/// <summary>
		/// Decides which of the DTD/XSD error-count setters keep their values.
		/// </summary>
		public TBXParserVersion Version { get; set; }

		/// <summary>
		/// Single cursor shared by every read and check method. When it is null, the ActualNode*
		/// helpers return false, ReadMetaValue returns an empty string and ExtractMetaInfo throws.
		/// </summary>
		protected XmlReader Reader { get; set; }

		protected JobInfo JobInfo { get; }

		/// <summary>
		/// Callback for finished entries; the constructor rejects null.
		/// </summary>
		protected Action<TBEntry> AddEntry { get; }

		/// <summary>
		/// Selects the path in ReadMeta: false runs the checks that build definitions, true reads
		/// values into objects.
		/// </summary>
		protected bool ReadContent { get; set; }

		protected string DefaultAuthorInfo { get; }

		protected bool UseExistingTB { get; }

		protected TBXImportOptions ImportOptions { get; }

		/// <summary>
		/// Seeded by the constructor so a warning header already written elsewhere is not repeated;
		/// LogWarning sets it after writing the header.
		/// </summary>
		protected bool WarningHeaderLogged { get; set; }

		/// <summary>
		/// When true, HandleEntryLevelMeta also processes entry-level metas that have no definition
		/// and appends them to the entry note as "name: value" lines.
		/// </summary>
		protected bool SaveUnknownEntryLevelMetasAsNotes { get; }

		protected bool AddTBXLanguages { get; set; }

		protected string TBXFilePath { get; set; }

		protected bool SuppressValidation { get; set; }

		/// <summary>
		/// Elements with these names are skipped together with their whole subtree by ReadMeta.
		/// </summary>
		protected readonly List<string> skippedMetaNames = new List<string>() { "transacGrp", "note" };

		/// <summary>
		/// Leaf meta elements whose text is the value; matched against either Reader.Name or
		/// Reader.LocalName in ReadMeta and CheckGroupMeta.
		/// </summary>
		protected readonly List<string> simpleMetaNames = new List<string>() { "termNote", "descrip", "descripNote", "admin", "adminNote", "ref", "xref" };

		/// <summary>
		/// Container elements whose child metas are walked by CheckGroupMeta or ReadGroupMeta.
		/// </summary>
		protected readonly List<string> groupMetaNames = new List<string>() { "descripGrp", "termNoteGrp", "adminGrp" };

		/// <summary>
		/// XCS definitions keyed "{element local name}_{type}", for example
		/// "termNote_partOfSpeech", optionally followed by the scope suffix that
		/// ExtractPrefixAndSuffix splits off.
		/// </summary>
		protected Dictionary<string, XCSMetaDefinition> xcsMetaDefinitions = new Dictionary<string, XCSMetaDefinition>();

		protected List<string> langCodes = new List<string>();

		/// <summary>
		/// Positions of elements rejected by the check pass, each formatted "line#position", for
		/// example "12#5".
		/// </summary>
		protected List<string> elementPositionsToSkip = new List<string>();

		/// <summary>
		/// Built-in definitions collected by CheckBuiltInMetas; they seed the TBMetaDefinitionData
		/// built in GetLanguagesAndMetaDefinitions.
		/// </summary>
		protected readonly List<TBMetaDefinition> builtInMetaDefinitions = new List<TBMetaDefinition>();

		/// <summary>
		/// Definitions per level keyed by meta name, filled by the Init* methods, the check pass
		/// and AddMissingXCSMetaDefinitions, and read by the Handle*LevelMeta methods and
		/// GetLanguagesAndMetaDefinitions.
		/// </summary>
		protected readonly Dictionary<string, MetaDefinition> entryLevelTBMetaDefinitions = new Dictionary<string, MetaDefinition>();

		protected readonly Dictionary<string, MetaDefinition> langLevelTBMetaDefinitions = new Dictionary<string, MetaDefinition>();

		protected readonly Dictionary<string, MetaDefinition> termLevelTBMetaDefinitions = new Dictionary<string, MetaDefinition>();

		/// <summary>
		/// Maps a definition name to the name used in the termbase: "X" to "X_2" after a built-in
		/// collision, or a stored key to a differently-cased built-in name in
		/// GetMetaDefinitionIgnoreCase.
		/// </summary>
		protected readonly Dictionary<string, string> metaNameMappings = new Dictionary<string, string>();

		/// <summary>
		/// Entries are "name#Scope", for example "Note#EntryLevel"; definitions matching one are
		/// excluded from the output definitions and from AddMissingXCSMetaDefinitions.
		/// </summary>
		protected readonly List<string> builtInMetaNames = new List<string>();

		/// <summary>
		/// Names of fields checked against the case-sense and partial-match value sets, each stored
		/// as "name#level".
		/// </summary>
		protected readonly List<string> caseSenseMetaNames = new List<string>();

		protected readonly List<string> partialMatchMetaNames = new List<string>();

		/// <summary>
		/// If this is non-empty and at most one language code is known,
		/// GetLanguagesAndMetaDefinitions throws.
		/// </summary>
		protected readonly List<string> unknownLangCodes = new List<string>();

		/// <summary>
		/// Ignores whitespace and DTDs and has no XmlResolver, so readers built from it do not
		/// fetch external resources.
		/// </summary>
		protected XmlReaderSettings DefaultReaderSettings { get; } = new XmlReaderSettings() { IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

		/// <summary>
		/// Each LogWarningMessage call adds its localization key and arguments here, in addition to
		/// the JobInfo log.
		/// </summary>
		public TBImportWarnings RecordedWarnings { get; } = new TBImportWarnings();

		/// <summary>
		/// Appended to a picklist field name to form the text field that receives values outside
		/// the list, for example "Status" becomes "Status (Text)".
		/// </summary>
		protected readonly string ExtensionFieldSuffix = " (Text)";
		protected static readonly string tempTbxFileName = "tmp.tbx";
		protected static readonly string bodyTagName = "body";
		protected static readonly string termEntryTagName = "termEntry";
		protected static readonly string termTagName = "term";
		protected static readonly string langSecTagName = "langSec";
		protected static readonly string xmlLangAttrName = "xml:lang";

		/// <summary>
		/// Only jobInfo, addEntry and importOptions are checked for null; Version and ReadContent
		/// stay at their defaults until a caller or subclass sets them.
		/// </summary>
		public TBXParserBase(string filePath, JobInfo jobInfo, Action<TBEntry> addEntry, string defaultAuthorInfo,
			bool useExistingTB, TBXImportOptions importOptions, bool warningHeaderLogged)
		{
			TBXFilePath = filePath;
			JobInfo = jobInfo ?? throw new ArgumentNullException("jobInfo");
			AddEntry = addEntry ?? throw new ArgumentNullException("addEntry");
			UseExistingTB = useExistingTB;
			ImportOptions = importOptions ?? throw new ArgumentNullException("importOptions");
			WarningHeaderLogged = warningHeaderLogged;
			DefaultAuthorInfo = defaultAuthorInfo;
		}

		/// <summary>
		/// Detect whether an open compound element is a language-level, term-level or entry-level meta element.
		/// Element stream must be set on the open <descripGrp>, <descrip>, <termNote>, etc. element
		/// Returns true if the metaValueLevel was set correctly, so meta info was read
		/// </summary>
		protected bool ReadMeta(object element, MetaValueLevel metaValueLevel, Dictionary<string, int> metaDepths, Dictionary<string, string> metaPositionsAndValues,
			List<string> actualMetaNames)
		{
			// Returning false on non-element nodes lets the caller handle text, end tags and other
			// nodes itself.
			if (!ActualNodeIsElement())
				return false;

			// Skip elements such as <note xml:lang="en">, which are unknown by the TBX3 schema
			if (skippedMetaNames.Contains(Reader.Name) || skippedMetaNames.Contains(Reader.LocalName))
			{
				// Skip moves past the element and all of its children, so nothing inside a skipped
				// note or transaction group is checked or read.
				Reader.Skip();
				return true;
			}

			// Simple metas are checked at depth 0. HandleMetaDefinition compares depths, so a
			// direct meta outranks one of the same name nested in a group.
			if (simpleMetaNames.Contains(Reader.Name) || simpleMetaNames.Contains(Reader.LocalName))
			{
				if (!ReadContent)
					CheckSimpleMeta(metaValueLevel, 0, metaDepths, metaPositionsAndValues, actualMetaNames);
				else
					ReadSimpleMeta(metaValueLevel, element);

				return true;
			}

			// Children of a top-level group are checked at depth 1, and deeper nested groups add
			// one level each.
			if (groupMetaNames.Contains(Reader.Name) || groupMetaNames.Contains(Reader.LocalName))
			{
				if (!ReadContent)
					CheckGroupMeta(metaValueLevel, 1, metaDepths, metaPositionsAndValues, actualMetaNames);
				else
					ReadGroupMeta(metaValueLevel, element);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks the simple <meta> element, and adds a meta value to entry
		/// </summary>
		protected void CheckSimpleMeta(MetaValueLevel level, int depth, Dictionary<string, int> metaDepths, Dictionary<string, string> metaPositionsAndValues,
			List<string> actualMetaNames)
		{
			// ExtractMetaInfo consumes the element through ReadInnerXml, so on return the reader
			// already stands on the following node.
			var metaInfo = ExtractMetaInfo();
			// A non-empty element with blank content contributes nothing, while a self-closing
			// element such as an image reference with only a target attribute is still processed.
			if (!metaInfo.IsEmptyElement && string.IsNullOrEmpty(metaInfo.MetaValue))
				return;

			// For <termNote type="gender">, this builds the key "termNote_gender".
			var metaDefinitionTypeAndName = $"{metaInfo.MetaDefinitionType}_{metaInfo.MetaName}";
			if (!xcsMetaDefinitions.ContainsKey(metaDefinitionTypeAndName))
			{
				HandleMissingXCSDefinition(metaInfo, metaDefinitionTypeAndName);
				return;
			}

			var xcsDef = xcsMetaDefinitions[metaDefinitionTypeAndName];
			ProcessMetaDefinition(metaInfo, level, depth, metaDepths, metaPositionsAndValues, actualMetaNames, xcsDef);
		}

		protected void ProcessMetaDefinition(MetaInfo metaInfo, MetaValueLevel level, int depth, Dictionary<string, int> metaDepths,
			Dictionary<string, string> metaPositionsAndValues, List<string> actualMetaNames, XCSMetaDefinition xcsDef)
		{
			// Splits a trailing scope suffix off the name and gets the value-type prefix implied
			// by the XCS definition.
			var prefixAndSuffix = ExtractPrefixAndSuffix(metaInfo.MetaName, xcsDef);
			// Drops the first prefix.Length characters from the suffix-free name; with an empty
			// prefix the name is unchanged.
			metaInfo.MetaName = prefixAndSuffix.metaName.Substring(prefixAndSuffix.prefix.Length);
			// For descrip definitions, MetaLevel is treated as a set of flags. If the XCS allows
			// entry and term level, a descrip found at language level fails this test and the
			// element is skipped.
			if (xcsDef.DefinitionType == MetaDefinitionType.Descrip && (xcsDef.MetaLevel.Value & level) != level)
			{
				HandleMissingDescripLevel(metaInfo, level);
				return;
			}

			// A null result means the occurrence was rejected (a missing image target or file, or
			// a picklist value that matched nothing) and no definition is recorded for it.
			MetaDefinition metaDef = CreateMetaDefinition(metaInfo, xcsDef, level, prefixAndSuffix.prefix, actualMetaNames);
			if (metaDef != null)
				HandleMetaDefinition(metaInfo, level, depth, metaDepths, metaPositionsAndValues, actualMetaNames, metaDef, prefixAndSuffix.suffix);
		}

		/// <summary>
		/// Logs the warning with the level's tag name, marks the element position for skipping and
		/// counts it.
		/// </summary>
		protected void HandleMissingDescripLevel(MetaInfo metaInfo, MetaValueLevel level)
		{
			var tagName = GetMetaLevelTagName(level);
			LogWarningMessage("MissingDescripLevel", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(),
				metaInfo.LinePosition.ToString(), tagName);
			elementPositionsToSkip.Add(ConcatWithHashtag(metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString()));
			MissingDescripLevelCount++;
		}

		protected MetaDefinition CreateMetaDefinition(MetaInfo metaInfo, XCSMetaDefinition xcsDef, MetaValueLevel level,
			string prefix, List<string> actualMetaNames)
		{
			// The value of this occurrence decides the definition type: any typed value that fails
			// to parse yields a String definition so the text can still be imported, and unlisted
			// value types become String.
			switch (xcsDef.ValueType)
			{
				case MetaValueType.SinglePicklist:
				case MetaValueType.MultiplePicklist:
					return HandlePicklistMetaDefinition(metaInfo, xcsDef, level, prefix, actualMetaNames);
				case MetaValueType.Date:
					return HandleDateMetaDefinition(metaInfo, xcsDef, level, prefix);
				case MetaValueType.Bool:
					return HandleBoolMetaDefinition(metaInfo, xcsDef, level, prefix);
				case MetaValueType.Integer:
					return HandleIntegerMetaDefinition(metaInfo, xcsDef, level, prefix);
				case MetaValueType.IntegerVector:
					return HandleIntegerVectorMetaDefinition(metaInfo, xcsDef, level, prefix);
				case MetaValueType.Float:
					return HandleFloatMetaDefinition(metaInfo, xcsDef, level, prefix);
				case MetaValueType.Image:
					return HandleImageMetaDefinition(metaInfo, xcsDef, level, prefix);

				default:
					return new MetaDefinition(metaInfo.MetaName, MetaValueType.String, level, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
			}
		}

		private MetaDefinition HandleDateMetaDefinition(MetaInfo metaInfo, XCSMetaDefinition xcsDef, MetaValueLevel level, string prefix)
		{
			// DateTime.TryParse uses the current culture, so whether a value counts as a date
			// depends on the culture the import runs under.
			MetaValueType metaValueType = DateTime.TryParse(metaInfo.MetaValue, out _) ? MetaValueType.Date : MetaValueType.String;
			if (metaValueType == MetaValueType.String)
			{
				LogWarningMessage("InvalidDateFormat", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
				InvalidDateFormatCount++;
			}

			return new MetaDefinition(metaInfo.MetaName, metaValueType, level, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
		}

		private MetaDefinition HandleBoolMetaDefinition(MetaInfo metaInfo, XCSMetaDefinition xcsDef, MetaValueLevel level, string prefix)
		{
			// bool.TryParse accepts only "true" or "false" in any letter case; values such as "1"
			// or "yes" make the field a String.
			MetaValueType metaValueType = bool.TryParse(metaInfo.MetaValue, out _) ? MetaValueType.Bool : MetaValueType.String;
			if (metaValueType == MetaValueType.String)
			{
				LogWarningMessage("InvalidBoolFormat", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
				InvalidBoolFormatCount++;
			}

			return new MetaDefinition(metaInfo.MetaName, metaValueType, level, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
		}

		private MetaDefinition HandleIntegerMetaDefinition(MetaInfo metaInfo, XCSMetaDefinition xcsDef, MetaValueLevel level, string prefix)
		{
			// Values outside the Int32 range, such as "3000000000", fail here and downgrade the
			// field to String.
			MetaValueType metaValueType = int.TryParse(metaInfo.MetaValue, out _) ? MetaValueType.Integer : MetaValueType.String;
			if (metaValueType == MetaValueType.String)
			{
				LogWarningMessage("InvalidIntegerFormat", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
				InvalidIntegerFormatCount++;
			}

			return new MetaDefinition(metaInfo.MetaName, metaValueType, level, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
		}

		private MetaDefinition HandleIntegerVectorMetaDefinition(MetaInfo metaInfo, XCSMetaDefinition xcsDef, MetaValueLevel level, string prefix)
		{
			// Empty parts are dropped, so "1;2;;3" is valid, "1;x" is not, and an empty value
			// yields no parts and stays an IntegerVector.
			var values = metaInfo.MetaValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			var invalidInteger = values.Any(value => !int.TryParse(value, out _));
			if (invalidInteger)
			{
				LogWarningMessage("InvalidIntegerVectorFormat", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
				InvalidIntegerVectorFormatCount++;
			}

			MetaValueType metaValueType = invalidInteger ? MetaValueType.String : MetaValueType.IntegerVector;
			return new MetaDefinition(metaInfo.MetaName, metaValueType, level, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
		}

		private MetaDefinition HandleFloatMetaDefinition(MetaInfo metaInfo, XCSMetaDefinition xcsDef, MetaValueLevel level, string prefix)
		{
			// double.TryParse uses the current culture, so the decimal separator that is accepted
			// depends on the running culture.
			MetaValueType metaValueType = double.TryParse(metaInfo.MetaValue, out _) ? MetaValueType.Float : MetaValueType.String;
			if (metaValueType == MetaValueType.String)
			{
				LogWarningMessage("InvalidFloatFormat", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
				InvalidFloatFormatCount++;
			}

			return new MetaDefinition(metaInfo.MetaName, metaValueType, level, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
		}

		private MetaDefinition HandleImageMetaDefinition(MetaInfo metaInfo, XCSMetaDefinition xcsDef, MetaValueLevel level, string prefix)
		{
			// Without a target attribute there is no file to load, so the element is marked for
			// skipping and no definition is made.
			if (string.IsNullOrEmpty(metaInfo.Target))
			{
				LogWarningMessage("MissingTargetAttribute", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
				MissingTargetAttributeCount++;
				elementPositionsToSkip.Add(ConcatWithHashtag(metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString()));
				return null;
			}

			// The listed image file may be missing. Warn the user and skip the image
			var imagePath = GetImagePath(metaInfo.Target);
			// GetImagePath returns null for targets that resolve outside the TBX file's directory;
			// that case gets the same MissingImageFile warning and skip as a file that does not
			// exist.
			if (imagePath == null || !File.Exists(imagePath))
			{
				LogWarningMessage("MissingImageFile", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString(), metaInfo.Target);
				MissingImageFileCount++;
				elementPositionsToSkip.Add(ConcatWithHashtag(metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString()));
				return null;
			}

			return new MetaDefinition(metaInfo.MetaName, MetaValueType.Image, level, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
		}

		private MetaDefinition HandlePicklistMetaDefinition(MetaInfo metaInfo, XCSMetaDefinition xcsDef, MetaValueLevel level, string prefix, List<string> actualMetaNames)
		{
			// Only a multiple picklist in MultiTerm import mode is split on '|', so "red|blue"
			// gives two values there; every other case treats the whole text as one value.
			// Underscores are replaced before matching when the option is on.
			var values = xcsDef.ValueType != MetaValueType.MultiplePicklist || !ImportOptions.MultitermImportMode
				? new List<string>(1) { ReplaceUnderscoresIfNeeded(metaInfo.MetaValue) }
				: ReplaceUnderscoresIfNeeded(metaInfo.MetaValue).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			// Becomes true as soon as any value is in the XCS list or was routed to a text field;
			// if it stays false the method returns null and this occurrence adds no definition.
			var valueNotFound = false;
			foreach (var val in values)
			{
				if (!xcsDef.Values.Contains(val))
				{
					// A single picklist uses the XCS definition name, while a multiple picklist
					// uses the prefix-stripped meta name.
					var extensionFieldName = xcsDef.ValueType == MetaValueType.SinglePicklist
						? xcsDef.Name + ExtensionFieldSuffix
						: metaInfo.MetaName + ExtensionFieldSuffix;
					var extensionFieldNameKey = $"{metaInfo.MetaDefinitionType}_{extensionFieldName}";
					var importedAsText = false;
					// The text field is used only if the XCS defines it as a String at exactly the
					// same level, compared with equality rather than as flags.
					if (xcsMetaDefinitions.ContainsKey(extensionFieldNameKey) &&
						xcsMetaDefinitions[extensionFieldNameKey].ValueType == MetaValueType.String &&
						xcsMetaDefinitions[extensionFieldNameKey].MetaLevel.Value == level)
					{
						// Registers the "(Text)" field in the level's dictionary, or confirms an
						// existing one is a String.
						importedAsText = AddPicklistMetaDefinition(GetTBMetaDefinitions(level), actualMetaNames, level, xcsDef, extensionFieldName);
						valueNotFound |= importedAsText;
					}

					if (importedAsText)
					{
						LogWarningMessage("InvalidPicklistValue.ImportedAsString", metaInfo.MetaName, val,
							extensionFieldName, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
						InvalidPicklistValueImportedAsStringCount++;
					}
					else
					{
						LogWarningMessage("UndefinedPicklistValue", metaInfo.MetaName, val, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
						UndefinedPicklistValueCount++;
					}
				}
				else { valueNotFound = true; }
			}

			if (!valueNotFound)
				return null;

			// The definition keeps the XCS value type and its allowed values even when some values
			// went to the text field.
			return new MetaDefinition(metaInfo.MetaName, xcsDef.ValueType, level, xcsDef.Values, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
		}

		private void HandleMetaDefinition(MetaInfo metaInfo, MetaValueLevel level, int depth, Dictionary<string, int> metaDepths, Dictionary<string, string> metaPositionsAndValues,
			List<string> actualMetaNames, MetaDefinition metaDef, string suffix)
		{
			// The stored form is "line#position#value", for example "12#5#noun", which
			// HandleMetaNameCollision splits again.
			var positionString = ConcatWithHashtag(metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
			var positionAndValue = ConcatWithHashtag(positionString, metaInfo.MetaValue);
			// The first occurrence of a name at the current scope records its depth and position.
			// A later one is resolved by depth: a deeper earlier one is replaced, an equal depth
			// tries a numbered name, and a shallower earlier one wins, which marks the new element
			// for skipping.
			if (metaDepths.ContainsKey(metaInfo.MetaName))
			{
				if (metaDepths[metaInfo.MetaName] > depth)
					HandleMetaNameCollision(metaInfo, metaDepths, metaPositionsAndValues, positionAndValue, depth);
				else if (metaDepths[metaInfo.MetaName] == depth)
					HandleMetaNameCollisionAtSameDepth(metaInfo, metaDef, metaDepths, metaPositionsAndValues, actualMetaNames, positionAndValue, depth, suffix);
				else
				{
					LogWarningMessage("MetaNameCollision", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString());
					MetaNameCollisionCount++;
					elementPositionsToSkip.Add(positionString);
				}
			}
			else
			{
				metaDepths.Add(metaInfo.MetaName, depth);
				metaPositionsAndValues.Add(metaInfo.MetaName, positionAndValue);
			}

			// The definition is registered in every branch. If the same-depth handler renamed
			// metaInfo.MetaName, it is registered under that alternative name.
			AddMetaDefinition(GetTBMetaDefinitions(level), metaInfo.MetaName, metaDef);
			actualMetaNames.Add(metaInfo.MetaName);
		}

		private void HandleMetaNameCollision(MetaInfo metaInfo, Dictionary<string, int> metaDepths, Dictionary<string, string> metaPositionsAndValues,
			string positionAndValue, int depth)
		{
			// Reports the earlier, deeper occurrence with its own value and position, marks that
			// element for skipping and lets the current shallower one take its place in both maps.
			var data = metaPositionsAndValues[metaInfo.MetaName].Split(new char[] { '#' });
			LogWarningMessage("MetaNameCollision", metaInfo.MetaName, data[2], data[0], data[1]);
			MetaNameCollisionCount++;
			elementPositionsToSkip.Add(ConcatWithHashtag(data[0], data[1]));
			metaDepths[metaInfo.MetaName] = depth;
			metaPositionsAndValues[metaInfo.MetaName] = positionAndValue;
		}

		private void HandleMetaNameCollisionAtSameDepth(MetaInfo metaInfo, MetaDefinition metaDef, Dictionary<string, int> metaDepths, Dictionary<string, string> metaPositionsAndValues,
			List<string> actualMetaNames, string positionAndValue, int depth, string suffix)
		{
			// Multiple picklists that repeat at the same depth keep one name; at read time
			// AddCustomMetaValue adds each value under that name without numbering.
			if (metaDef.ValueType == MetaValueType.MultiplePicklist)
				return;

			// try an alternative name like <name>x, where x is a number: 2, 3, 4...
			int counter = 2;
			string alternativeMetaName = metaInfo.MetaName + counter.ToString();
			// Picks the first suffix not yet used: if "Note2" is taken, "Note3" is tried next.
			while (actualMetaNames.Contains(alternativeMetaName))
			{
				counter++;
				alternativeMetaName = metaInfo.MetaName + counter.ToString();
			}

			// Both keys carry the scope suffix, so the numbered field must be defined in the XCS
			// with the same suffix as the original.
			string alternativeMetaDefinitionTypeAndName = $"{metaInfo.MetaDefinitionType}_{alternativeMetaName}{suffix}";
			string metaDefinitionTypeAndName = $"{metaInfo.MetaDefinitionType}_{metaInfo.MetaName}{suffix}";
			if (xcsMetaDefinitions.ContainsKey(alternativeMetaDefinitionTypeAndName))
			{
				// The numbered name is accepted only if its XCS definition matches the original
				// apart from the name; otherwise the duplicate is reported and skipped.
				if (xcsMetaDefinitions[metaDefinitionTypeAndName].IsTheSameWithDifferentName(xcsMetaDefinitions[alternativeMetaDefinitionTypeAndName]))
				{
					metaInfo.MetaName = alternativeMetaName;
					metaDef = new MetaDefinition(alternativeMetaName, metaDef.ValueType, metaDef.MetaLevel, metaDef.Values, metaDef.IndexInXCS, metaDef.IsRequired,
						metaDef.Description, metaDef.DefaultValue);
					// The alternative name is recorded at the same depth so its own later
					// duplicates are detected too.
					metaDepths.Add(alternativeMetaName, depth);
					metaPositionsAndValues.Add(metaInfo.MetaName, positionAndValue);
				}
				else
				{
					LogWarningMessage("MultipleValues.DifferentXCSDef", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(),
						metaInfo.LinePosition.ToString(), alternativeMetaName);
					DifferentXCSDefCount++;
					elementPositionsToSkip.Add(ConcatWithHashtag(metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString()));
				}
			}
			else
			{
				// The warning names the spec element the XCS would need, for example
				// "termNoteSpec", and the numbered field name it lacks.
				LogWarningMessage("MultipleValues.MissingXCSDefinition", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(),
					metaInfo.LinePosition.ToString(), metaInfo.MetaDefinitionType + "Spec", alternativeMetaName);
				MissingXCSDefinitionCount++;
				elementPositionsToSkip.Add(ConcatWithHashtag(metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString()));
			}
		}

		protected bool AddPicklistMetaDefinition(Dictionary<string, MetaDefinition> metaDefinitions, List<string> actualMetaNames,
			MetaValueLevel valueLevel, XCSMetaDefinition xcsDef, string extensionFieldName)
		{
			// An existing entry under the text field name is usable only if it is a String; a
			// typed field with that name makes the caller treat the value as undefined.
			if (metaDefinitions.ContainsKey(extensionFieldName))
				return metaDefinitions[extensionFieldName].ValueType == MetaValueType.String;

			// The new text field copies index, required flag, description and default from the
			// picklist's XCS definition.
			var metaDef = new MetaDefinition(extensionFieldName, MetaValueType.String, valueLevel, xcsDef.IndexInXCS, xcsDef.IsRequired, xcsDef.Description, xcsDef.DefaultValue);
			metaDefinitions.Add(extensionFieldName, metaDef);
			actualMetaNames.Add(extensionFieldName);
			return true;
		}

		protected void AddMetaDefinition(Dictionary<string, MetaDefinition> metaDefinitions, string metaName, MetaDefinition metaDef)
		{
			// Adds a new name, replaces an existing non-String definition with the latest
			// occurrence, and never replaces a String one. For example, one unparsable date among
			// valid ones leaves the whole field typed as String.
			if (!metaDefinitions.ContainsKey(metaName))
				metaDefinitions.Add(metaName, metaDef);
			else if (metaDefinitions[metaName].ValueType != MetaValueType.String)
				metaDefinitions[metaName] = metaDef;
		}

		protected void AddMultiplePicklistCustomMetaValue(TBMetaData customMetas, MetaDefinition metaDef, string value, string metaName, TBMetaScope scope)
		{
			// A listed value is added once per field: if a meta with this name already holds the
			// same value, nothing is added.
			if (metaDef.Values.Contains(value))
			{
				foreach (var metaInfo in customMetas.MetaInfos.FindAll(mi => mi.Name.Equals(metaName)))
				{
					if (metaInfo.Value.ValueAsObject.ToString().Equals(value))
						return;
				}

				customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBStringValue(value)));
			}
			else
			{
				// Unlisted values collect in one "(Text)" meta: the first creates it (if a String
				// text field exists at the level), and later ones are appended, so "x" then "y"
				// gives "x; y".
				var extensionFieldName = metaDef.Name + ExtensionFieldSuffix;
				var metaInfo = customMetas.MetaInfos.Find(mi => mi.Name.Equals(extensionFieldName));
				if (metaInfo == null)
					AddPicklistCustomMetaValue(customMetas, metaDef.MetaLevel, value, extensionFieldName, scope);
				else
				{
					var val = metaInfo.Value as TBStringValue;
					val.Value += $"; {value}";
				}
			}
		}

		/// <summary>
		/// The value is stored only if a String "(Text)" field exists at a matching level.
		/// Otherwise the value is dropped without a warning.
		/// </summary>
		protected void AddPicklistCustomMetaValue(TBMetaData customMetas, MetaValueLevel metaLevel, string value, string extensionFieldName, TBMetaScope scope)
		{
			bool entryLevelTextField = metaLevel == MetaValueLevel.EntryLevel && entryLevelTBMetaDefinitions.ContainsKey(extensionFieldName) &&
				entryLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String;
			bool languageLevelTextField = metaLevel == MetaValueLevel.LanguageLevel && langLevelTBMetaDefinitions.ContainsKey(extensionFieldName) &&
				langLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String;
			bool termLevelTextField = metaLevel == MetaValueLevel.TermLevel && termLevelTBMetaDefinitions.ContainsKey(extensionFieldName) &&
				termLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String;

			if (entryLevelTextField || languageLevelTextField || termLevelTextField)
				customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, scope, new TBStringValue(value)));
		}

		protected void AddCustomMetaValue(TBMetaData customMetas, MetaDefinition metaDef, string value)
		{
			// Uses the renamed name when a built-in collision or case mapping was recorded for
			// this definition.
			var metaName = metaNameMappings.ContainsKey(metaDef.Name) ? metaNameMappings[metaDef.Name] : metaDef.Name;
			var scope = GetMetaScope(metaDef.MetaLevel);

			// Repeated non-multiple fields get numbered names, so a second "Source" becomes
			// "Source2" and a third "Source3". Multiple picklists keep one name so their values
			// gather under it.
			if (metaDef.ValueType != MetaValueType.MultiplePicklist)
			{
				var baseMetaName = metaName;
				var counter = 2;
				while (customMetas.MetaInfos.Exists(mi => mi.Name.Equals(metaName)))
				{
					metaName = baseMetaName + counter.ToString();
					counter++;
				}
			}

			switch (metaDef.ValueType)
			{
				case MetaValueType.String:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBStringValue(value)));
					break;
				case MetaValueType.SinglePicklist:
					// Underscores are replaced before the list lookup so the value matches the
					// form used in the check pass.
					value = ReplaceUnderscoresIfNeeded(value);
					if (metaDef.Values.Contains(value))
						customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBStringValue(value)));
					else
					{
						// Unlisted values go to the "(Text)" field when one exists at this level
						// and are dropped otherwise.
						var extensionFieldName = metaDef.Name + ExtensionFieldSuffix;
						AddPicklistCustomMetaValue(customMetas, metaDef.MetaLevel, value, extensionFieldName, scope);
					}

					break;
				case MetaValueType.MultiplePicklist:
					// Outside MultiTerm mode the whole value is one picklist entry; in MultiTerm
					// mode each '|'-separated part is added separately.
					if (!ImportOptions.MultitermImportMode)
					{
						value = ReplaceUnderscoresIfNeeded(value);
						AddMultiplePicklistCustomMetaValue(customMetas, metaDef, value, metaName, scope);
					}
					else
					{
						var singleValues = value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						foreach (var val in singleValues)
							AddMultiplePicklistCustomMetaValue(customMetas, metaDef, val, metaName, scope);
					}

					break;
				// A failed TryParse in the check pass turns a definition into String and
				// AddMetaDefinition never replaces a String, so these Convert calls run only for
				// fields whose checked values parsed. Convert.ToDateTime, like DateTime.TryParse,
				// uses the current culture.
				case MetaValueType.Date:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBDateTimeValue(Convert.ToDateTime(value))));
					break;
				case MetaValueType.Bool:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBBooleanValue(Convert.ToBoolean(value))));
					break;
				case MetaValueType.Integer:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBIntegerValue(Convert.ToInt32(value))));
					break;
				case MetaValueType.IntegerVector:
					// Empty parts are dropped, as in the check pass.
					var integerVectorValues = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					// Convert.ToInt32 throws on a non-numeric part, which the check pass turns
					// into a String definition beforehand.
					var intList = new List<int>();
					foreach (var intStr in integerVectorValues)
						intList.Add(Convert.ToInt32(intStr));
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBIntegerVectorValue(intList.ToArray())));
					break;
				case MetaValueType.Float:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBFloatingPointValue(Convert.ToDouble(value))));
					break;
				case MetaValueType.Image:
					// HandleImageMetaDefinition() has already logged the warning for missing images, we don't need it twice
					var imagePath = GetImagePath(value);
					// For image fields the value is the target path, resolved against the TBX
					// directory, and targets outside it are left out here without a second
					// warning.
					if (imagePath != null)
						customMetas.MetaInfos.Add(new TBMetaInfo(metaName, scope, new TBImageValue(new TBSatelliteProxy<TBImage>(TBImage.FromFile(imagePath)))));
					break;
			}
		}

		protected void CheckGroupMeta(MetaValueLevel level, int depth, Dictionary<string, int> metaDepths, Dictionary<string, string> metaPositionsAndValues,
			List<string> actualMetaNames)
		{
			// The group's own name is remembered so the loop stops at its matching end tag.
			var groupMetaName = Reader.Name;
			var skipRead = false;
			while (!Reader.EOF)
			{
				// After a simple child has been consumed with ReadInnerXml the reader already
				// stands on the next node. Reading again would skip a sibling, for example the
				// second descrip in a group holding two.
				if (!skipRead)
				{
					Reader.Read();
				}

				skipRead = false;

				if (ActualNodeIsEndElement() && ActualNodeIsTag(groupMetaName))
					return;

				if (ActualNodeIsElement())
				{
					if (simpleMetaNames.Contains(Reader.Name) || simpleMetaNames.Contains(Reader.LocalName))
					{
						CheckSimpleMeta(level, depth, metaDepths, metaPositionsAndValues, actualMetaNames);
						skipRead = true;
					}
					else CheckGroupMeta(level, depth + 1, metaDepths, metaPositionsAndValues, actualMetaNames);

					// Consuming a child can leave the reader directly on this group's end tag,
					// which must end the loop here because the next pass would read beyond it.
					if (ActualNodeIsEndElement() && ActualNodeIsTag(groupMetaName))
						return;
				}
			}
		}

		protected void ReadGroupMeta(MetaValueLevel level, object element)
		{
			// Mirrors CheckGroupMeta for the read pass. Elements that are neither simple nor group
			// metas are not consumed, so the next Read moves into their children.
			var groupMetaName = Reader.Name;
			var skipRead = false;
			while (!Reader.EOF)
			{
				if (!skipRead)
				{
					Reader.Read();
				}

				skipRead = false;

				if (ActualNodeIsEndElement() && ActualNodeIsTag(groupMetaName))
					return;

				if (ActualNodeIsElement())
				{
					if (simpleMetaNames.Contains(Reader.Name))
					{
						ReadSimpleMeta(level, element);
						skipRead = true;
					}
					else if (groupMetaNames.Contains(Reader.Name))
						ReadGroupMeta(level, element);

					if (ActualNodeIsEndElement() && ActualNodeIsTag(groupMetaName))
						return;
				}
			}
		}

		protected bool ActualNodeIsElement() => Reader != null && Reader.NodeType == XmlNodeType.Element;

		protected bool ActualNodeIsEndElement() => Reader != null && Reader.NodeType == XmlNodeType.EndElement;

		/// <summary>
		/// Matching either the qualified or the local name lets "term" match both &lt;term&gt; and
		/// a prefixed element whose local name is term.
		/// </summary>
		protected virtual bool ActualNodeIsTag(string tagName) => Reader != null && (Reader.Name.Equals(tagName) || Reader.LocalName.Equals(tagName));

		protected virtual void CheckBuiltInMetas()
		{
			// Walks the factory's default definitions from last to first and keeps those that are
			// not scoped, not built in, read-only, or whose name already has a TBX definition at
			// any level.
			var builtInMetas = TermBaseFactoryProvider.Factory.DefaultMetaDefinitions;
			for (int i = builtInMetas.Count - 1; i >= 0; i--)
			{
				var builtInMeta = builtInMetas[i];
				if (builtInMeta.Scope == TBMetaScope.NoScope || !builtInMeta.BuiltIn || builtInMeta.ReadOnly ||
					entryLevelTBMetaDefinitions.ContainsKey(builtInMeta.Name) ||
					langLevelTBMetaDefinitions.ContainsKey(builtInMeta.Name) ||
					termLevelTBMetaDefinitions.ContainsKey(builtInMeta.Name))
				{
					builtInMetaDefinitions.Add(builtInMeta);
					// For scoped definitions the TBX definition with the same name is checked for
					// compatibility, and the "name#Scope" key is recorded so it is left out of the
					// output definitions.
					if (builtInMeta.Scope == TBMetaScope.EntryLevel)
					{
						CheckBuiltInMeta(entryLevelTBMetaDefinitions, builtInMeta);
						builtInMetaNames.Add(ConcatWithHashtag(builtInMeta.Name, TBMetaScope.EntryLevel.ToString()));
					}
					else if (builtInMeta.Scope == TBMetaScope.LanguageLevel)
					{
						CheckBuiltInMeta(langLevelTBMetaDefinitions, builtInMeta);
						builtInMetaNames.Add(ConcatWithHashtag(builtInMeta.Name, TBMetaScope.LanguageLevel.ToString()));
					}
					else if (builtInMeta.Scope == TBMetaScope.TermLevel)
					{
						CheckBuiltInMeta(termLevelTBMetaDefinitions, builtInMeta);
						builtInMetaNames.Add(ConcatWithHashtag(builtInMeta.Name, TBMetaScope.TermLevel.ToString()));
					}
				}
			}
		}

		protected virtual void CheckBuiltInMeta(Dictionary<string, MetaDefinition> definitions, TBMetaDefinition builtInMetaDef)
		{
			// The lookup ignores letter case, so "forbidden" in the TBX is compared with the
			// built-in "Forbidden".
			MetaDefinition def = GetMetaDefinitionIgnoreCase(definitions, builtInMetaDef.Name);
			if (def == null)
				return;

			// A type mismatch with the built-in value template, for example a String field named
			// like a built-in date field, renames the TBX field to "name_2" and counts a
			// collision.
			if (builtInMetaDef.ValueTemplate is TBStringValue && def.ValueType != MetaValueType.String ||
				builtInMetaDef.ValueTemplate is TBDateTimeValue && def.ValueType != MetaValueType.Date ||
				builtInMetaDef.ValueTemplate is TBImageValue && def.ValueType != MetaValueType.Image ||
				builtInMetaDef.ValueTemplate is TBBooleanValue && def.ValueType != MetaValueType.Bool ||
				builtInMetaDef.ValueTemplate is TBIntegerVectorValue && def.ValueType != MetaValueType.IntegerVector)
			{
				LogBuiltInMetaNameCollisionWarning(def.Name);
				BuiltInMetaNameCollisionCount++;
				metaNameMappings[def.Name] = $"{def.Name}_2";
			}
			else if (builtInMetaDef.ValueTemplate is TBCaseSenseValue)
			{
				// A case-sense field is compatible only as a single picklist with exactly the
				// three TBCaseSense names as values; anything else is renamed to "name_2".
				if (def.ValueType != MetaValueType.SinglePicklist || def.Values == null || def.Values.Count != 3 || !def.Values.Contains(TBCaseSense.CaseSensitive.ToString()) ||
					!def.Values.Contains(TBCaseSense.CaseInsensitive.ToString()) || !def.Values.Contains(TBCaseSense.CaseSensitiveMatchingHomographs.ToString()))
				{
					LogBuiltInMetaNameCollisionWarning(def.Name);
					BuiltInMetaNameCollisionCount++;
					metaNameMappings.Add(def.Name, $"{def.Name}_2");
				}

				// Recorded whether or not it passed the check, as "name#level".
				caseSenseMetaNames.Add(ConcatWithHashtag(def.Name, def.MetaLevel.ToString()));
			}
			else if (builtInMetaDef.ValueTemplate is TBPartialMatchValue)
			{
				// A partial-match field must be a single picklist with exactly the four
				// TBPartialMatch names.
				if (def.ValueType != MetaValueType.SinglePicklist || def.Values == null || def.Values.Count != 4 || !def.Values.Contains(TBPartialMatch.NoPartialMatch.ToString()) ||
					!def.Values.Contains(TBPartialMatch.PrefixAndSuffix.ToString()) ||
					!def.Values.Contains(TBPartialMatch.Prefix.ToString()) || !def.Values.Contains(TBPartialMatch.Suffix.ToString()))
				{
					LogBuiltInMetaNameCollisionWarning(def.Name);
					BuiltInMetaNameCollisionCount++;
					metaNameMappings.Add(def.Name, $"{def.Name}_2");
				}

				partialMatchMetaNames.Add(ConcatWithHashtag(def.Name, def.MetaLevel.ToString()));
			}
		}

		protected virtual MetaDefinition GetMetaDefinitionIgnoreCase(Dictionary<string, MetaDefinition> definitions, string metaName)
		{
			foreach (KeyValuePair<string, MetaDefinition> kvp in definitions)
			{
				if (kvp.Key.Equals(metaName, StringComparison.InvariantCultureIgnoreCase))
				{
					// To be able to check if a read MetaDefinition is background_mask (for example), we may need to check
					// if it equals to "definitions" [entry-level] dictionary's "Background_Mask" key.
					// In this case we add the "old name"/"new name" pair, so we should also check the definition's metaNameMappings dictionary
					// to be able to get all read metadefinitions correctly.
					if (!kvp.Key.Equals(metaName))
						metaNameMappings.Add(kvp.Key, metaName);

					return kvp.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Adds XCS-declared fields that the check pass never met, so fields with no values in the
		/// TBX still exist in the termbase. Names already defined, including those the check pass
		/// downgraded to String, are left alone.
		/// </summary>
		protected void AddMissingXCSMetaDefinitions()
		{
			foreach (var metaDef in xcsMetaDefinitions.Values)
			{
				if (metaDef.MetaLevel.HasValue)
				{
					Dictionary<string, MetaDefinition> definitions;
					string metaDefNameAndScope;
					var metaLevel = metaDef.MetaLevel.Value;
					// Only an exact entry-level or language-level value selects those
					// dictionaries; any other value, including a combination of flags, goes to the
					// term-level dictionary.
					if (metaLevel == MetaValueLevel.EntryLevel)
					{
						definitions = entryLevelTBMetaDefinitions;
						metaDefNameAndScope = ConcatWithHashtag(metaDef.Name, TBMetaScope.EntryLevel.ToString());
					}
					else if (metaLevel == MetaValueLevel.LanguageLevel)
					{
						definitions = langLevelTBMetaDefinitions;
						metaDefNameAndScope = ConcatWithHashtag(metaDef.Name, TBMetaScope.LanguageLevel.ToString());
					}
					else
					{
						definitions = termLevelTBMetaDefinitions;
						metaDefNameAndScope = ConcatWithHashtag(metaDef.Name, TBMetaScope.TermLevel.ToString());
					}

					var metaDefName = metaDef.Name;
					// The scope postfix and value-type prefix are removed so the key has the same
					// form as the names the check pass stores.
					metaDefName = MetaValueConverters.GetMetaNameWithoutPostfix(metaDefName);
					metaDefName = MetaValueConverters.GetMetaNameWithoutPrefix(metaDefName);
					if (!definitions.ContainsKey(metaDefName) && !builtInMetaNames.Contains(metaDefNameAndScope))
					{
						var def = new MetaDefinition(metaDefName, metaDef.ValueType, metaLevel,
							metaDef.Values, metaDef.IndexInXCS, metaDef.IsRequired,
							metaDef.Description, metaDef.DefaultValue);

						definitions.Add(metaDefName, def);
					}
				}
			}
		}

		protected virtual (HashSet<string> langs, List<TBLangOptions> langOptions, TBMetaDefinitionData metaDefinitionData) GetLanguagesAndMetaDefinitions(bool createTB)
		{
			// The import fails when some language codes are unknown and at most one usable code is
			// left, listing the unknown codes in the localized message.
			if (unknownLangCodes.Count != 0 && langCodes.Count <= 1)
			{
				throw new TBXImportFailedException(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.TermbaseLangError", ImportOptions.UICulture),
					string.Join(", ", unknownLangCodes)));
			}

			// Starts from the built-in definitions collected by CheckBuiltInMetas; the TBX fields
			// are appended per level after them.
			var metaDefData = new TBMetaDefinitionData(builtInMetaDefinitions);
			// Entry level
			foreach (var metaDef in entryLevelTBMetaDefinitions.Values.OrderBy(d => d.IndexInXCS))
			{
				var name = metaNameMappings.ContainsKey(metaDef.Name) ? metaNameMappings[metaDef.Name] : metaDef.Name;
				if (!string.Equals(name, "modifier", StringComparison.OrdinalIgnoreCase))
				{
					var nameAndScope = ConcatWithHashtag(name, TBMetaScope.EntryLevel.ToString());
					if (!builtInMetaNames.Contains(nameAndScope))
						AddMetaDefinitions(metaDefData, TBMetaScope.EntryLevel, metaDef);
				}
			}

			// Language level
			foreach (var metaDef in langLevelTBMetaDefinitions.Values.OrderBy(d => d.IndexInXCS))
			{
				var name = metaNameMappings.ContainsKey(metaDef.Name) ? metaNameMappings[metaDef.Name] : metaDef.Name;
				var nameAndScope = ConcatWithHashtag(name, TBMetaScope.LanguageLevel.ToString());
				if (!builtInMetaNames.Contains(nameAndScope))
					AddMetaDefinitions(metaDefData, TBMetaScope.LanguageLevel, metaDef);
			}

			// Term level
			foreach (var metaDef in termLevelTBMetaDefinitions.Values.OrderBy(d => d.IndexInXCS))
			{
				var name = metaNameMappings.ContainsKey(metaDef.Name) ? metaNameMappings[metaDef.Name] : metaDef.Name;
				var nameAndScope = ConcatWithHashtag(name, TBMetaScope.TermLevel.ToString());
				if (!builtInMetaNames.Contains(nameAndScope))
					AddMetaDefinitions(metaDefData, TBMetaScope.TermLevel, metaDef);
			}

			if (createTB)
			{
				var langs = new HashSet<string>();
				var langOptions = new List<TBLangOptions>();
				foreach (var langCode in langCodes)
				{
					// Two codes that map to the same three-letter code produce one language, and
					// codes without a three-letter form are left out.
					var langIso3 = LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(langCode);
					if (!string.IsNullOrEmpty(langIso3) && langs.Add(langIso3))
						langOptions.Add(new TBLangOptions(langIso3, TBCaseSense.CaseInsensitive, TBPartialMatch.Prefix));
				}

				return (langs, langOptions, metaDefData);
			}

			// Without termbase creation only the meta definitions are returned and the language
			// parts are null.
			return (null, null, metaDefData);
		}

		protected virtual void AddMetaDefinitions(TBMetaDefinitionData metaDefs, TBMetaScope scope, MetaDefinition def)
		{
			// The output uses the mapped name, so a renamed "X" appears as "X_2".
			string name = metaNameMappings.ContainsKey(def.Name) ? metaNameMappings[def.Name] : def.Name;
			// IntegerVector and any other value type not listed here add no definition.
			switch (def.ValueType)
			{
				case MetaValueType.String:
					metaDefs.Definitions.Add(new TBStringMetaDefinition(name, scope, false, false, def.Description, false, def.IsRequired, def.DefaultValue, false));
					break;

				case MetaValueType.Date:
					metaDefs.Definitions.Add(new TBDateTimeMetaDefinition(name, scope, false, false, def.Description, false, def.IsRequired, def.DefaultValue, false));
					break;

				case MetaValueType.Bool:
					metaDefs.Definitions.Add(new TBBooleanMetaDefinition(name, scope, false, false, def.Description, false, def.IsRequired, def.DefaultValue, false));
					break;

				case MetaValueType.Integer:
					metaDefs.Definitions.Add(new TBIntegerMetaDefinition(name, scope, false, false, def.Description, false, def.IsRequired, def.DefaultValue, false));
					break;

				case MetaValueType.Float:
					metaDefs.Definitions.Add(new TBFloatingPointMetaDefinition(name, scope, false, false, def.Description, false, def.IsRequired, def.DefaultValue, false));
					break;

				case MetaValueType.Image:
					metaDefs.Definitions.Add(new TBImageMetaDefinition(name, scope, false, false, def.Description, false, def.IsRequired, def.DefaultValue, false));
					break;

				case MetaValueType.SinglePicklist:
					metaDefs.Definitions.Add(new TBValueSetMetaDefinition(name, scope, false, false, def.Description, true, def.IsRequired, def.DefaultValue, def.Values, false));
					break;

				case MetaValueType.MultiplePicklist:
					metaDefs.Definitions.Add(new TBValueSetMetaDefinition(name, scope, false, false, def.Description, false, def.IsRequired, def.DefaultValue, def.Values, false));
					break;
			}
		}

		protected void HandleEntryLevelMeta(object element, string origMetaName, string metaName, string target, string metaValue, int lineNumber, int linePos)
		{
			// Metas without a definition are ignored unless SaveUnknownEntryLevelMetasAsNotes is
			// on.
			if (!entryLevelTBMetaDefinitions.ContainsKey(origMetaName) && !SaveUnknownEntryLevelMetasAsNotes)
				return;

			var entry = element as TBEntry;
			// The switch tests metaName, while definition lookups use origMetaName, as given by
			// the caller.
			switch (metaName)
			{
				case "Creator":
					// Text fields longer than 4096 characters are cut to 4096 and a LongFieldValue
					// warning names the field.
					entry.Creator = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos,"Entry:Creator");
					break;

				case "CreateTime":
					// Convert.ToDateTime uses the current culture, and the result is stored as
					// UTC.
					entry.Created = Convert.ToDateTime(metaValue).ToUniversalTime();
					break;

				case "Domain":
					entry.Domain = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Entry:Domain");
					break;

				case "Subject":
					entry.Subject = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Entry:Subject");
					break;

				case "Client":
					entry.ClientID = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Entry:Client");
					break;

				case "Project":
					entry.ProjectID = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Entry:Project");
					break;

				case "ImageCaption":
					entry.ImageCaption = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Entry:ImageCaption");
					break;

				case "Image":
					// The entry image is loaded only when the target resolves inside the TBX
					// file's directory; otherwise it is left unset without a warning here.
					var imagePath = GetImagePath(target);
					if (imagePath != null)
						entry.Image = new TBSatelliteProxy<TBImage>(TBImage.FromFile(imagePath));
					break;

				case "Note":
					entry.Note = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Entry:Note");

					break;
				// LastModified and Modifier are accepted but not copied onto the entry.
				case "LastModified":
					break;

				case "Modifier":
					break;

				default:
					// An unknown meta is appended to the entry note as its own "name: value" line.
					if (!entryLevelTBMetaDefinitions.ContainsKey(origMetaName))
					{
						entry.Note += $"{origMetaName}: {metaValue}{Environment.NewLine}";
					}
					else
					{
						var value = metaValue;
						if (entryLevelTBMetaDefinitions[origMetaName].ValueType == MetaValueType.String)
							value = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Entry:{origMetaName}");
						AddCustomMetaValue(entry.CustomMetas, entryLevelTBMetaDefinitions[origMetaName],
							entryLevelTBMetaDefinitions[origMetaName].ValueType == MetaValueType.Image ? target : value);
					}
					break;
			}
		}

		protected void HandleLanguageLevelMeta(object element, string origMetaName, string metaName, string target, string metaValue, int lineNumber, int linePos)
		{
			var item = element as TBItem;

			switch (metaName.ToLowerInvariant())
			{
				case "definition":
					// The key test ignores case because the predefined language-level key is
					// lowercase "definition".
					if (!langLevelTBMetaDefinitions.Keys.Contains(origMetaName, StringComparer.InvariantCultureIgnoreCase))
					{
						return;
					}

					item.Definition = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Language:Definition");
					break;

				default:
					// Any other language-level meta must match a definition key exactly, otherwise
					// it is dropped.
					if (!langLevelTBMetaDefinitions.ContainsKey(origMetaName))
					{
						return;
					}

					var value = metaValue;
					if (langLevelTBMetaDefinitions[origMetaName].ValueType == MetaValueType.String)
						value = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Language:{origMetaName}");
					AddCustomMetaValue(item.CustomMetas, langLevelTBMetaDefinitions[origMetaName],
						langLevelTBMetaDefinitions[origMetaName].ValueType == MetaValueType.Image ? target : value);
					break;
			}
		}

		protected void HandleTermLevelMeta(object element, string origMetaName, string metaName, string target, string metaValue, int lineNumber, int linePos)
		{
			// Term metas without a definition are dropped before any built-in handling.
			if (!termLevelTBMetaDefinitions.ContainsKey(origMetaName))
			{
				return;
			}

			var term = element as TBTerm;

			switch (metaName)
			{
				case "CaseSense":
					// Only an exact enum name is applied; any other text leaves the term's current
					// case-sense setting unchanged.
					if (metaValue == TBCaseSense.CaseSensitive.ToString())
						term.CaseSense = TBCaseSense.CaseSensitive;
					else if (metaValue == TBCaseSense.CaseInsensitive.ToString())
						term.CaseSense = TBCaseSense.CaseInsensitive;
					else if (metaValue == TBCaseSense.CaseSensitiveMatchingHomographs.ToString())
						term.CaseSense = TBCaseSense.CaseSensitiveMatchingHomographs;

					break;

				case "Forbidden":
					// Convert.ToBoolean accepts "True" or "False" in any letter case and throws on
					// other text.
					term.IsForbidden = Convert.ToBoolean(metaValue);
					break;

				case "PartialTreshold":
					// As with CaseSense, only an exact TBPartialMatch name changes the term's
					// setting.
					if (metaValue == TBPartialMatch.NoPartialMatch.ToString())
						term.PartialMatch = TBPartialMatch.NoPartialMatch;
					else if (metaValue == TBPartialMatch.PrefixAndSuffix.ToString())
						term.PartialMatch = TBPartialMatch.PrefixAndSuffix;
					else if (metaValue == TBPartialMatch.Prefix.ToString())
						term.PartialMatch = TBPartialMatch.Prefix;
					else if (metaValue == TBPartialMatch.Suffix.ToString())
						term.PartialMatch = TBPartialMatch.Suffix;

					break;

				case "PrefixBoundaries":
					// Boundaries are ';'-separated integers with empty parts dropped, for example
					// "2;5" gives {2, 5}.
					var values = metaValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					var boundaries = new List<int>();
					foreach (var s in values)
					{
						boundaries.Add(Convert.ToInt32(s));
					}

					term.PrefixBoundaries = boundaries.ToArray();
					break;

				case "Example":
					term.Example = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Term:Example");
					break;

				// The grammar fields are stored as read, without the 4096-character limit.
				case "GrammarGender":
					term.GrammarGender = metaValue;
					break;

				case "GrammarNumber":
					term.GrammarNumber = metaValue;
					break;

				case "GrammarPartOfSpeech":
					term.GrammarPartOfSpeech = metaValue;
					break;

				// Custom term fields go through AddCustomMetaValue, which gives image fields the
				// target path instead of the element text.
				default:
					string value = metaValue;
					if (termLevelTBMetaDefinitions[origMetaName].ValueType == MetaValueType.String)
						value = GetTruncatedValueIfNeeded(metaValue, lineNumber, linePos, $"Term:{origMetaName}");
					AddCustomMetaValue(term.CustomMetas, termLevelTBMetaDefinitions[origMetaName],
						termLevelTBMetaDefinitions[origMetaName].ValueType == MetaValueType.Image ? target : value);
					break;
			}
		}

		protected void InitEntryLevelTBMetaDefinitions()
		{
			// Clearing first lets a new pass start from the predefined fields only.
			entryLevelTBMetaDefinitions.Clear();
			// Predefined entry fields, each keyed by its Name and given index 0, so they sort
			// before XCS fields.
			entryLevelTBMetaDefinitions.AddRange(
				new List<MetaDefinition>() {
					new MetaDefinition("Creator", MetaValueType.String, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("CreateTime", MetaValueType.Date, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("LastModified", MetaValueType.Date, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("Modifier", MetaValueType.String, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("Domain", MetaValueType.String, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("Subject", MetaValueType.String, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("Client", MetaValueType.String, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("Project", MetaValueType.String, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("ImageCaption", MetaValueType.String, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("Image", MetaValueType.Image, MetaValueLevel.EntryLevel, 0),
					new MetaDefinition("Note", MetaValueType.String, MetaValueLevel.EntryLevel, 0),
				}, def => def.Name);
			// The key is lowercase "definition" while the definition's name stays "Definition", so
			// an exact lookup for "Definition" does not find it.
			entryLevelTBMetaDefinitions.Add("Definition".ToLower(), new MetaDefinition("Definition", MetaValueType.String, MetaValueLevel.EntryLevel, 0));
		}

		protected void InitLangLevelTBMetaDefinitions()
		{
			langLevelTBMetaDefinitions.Clear();
			langLevelTBMetaDefinitions.Add("Definition".ToLower(), new MetaDefinition("Definition", MetaValueType.String, MetaValueLevel.LanguageLevel, 0));
		}

		protected void InitTermLevelTBMetaDefinitions()
		{
			termLevelTBMetaDefinitions.Clear();
			// CaseSense and PartialTreshold take every enum name as their allowed values; the name
			// PartialTreshold is the key HandleTermLevelMeta switches on.
			termLevelTBMetaDefinitions.AddRange(
				new List<MetaDefinition>() {
					new MetaDefinition("CaseSense", MetaValueType.SinglePicklist, MetaValueLevel.TermLevel, Enum.GetNames(typeof(TBCaseSense)).ToList(), 0),
					new MetaDefinition("Forbidden", MetaValueType.Bool, MetaValueLevel.TermLevel, 0),
					new MetaDefinition("PartialTreshold", MetaValueType.SinglePicklist, MetaValueLevel.TermLevel, Enum.GetNames(typeof(TBPartialMatch)).ToList(), 0),
					new MetaDefinition("PrefixBoundaries", MetaValueType.IntegerVector, MetaValueLevel.TermLevel, 0),
					new MetaDefinition("Example", MetaValueType.String, MetaValueLevel.TermLevel, 0),
					new MetaDefinition("GrammarGender", MetaValueType.String, MetaValueLevel.TermLevel, 0),
					new MetaDefinition("GrammarNumber", MetaValueType.String, MetaValueLevel.TermLevel, 0),
					new MetaDefinition("GrammarPartOfSpeech", MetaValueType.String, MetaValueLevel.TermLevel, 0),
				}, def => def.Name);
			termLevelTBMetaDefinitions.Add("Definition".ToLower(), new MetaDefinition("Definition", MetaValueType.String, MetaValueLevel.TermLevel, 0));
		}

		protected MetaInfo ExtractMetaInfo()
		{
			if (Reader == null)
				throw new InvalidOperationException("Cannot extract meta information because XmlReader is null");

			// Line, position, attributes, empty-element flag and local name must all be captured
			// before ReadMetaValue, because ReadInnerXml moves the reader past the element.
			var lineInfo = GetXmlLineInfo();
			var lineNumber = GetLineNumber();
			var listNumPos = lineInfo.LinePosition;
			var metaType = Reader.GetAttribute("type");
			var isEmptyElement = Reader.IsEmptyElement;
			var target = Reader.GetAttribute("target");
			var metaDefinitionType = Reader.LocalName;
			var metaValue = ReadMetaValue();
			// The type attribute becomes MetaInfo.MetaName and the element's local name becomes
			// MetaDefinitionType.
			return new MetaInfo(lineNumber, listNumPos, metaType, isEmptyElement, target, metaDefinitionType, metaValue);
		}

		protected string ReadMetaValue()
		{
			if (Reader == null)
				return string.Empty;

			// ReadInnerXml returns markup with entities escaped. Only &amp;, &lt;, &gt; and &quot;
			// are turned back into characters.
			return UnescapeXMLContent(Reader.ReadInnerXml());
		}

		/// <summary>
		/// Virtual so a subclass can report line numbers differently, for example for a rewritten
		/// input file.
		/// </summary>
		protected virtual int GetLineNumber() => GetXmlLineInfo().LineNumber;

		/// <summary>
		/// Joins parts with '#', for example ("12", "5") gives "12#5".
		/// </summary>
		protected string ConcatWithHashtag(params string[] args) => string.Join("#", args);

		protected string ConcatWithHashtag(params int[] args) => string.Join("#", args);

		/// <summary>
		/// "&amp;amp;" is replaced last so that "&amp;amp;lt;" becomes the literal text "&amp;lt;"
		/// instead of "&lt;".
		/// </summary>
		protected string UnescapeXMLContent(string text) =>
			text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&amp;", "&");

		/// <summary>
		/// Returns the value cut to 4096 characters when needed and logs the field name and
		/// position for the cut.
		/// </summary>
		protected string GetTruncatedValueIfNeeded(string value, int lineNumber, int linePosition, string fieldName)
		{
			if (TruncateValueIfNeeded(value, out var newValue))
			{
				LogLongFieldValueWarning(lineNumber, linePosition, fieldName);
			}

			return newValue;
		}

		protected bool TruncateValueIfNeeded(string value, out string newValue)
		{
			// A 5000-character value becomes its first 4096 characters and increments
			// LongFieldValueCount; a value of exactly 4096 characters is kept.
			if (value.Length > 4096)
			{
				LongFieldValueCount++;
				newValue = value.Substring(0, 4096);
				return true;
			}

			newValue = value;
			return false;
		}

		protected IXmlLineInfo GetXmlLineInfo() => Reader as IXmlLineInfo;

		private string GetImagePath(string target)
		{
			// A file path without a directory part resolves against the current directory.
			var baseDir = Path.GetDirectoryName(TBXFilePath);
			var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
			var imagePath = Path.GetFullPath(Path.Combine(basePath, target));
			// The trailing separator stops a sibling directory with the same prefix from matching,
			// so a base of "/data/tb" does not accept "/data/tb2/a.png".
			var basePrefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
			// A target such as "img/a.png" resolves inside the base directory and is returned;
			// "../a.png", or an absolute path elsewhere, yields null.
			return imagePath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase) ? imagePath : null;
		}

		protected void LogWarnings()
		{
			// The summary title is written once, only if at least one counter is above zero.
			if (XcsDTDErrorCount > 0 || TbxDTDErrorCount > 0 || XsdErrorCount > 0 ||
				BuiltInMetaNameCollisionCount > 0 || MissingLanguageCount > 0 || MetaNameCollisionCount > 0 ||
				MissingXCSDefinitionCount > 0 || DifferentXCSDefCount > 0 || MissingImageFileCount > 0 ||
				MissingTargetAttributeCount > 0 || InvalidFloatFormatCount > 0 || InvalidIntegerVectorFormatCount > 0 ||
				InvalidIntegerFormatCount > 0 || InvalidBoolFormatCount > 0 || InvalidDateFormatCount > 0 ||
				UndefinedPicklistValueCount > 0 || InvalidPicklistValueImportedAsStringCount > 0 ||
				MissingDescripLevelCount > 0 || LongFieldValueCount > 0)
			{
				JobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.Title", ImportOptions.UICulture));
				JobInfo.LogWarning("--------------------------");
			}

			if (XcsDTDErrorCount > 0)
				LogWarningSummary("XCSDTDErrorCount", XcsDTDErrorCount);
			if (TbxDTDErrorCount > 0)
				LogWarningSummary("TBXDTDErrorCount", TbxDTDErrorCount);
			if (XsdErrorCount > 0)
				LogWarningSummary("XSDErrorCount", XsdErrorCount);
			if (BuiltInMetaNameCollisionCount > 0)
				LogWarningSummary("BuiltInMetaNameCollisionCount", BuiltInMetaNameCollisionCount);
			if (MissingLanguageCount > 0)
				LogWarningSummary("MissingLanguageCount", MissingLanguageCount);
			if (MetaNameCollisionCount > 0)
				LogWarningSummary("MetaNameCollisionCount", MetaNameCollisionCount);
			if (MissingXCSDefinitionCount > 0)
				LogWarningSummary("MissingXCSDefinitionCount", MissingXCSDefinitionCount);
			if (DifferentXCSDefCount > 0)
				LogWarningSummary("DifferentXCSDefCount", DifferentXCSDefCount);
			if (MissingImageFileCount > 0)
				LogWarningSummary("MissingImageFileCount", MissingImageFileCount);
			if (MissingTargetAttributeCount > 0)
				LogWarningSummary("MissingTargetAttributeCount", MissingTargetAttributeCount);
			if (InvalidFloatFormatCount > 0)
				LogWarningSummary("InvalidFloatFormatCount", InvalidFloatFormatCount);
			if (InvalidIntegerVectorFormatCount > 0)
				LogWarningSummary("InvalidIntegerVectorFormatCount", InvalidIntegerVectorFormatCount);
			if (InvalidIntegerFormatCount > 0)
				LogWarningSummary("InvalidIntegerFormatCount", InvalidIntegerFormatCount);
			if (InvalidBoolFormatCount > 0)
				LogWarningSummary("InvalidBoolFormatCount", InvalidBoolFormatCount);
			if (InvalidDateFormatCount > 0)
				LogWarningSummary("InvalidDateFormatCount", InvalidDateFormatCount);
			if (UndefinedPicklistValueCount > 0)
				LogWarningSummary("UndefinedPicklistValueCount", UndefinedPicklistValueCount);
			if (InvalidPicklistValueImportedAsStringCount > 0)
				LogWarningSummary("InvalidPicklistValueImportedAsStringCount", InvalidPicklistValueImportedAsStringCount);
			if (MissingDescripLevelCount > 0)
				LogWarningSummary("MissingDescripLevelCount", MissingDescripLevelCount);
			if (LongFieldValueCount > 0)
				LogWarningSummary("LongFieldValue", LongFieldValueCount);
		}

		protected void LogWarning(string message)
		{
			// The warning header is written before the first message of this parser, or never if
			// the constructor was told it was already written.
			if (!WarningHeaderLogged)
			{
				JobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.Warnings.Title", ImportOptions.UICulture));
				JobInfo.LogWarning("--------------------------");
				WarningHeaderLogged = true;
			}

			JobInfo.LogWarning(message);
		}

		protected void LogWarningSummary(string localizationKey, int count)
		{
			// The localized label is followed directly by the count.
			JobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString($"TBXImporter.WarningSummary.{localizationKey}", ImportOptions.UICulture) + count.ToString());
		}

		protected void LogWarningMessage(string localizationKey, params string[] args)
		{
			// The localized format string is filled with the arguments in order, and the same key
			// and arguments are recorded in RecordedWarnings.
			var format = RentaZoResourceManager.Instance.GetWebLogicString($"TBXImporter.WarningMessage.{localizationKey}", ImportOptions.UICulture);
			LogWarning(string.Format(format, args));

			RecordedWarnings.Add(new TBImportWarning(localizationKey, args));
		}

		protected void LogLongFieldValueWarning(int lineNumber, int linePosition, string fieldName)
		{
			LogWarningMessage("LongFieldValue", lineNumber.ToString(), linePosition.ToString(), fieldName);
		}

		private void LogBuiltInMetaNameCollisionWarning(string name)
		{
			LogWarningMessage("BuiltInMetaNameCollision", name, $"{name}_2");
		}

		protected string ReplaceUnderscoresIfNeeded(string value)
		{
			// With the option on, "in_progress" becomes "in progress"; values without underscores
			// are returned as they are.
			if (ImportOptions.ReplaceUnderscoresInPicklists && value.Contains("_"))
				return value.Replace("_", " ");

			return value;
		}

		protected Encoding GetEncoding()
		{
			// The StreamReader detects byte order marks, and the loop looks only at the prologue:
			// it stops at the body element, or when the input ends, without reading the rest.
			using (var tbxReader = new XmlTextReader(new StreamReader(TBXFilePath, true)))
			{
				tbxReader.XmlResolver = null;
				while (tbxReader.Read())
				{
					if (tbxReader.NodeType == XmlNodeType.XmlDeclaration)
					{
						string encodingName = tbxReader.GetAttribute("encoding");
						if (string.IsNullOrEmpty(encodingName))
							continue;
						// Encoding.GetEncoding throws for a name it does not know, so an unknown
						// declared encoding ends the call with an exception.
						return Encoding.GetEncoding(encodingName);
					}
					if (tbxReader.Name.Equals(bodyTagName))
						break;
				}
			}

			return Encoding.UTF8; //default TBX encoding
		}

		/// <summary>
		/// An unknown level gets a fresh empty dictionary, so anything added through it is
		/// discarded.
		/// </summary>
		protected Dictionary<string, MetaDefinition> GetTBMetaDefinitions(MetaValueLevel level)
		{
			Dictionary<string, MetaDefinition> definitions;
			switch (level)
			{
				case MetaValueLevel.EntryLevel:
					definitions = entryLevelTBMetaDefinitions;
					break;
				case MetaValueLevel.LanguageLevel:
					definitions = langLevelTBMetaDefinitions;
					break;
				case MetaValueLevel.TermLevel:
					definitions = termLevelTBMetaDefinitions;
					break;
				default:
					definitions = new Dictionary<string, MetaDefinition>();
					break;
			}

			return definitions;
		}

		/// <summary>
		/// Any level other than entry or language maps to the term scope.
		/// </summary>
		protected static TBMetaScope GetMetaScope(MetaValueLevel level)
		{
			TBMetaScope metaScope;
			switch (level)
			{
				case MetaValueLevel.EntryLevel:
					metaScope = TBMetaScope.EntryLevel;
					break;
				case MetaValueLevel.LanguageLevel:
					metaScope = TBMetaScope.LanguageLevel;
					break;
				case MetaValueLevel.TermLevel:
					metaScope = TBMetaScope.TermLevel;
					break;
				default:
					metaScope = TBMetaScope.TermLevel;
					break;
			}

			return metaScope;
		}

		protected static (string prefix, string metaName, string suffix) ExtractPrefixAndSuffix(string metaName, XCSMetaDefinition xcsDef)
		{
			string prefix = string.Empty;
			string suffix = string.Empty;
			string postfix = MetaValueConverters.MmqPostfix;
			// A name ending in the postfix followed by a scope name, such as "Status" + postfix +
			// "TermLevel", is split into "Status" and a suffix that starts at the first occurrence
			// of the postfix.
			if (metaName.EndsWith(postfix + TBMetaScope.EntryLevel) || metaName.EndsWith(postfix + TBMetaScope.LanguageLevel) ||
				metaName.EndsWith(postfix + TBMetaScope.TermLevel))
			{
				suffix = metaName.Substring(metaName.IndexOf(postfix));
				metaName = metaName.Substring(0, metaName.IndexOf(postfix));
			}

			// The prefix is only determined here; ProcessMetaDefinition removes it from the name.
			prefix = MetaValueConverters.GetMetaValueTypePrefixOrEmptyString(xcsDef.ValueType);
			return (prefix, metaName, suffix);
		}

		/// <summary>
		/// Mutable data for one meta element. MetaName first holds the type attribute and is later
		/// rewritten by ProcessMetaDefinition and the same-depth collision handler.
		/// </summary>
		protected class MetaInfo
		{
			public MetaInfo(int lineNumber, int linePosition, string metaName, bool isEmptyElement, string target, string metaDefinitionType, string metaValue)
			{
				LineNumber = lineNumber;
				LinePosition = linePosition;
				MetaName = metaName;
				IsEmptyElement = isEmptyElement;
				Target = target;
				MetaDefinitionType = metaDefinitionType;
				MetaValue = metaValue;
			}

			public int LineNumber { get; set; }

			public int LinePosition { get; set; }

			public string MetaName { get; set; }

			public bool IsEmptyElement { get; set; }

			public string Target { get; set; }

			public string MetaDefinitionType { get; set; }

			public string MetaValue { get; set; }
		}
	}
}
