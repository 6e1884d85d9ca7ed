/*
 * Serializable parameter and result types that carry CSV and tabular import settings, previews,
 * default column and language mappings and import outcomes between callers and import jobs. Most
 * rely on binary serialization through [Serializable], so their field names and types form the
 * stored shape, and [OptionalField] marks members that older streams may lack;
 * PrepareTabularDataResult uses data contracts instead. TBMeta identifies a metadata item by name
 * and level with case-insensitive name equality, and TBMetaWithValue pairs one with a value for
 * CsvImportOptions.DefaultValues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using RentaZo.Common.Job;

namespace RentaZo.Termbase.Common.Server.CsvImport
{
	[Serializable]
	public class CsvImportMappingNameAndId
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
	}

	[Serializable]
	public class CsvImportOptions
	{
		/// <summary>
		/// Static, so one list is shared by all instances and binary serialization never writes it;
		/// the array behind it holds exactly five mapping types.
		/// </summary>
		public static readonly IReadOnlyList<ColumnMappingType> MultiLineSingleColumnMappingTypes =
			new[]
			{
				ColumnMappingType.EntryId, ColumnMappingType.Language, ColumnMappingType.LanguageDef,
				ColumnMappingType.Term, ColumnMappingType.TermInfo
			};
		public CsvParserSettings ParserSettings { get; set; }
		public CsvLayoutType LayoutType { get; set; }
		public List<ColumnMapping> ColumnMappings { get; set; }
		public CsvImportMode ImportMode { get; set; }
		public bool AllowAddNewLanguges { get; set; }
		
		////WCF backwards compatibility
		[OptionalField]
		public bool HasExcelFile;

		public List<TBMetaWithValue> DefaultValues { get; set; }
	}

	[Serializable]
	[JobResultType]
	public class ImportSummary
	{
		public int RowNum { get; set; }
		public int EntryNum { get; set; }
		public int EntryWithErrorNum { get; set; }
		public int ImportedEntryNum { get; set; }
		public int FailedToImportEntryNum { get; set; }

		public int NumberOfErrors { get; set; }
		public int NumberOfWarnings { get; set; }
		public Exception Exception { get; set; }

		public Guid ReportFileId { get; set; }

		/// <summary>
		/// Warnings come before errors in this parameter list, while the body assigns errors first,
		/// so callers must pass the two counts in this order.
		/// </summary>
		public ImportSummary(int rowNum, int entryNum, int entryWithErrorNum, int importedEntryNum, int failedToImportEntryNum,
			int numberOfWarnings, int numberOfErrors, Guid reportFileId)
		{
			RowNum = rowNum;
			EntryNum = entryNum;
			EntryWithErrorNum = entryWithErrorNum;
			ImportedEntryNum = importedEntryNum;
			FailedToImportEntryNum = failedToImportEntryNum;
			ReportFileId = reportFileId;
			NumberOfErrors = numberOfErrors;
			NumberOfWarnings = numberOfWarnings;
			// Null marks a summary built from counts rather than from a failure.
			Exception = null;
		}

		/// <summary>
		/// Failure form: every count is zero, including the error and warning totals, which keep
		/// their default, and the exception is kept alongside the report file id.
		/// </summary>
		public ImportSummary(Guid reportFileId, Exception ex)
		{
			RowNum = 0;
			EntryNum = 0;
			EntryWithErrorNum = 0;
			ImportedEntryNum = 0;
			FailedToImportEntryNum = 0;
			ReportFileId = reportFileId;
			Exception = ex;
		}
	}

	[Serializable]
	public class CsvParserSettings
	{
		public int EncodingCodePage { get; set; }
		public char Delimiter { get; set; }
		public bool FirstRowIsHeader { get; set; }

		/// <summary>
		/// The code page is a number and the delimiter a single char, so a separator longer than
		/// one character cannot be expressed.
		/// </summary>
		public CsvParserSettings(int encodingCodePage, char delimiter, bool firstRowIsHeader)
		{
			EncodingCodePage       = encodingCodePage;
			Delimiter     = delimiter;
			FirstRowIsHeader = firstRowIsHeader;
		}
	}

	[Serializable]
	public class FileEncoding : IComparable<FileEncoding>
	{
		public string CodePage { get; set; }
		public string Name { get; set; }

		public FileEncoding(string codePage, string name)
		{
			CodePage = codePage;
			Name = name;
		}

		/// <summary>
		/// Orders encodings by display name using a culture-sensitive comparison; a null Name sorts
		/// before any non-null name.
		/// </summary>
		public int CompareTo(FileEncoding other)
			=> string.Compare(Name, other.Name);

		public override string ToString()
			=> Name;
	}

	[Serializable]
	public class GetCsvColumnMappingOptionsParams
	{
		public bool IsMultilineCsv { get; private set; }

		public GetCsvColumnMappingOptionsParams(bool isMultilineCsv)
		{
			IsMultilineCsv = isMultilineCsv;
		}
	}

	[Serializable]
	public class GetDefaultCsvLanguageMappingsParams
	{
		public CsvParserSettings ParserSettings { get; set; }
		public int LanguageColumnIdx { get; set; }
	}

	[Serializable]
	[JobResultType]
	public class GetDefaultCsvLanguageMappingsResult
	{
		public List<LanguageMapping> LanguageMappings { get; set; }
		public bool ThereAreNewLanguages { get; set; }

		public GetDefaultCsvLanguageMappingsResult(List<LanguageMapping> languageMappings, bool thereAreNewLanguages)
		{
			LanguageMappings = languageMappings;
			ThereAreNewLanguages = thereAreNewLanguages;
		}
	}

	[Serializable]
	public class GetDefaultCsvMappingsParams
	{
		public CsvParserSettings ParserSettings { get; private set; }
		/// <summary>
		/// Public field that the constructor does not set, so callers assign it afterwards; a
		/// stream written without it deserializes as false.
		/// </summary>
		[OptionalField]
		public bool AllowNewLanguagesForSingleLineCsv;
		public bool IsMultilineCsv { get; private set; }
		/// <summary>
		/// Held separately from ParserSettings.FirstRowIsHeader; the constructor sets the two from
		/// different arguments and does not compare them.
		/// </summary>
		public bool FirstRowIsHeader { get; private set; }
		public int PreviewLineNum { get; private set; }

		public GetDefaultCsvMappingsParams(CsvParserSettings parserSettings, bool isMultilineCsv, bool firstRowIHeader, int previewLineNum)
		{
			ParserSettings = parserSettings;
			IsMultilineCsv = isMultilineCsv;
			FirstRowIsHeader = firstRowIHeader;
			PreviewLineNum = previewLineNum;
		}
	}

	[Serializable]
	[JobResultType]
	public class GetDefaultCsvMappingsResult
	{
        /// <summary>
        /// ThereAreNewLanguages is nullable here, so this result may leave it unanswered, while
        /// GetDefaultCsvLanguageMappingsResult uses a plain bool.
        /// </summary>
        public GetDefaultCsvMappingsResult(List<ColumnMapping> columnMappings, string[][] previewData, bool? thereAreNewLanguages)
		{
			ColumnMappings = columnMappings;
			PreviewData = previewData;
			ThereAreNewLanguages = thereAreNewLanguages;
		}

		public List<ColumnMapping> ColumnMappings { get; set; }
		public string[][] PreviewData { get; set; }
		public bool? ThereAreNewLanguages { get; set; }
	}

	[Serializable]
	[DebuggerDisplay("LanguageMapping (CsvLangName: {CsvLangName}, LangCode: {LangCode})")]
	public class LanguageMapping
	{
		public string CsvLangName { get; set; }
		public string LangCode { get; set; }
		public LanguageMapping() { }
		public LanguageMapping(string csvLangName, string langCode)
		{
			CsvLangName = csvLangName;
			LangCode = langCode;
		}
	}

	[Serializable]
	public class PrepareTabularDataForImportParams
	{
		public Guid FileUploadId { get; set; }
		public bool IsZip { get; set; }
		public bool IsExcel { get; set; }	
		public PrepareTabularDataForImportParams(Guid fileUploadId, bool isZip, bool isExcel)
		{
			FileUploadId = fileUploadId;
			IsZip = isZip;
			IsExcel = isExcel;
		}
	}

	/// <summary>
	/// Uses data contracts on public fields instead of [Serializable]; Format is null whenever the
	/// constructor is called without it.
	/// </summary>
	[DataContract]
	public class PrepareTabularDataResult
	{
		[DataMember]
		public PrepareTabularDataResultStatus Status;
		[DataMember]
		public PrepareTabularDataFormat? Format;

		public PrepareTabularDataResult(PrepareTabularDataResultStatus status, PrepareTabularDataFormat? format = null)
		{
			Status = status;
			Format = format;
		}
	}

	[Serializable]
	public class Preview
	{
		public string[][] PreviewData { get; set; }
		public Preview(string[][] previewData)
		{
			PreviewData = previewData;
		}
	}

	[Serializable]
	public class PreviewParams
	{
		public CsvParserSettings CsvParserSettings { get; set; }
		public int LineNum { get; set; }
		public PreviewParams(CsvParserSettings csvParserSettings, int lineNum)
		{
			CsvParserSettings = csvParserSettings;
			LineNum = lineNum;
		}
	}

	/// <summary>
	/// Not marked serializable; as a reference type with a public field, one instance can be handed
	/// to several holders, and a count raised by one is seen by all.
	/// </summary>
	public class FileRowCounter
	{
		public int RowNum;

		public FileRowCounter()
		{
			RowNum = 0;
		}
	}

	[Serializable]
	public class TBMeta
	{
		public string Name { get; set; }

		public TBMetaLevel Level { get; set; }

		public TBMeta() { }

		public TBMeta(string name, TBMetaLevel level)
		{
			Name = name;
			Level = level;
		}

		/// <summary>
		/// Names compare case-insensitively, and GetHashCode uses the same case-insensitive
		/// comparison, so "Note"/Entry and "note"/Entry are Equals and hash alike.
		/// </summary>
		public override bool Equals(object obj)
		{
			var asMeta = obj as TBMeta;
			if (asMeta == null)
				return false;
			// Level must match exactly and only the name ignores case, so "Note"/Entry equals
			// "NOTE"/Entry but not "Note"/Lang.
			return string.Compare(Name, asMeta.Name, ignoreCase: true) == 0 && Level == asMeta.Level;
		}

		public override int GetHashCode()
			=> unchecked(StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name ?? string.Empty) * 31 + Level.GetHashCode());

		public static TBMeta FromTBMetaDefinition(TBMetaDefinition def)
		{
			TBMetaLevel level;
			// Maps each of the three definition scopes onto its level, with Language becoming
			// Lang; any other scope throws ArgumentOutOfRangeException.
			switch (def.Scope)
			{
				case TBMetaScope.Entry:
					level = TBMetaLevel.Entry;
					break;
				case TBMetaScope.Language:
					level = TBMetaLevel.Lang;
					break;
				case TBMetaScope.Term:
					level = TBMetaLevel.Term;
					break;
				default:
					throw new ArgumentOutOfRangeException("Unsupported scope.");
			}
			return new TBMeta(def.Name, level);
		}
	}

	[Serializable]
	public class TBMetaWithValue
	{
		public TBMeta Meta { get; set; }
		public string Value { get; set; }

		public TBMetaWithValue(TBMeta meta, string value)
		{
			Meta = meta;
			Value = value;
		}
	}
}
