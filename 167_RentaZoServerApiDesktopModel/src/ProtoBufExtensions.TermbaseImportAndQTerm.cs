/*
 * Builds protobuf-net wire contracts in code, without attributes, for termbase import, CSV import,
 * MultiTerm export, search history and QTerm settings types. Each private extension method takes
 * one RuntimeTypeModel, picks out one type, binds member names to fixed field numbers with
 * AddField, and for base classes declares derived types with AddSubType. Nearly every type is
 * added with default behaviour turned off, so only the members listed here are serialized. The
 * numbers and member names together form the contract that the reading side must share. These
 * methods have to run on a model before it serializes any of these types, because protobuf-net
 * will not let a type's layout change once it has built a serializer for it.
 */
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
		/// <summary>
		/// Maps five TBXImportOptions members by their plain names. Each statement calls Add again
		/// for the same type. protobuf-net hands back the MetaType already held by the model, so
		/// each AddField extends one contract instead of starting a new one.
		/// </summary>
		private static void RegisterTBXImportOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Passing false as applyDefaultBehaviour stops protobuf-net from inferring members
			// from attributes or public members, so any member not listed is left out of the
			// message. The member name must match exactly, including case, or AddField throws when
			// it cannot find the member.
			model.Add(typeof (TBXImportOptions), false)
				.AddField(1, "multitermImportMode");
			model.Add(typeof (TBXImportOptions), false)
				.AddField(2, "replaceUnderscoresInPicklists");
			model.Add(typeof (TBXImportOptions), false)
				.AddField(3, "uiCulture");
			model.Add(typeof (TBXImportOptions), false)
				.AddField(4, "culture");
			// Renumbering a field breaks the reading of data written under the old number. New
			// members therefore go after the highest number in use, here 5.
			model.Add(typeof (TBXImportOptions), false)
				.AddField(5, "RemoveEntryAndTermLevelTopics");
		}

		/// <summary>
		/// This is the only Add call among these methods that passes true, so protobuf-net applies
		/// its usual rules to CultureInfo instead of working from an explicit field list.
		/// </summary>
		private static void RegisterCultureInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (System.Globalization.CultureInfo), true);
		}

		/// <summary>
		/// A name of the form &lt;X&gt;k__BackingField is the hidden field C# creates behind the
		/// auto-property X. The contract therefore binds to that storage, not to the property
		/// itself. Renaming the property changes the hidden name, and registration then fails to
		/// find the member.
		/// </summary>
		private static void RegisterPrepareTabularDataForImportParams(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.PrepareTabularDataForImportParams), false)
				.AddField(1, "<FileUploadId>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.PrepareTabularDataForImportParams), false)
				.AddField(2, "<IsZip>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.PrepareTabularDataForImportParams), false)
				.AddField(3, "<IsExcel>k__BackingField");
		}

		/// <summary>
		/// Status and Format are bound exactly as written. They resolve to whichever field or
		/// property of PrepareTabularDataResult carries that name.
		/// </summary>
		private static void RegisterPrepareTabularDataResult(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.PrepareTabularDataResult), false)
				.AddField(1, "Status");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.PrepareTabularDataResult), false)
				.AddField(2, "Format");
		}

		/// <summary>
		/// PreviewParams carries two members. Field 1 binds to the storage behind CsvParserSettings
		/// and field 2 to the storage behind LineNum.
		/// </summary>
		private static void RegisterPreviewParams(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.PreviewParams), false)
				.AddField(1, "<CsvParserSettings>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.PreviewParams), false)
				.AddField(2, "<LineNum>k__BackingField");
		}

		/// <summary>
		/// CsvParserSettings maps three auto-property backing fields as 1 to 3. A reader with a
		/// different order of numbers would put the encoding code page, delimiter and header flag
		/// into the wrong members.
		/// </summary>
		private static void RegisterCsvParserSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvParserSettings), false)
				.AddField(1, "<EncodingCodePage>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvParserSettings), false)
				.AddField(2, "<Delimiter>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvParserSettings), false)
				.AddField(3, "<FirstRowIsHeader>k__BackingField");
		}

		/// <summary>
		/// Preview is added with no fields. As registered here, its message carries no data of its
		/// own.
		/// </summary>
		private static void RegisterPreview(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.Preview), false);
		}

		/// <summary>
		/// A single member, the storage behind IsMultilineCsv, goes out as field 1.
		/// </summary>
		private static void RegisterGetCsvColumnMappingOptionsParams(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetCsvColumnMappingOptionsParams), false)
				.AddField(1, "<IsMultilineCsv>k__BackingField");
		}

		/// <summary>
		/// Maps the parser settings and the language column index of
		/// GetDefaultCsvLanguageMappingsParams as fields 1 and 2.
		/// </summary>
		private static void RegisterGetDefaultCsvLanguageMappingsParams(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvLanguageMappingsParams), false)
				.AddField(1, "<ParserSettings>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvLanguageMappingsParams), false)
				.AddField(2, "<LanguageColumnIdx>k__BackingField");
		}

		/// <summary>
		/// The result message pairs the LanguageMappings member (field 1) with the
		/// ThereAreNewLanguages flag (field 2).
		/// </summary>
		private static void RegisterGetDefaultCsvLanguageMappingsResult(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvLanguageMappingsResult), false)
				.AddField(1, "<LanguageMappings>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvLanguageMappingsResult), false)
				.AddField(2, "<ThereAreNewLanguages>k__BackingField");
		}

		/// <summary>
		/// Maps LanguageMapping as two fields: the CSV language name (field 1) and the language
		/// code (field 2). Field numbers are counted per type, so these do not clash with field 1
		/// and 2 of other types.
		/// </summary>
		private static void RegisterLanguageMapping(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.LanguageMapping), false)
				.AddField(1, "<CsvLangName>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.LanguageMapping), false)
				.AddField(2, "<LangCode>k__BackingField");
		}

		/// <summary>
		/// Binds the TbId and ParserSettings auto-property storage of
		/// ApplyCsvImportMappingToFileParams as fields 1 and 2.
		/// </summary>
		private static void RegisterApplyCsvImportMappingToFileParams(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ApplyCsvImportMappingToFileParams), false)
				.AddField(1, "<TbId>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ApplyCsvImportMappingToFileParams), false)
				.AddField(2, "<ParserSettings>k__BackingField");
		}

		/// <summary>
		/// CsvImportMapping holds Id, Name, TbId and ColumnMappings as fields 1 to 4. All four bind
		/// to auto-property storage, so renaming any of those properties breaks this registration.
		/// </summary>
		private static void RegisterCsvImportMapping(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportMapping), false)
				.AddField(1, "<Id>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportMapping), false)
				.AddField(2, "<Name>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportMapping), false)
				.AddField(3, "<TbId>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportMapping), false)
				.AddField(4, "<ColumnMappings>k__BackingField");
		}

		/// <summary>
		/// ColumnMapping maps header text, mapping state, the selected option and language mappings
		/// as fields 1 to 4.
		/// </summary>
		private static void RegisterColumnMapping(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ColumnMapping), false)
				.AddField(1, "<HeaderText>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ColumnMapping), false)
				.AddField(2, "<MappingState>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ColumnMapping), false)
				.AddField(3, "<SelectedMappingOption>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ColumnMapping), false)
				.AddField(4, "<LanguageMappings>k__BackingField");
		}

		/// <summary>
		/// ColumnMappingOption maps MappingType, LangCode and Meta as fields 1 to 3.
		/// </summary>
		private static void RegisterColumnMappingOption(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ColumnMappingOption), false)
				.AddField(1, "<MappingType>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ColumnMappingOption), false)
				.AddField(2, "<LangCode>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.ColumnMappingOption), false)
				.AddField(3, "<Meta>k__BackingField");
		}

		/// <summary>
		/// Registers TBMeta with Name as field 1 and Level as field 2.
		/// </summary>
		private static void RegisterTBMeta(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.TBMeta), false)
				.AddField(1, "<Name>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.TBMeta), false)
				.AddField(2, "<Level>k__BackingField");
		}

		/// <summary>
		/// Fields 1 to 4 bind to auto-property storage, while field 5 names
		/// AllowNewLanguagesForSingleLineCsv directly. That means a plain field or a property of
		/// that name, whichever the type declares.
		/// </summary>
		private static void RegisterGetDefaultCsvMappingsParams(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvMappingsParams), false)
				.AddField(1, "<ParserSettings>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvMappingsParams), false)
				.AddField(2, "<IsMultilineCsv>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvMappingsParams), false)
				.AddField(3, "<FirstRowIsHeader>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvMappingsParams), false)
				.AddField(4, "<PreviewLineNum>k__BackingField");
			// Because AddField finds members by name, AllowNewLanguagesForSingleLineCsv must stay
			// declared under exactly this name for registration to succeed.
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvMappingsParams), false)
				.AddField(5, "AllowNewLanguagesForSingleLineCsv");
		}

		/// <summary>
		/// CsvImportOptions uses seven fields. The first six bind to auto-property storage and the
		/// seventh binds to HasExcelFile by its own name.
		/// </summary>
		private static void RegisterCsvImportOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportOptions), false)
				.AddField(1, "<ParserSettings>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportOptions), false)
				.AddField(2, "<LayoutType>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportOptions), false)
				.AddField(3, "<ColumnMappings>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportOptions), false)
				.AddField(4, "<ImportMode>k__BackingField");
			// The member name AllowAddNewLanguges has to match the property as declared, spelling
			// included, for its storage to be found.
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportOptions), false)
				.AddField(5, "<AllowAddNewLanguges>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportOptions), false)
				.AddField(6, "<DefaultValues>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.CsvImportOptions), false)
				.AddField(7, "HasExcelFile");
		}

		/// <summary>
		/// TBMetaWithValue pairs Meta (field 1) with Value (field 2).
		/// </summary>
		private static void RegisterTBMetaWithValue(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.TBMetaWithValue), false)
				.AddField(1, "<Meta>k__BackingField");
			model.Add(typeof (RentaZo.Termbase.Common.Server.CsvImport.TBMetaWithValue), false)
				.AddField(2, "<Value>k__BackingField");
		}

		/// <summary>
		/// ExportToMultitermOptions maps seven members by their own names, from filterGuid as 1 to
		/// fieldMapping as 7.
		/// </summary>
		private static void RegisterExportToMultitermOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.ExportToMultitermOptions), false)
				.AddField(1, "filterGuid");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.ExportToMultitermOptions), false)
				.AddField(2, "outputLang");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.ExportToMultitermOptions), false)
				.AddField(3, "metaFilter");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.ExportToMultitermOptions), false)
				.AddField(4, "languages");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.ExportToMultitermOptions), false)
				.AddField(5, "omitRentazoMeta");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.ExportToMultitermOptions), false)
				.AddField(6, "underscorizePicklistValues");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.ExportToMultitermOptions), false)
				.AddField(7, "fieldMapping");
		}

		/// <summary>
		/// MetaFilterItem maps Scope as field 1 and Name as field 2.
		/// </summary>
		private static void RegisterMetaFilterItem(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.MetaFilterItem), false)
				.AddField(1, "Scope");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MetaFilterItem), false)
				.AddField(2, "Name");
		}

		/// <summary>
		/// MultiTermExportMapping carries the two values that ForbiddenTrueValue and
		/// ForbiddenFalseValue hold, as fields 1 and 2.
		/// </summary>
		private static void RegisterMultiTermExportMapping(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.MultiTermExportMapping), false)
				.AddField(1, "ForbiddenTrueValue");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.MultiTermExportMapping), false)
				.AddField(2, "ForbiddenFalseValue");
		}

		/// <summary>
		/// MappedExportField pairs a field name with its mapped name, as fields 1 and 2.
		/// </summary>
		private static void RegisterMappedExportField(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.MappedExportField), false)
				.AddField(1, "FieldName");
			model.Add(typeof (RentaZo.Termbase.Common.Server.MultiTermExport.MappedExportField), false)
				.AddField(2, "MappedFieldName");
		}

		/// <summary>
		/// GetTBSearchHistoryParam maps five members by name. The sort field and direction are
		/// fields 1 and 2, count and pageNum are 3 and 4, and filter is 5.
		/// </summary>
		private static void RegisterGetTBSearchHistoryParam(this ProtoBuf.Meta.RuntimeTypeModel model)
	    {
	        model.Add(typeof (RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryParam), false)
	            .AddField(1, "orderByField");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryParam), false)
                .AddField(2, "isAscending");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryParam), false)
                .AddField(3, "count");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryParam), false)
                .AddField(4, "pageNum");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryParam), false)
                .AddField(5, "filter");
        }

	    /// <summary>
	    /// TBSearchHistoryFilter maps term as field 1 and isSuccessful as field 2.
	    /// </summary>
	    private static void RegisterTBSearchHistoryFilter(this ProtoBuf.Meta.RuntimeTypeModel model)
	    {
	        model.Add(typeof (RentaZo.Termbase.Common.Server.TBSearchHistory.TBSearchHistoryFilter), false)
	            .AddField(1, "term");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.TBSearchHistoryFilter), false)
                .AddField(2, "isSuccessful");
        }

	    /// <summary>
	    /// The result pairs searchHistory (field 1) with total (field 2).
	    /// </summary>
	    private static void RegisterGetTBSearchHistoryResult(this ProtoBuf.Meta.RuntimeTypeModel model)
	    {
	        model.Add(typeof (RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryResult), false)
	            .AddField(1, "searchHistory");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryResult), false)
                .AddField(2, "total");
        }

	    /// <summary>
	    /// TBSearchHistoryItem maps five members, from term as 1 to count as 5. Its field 5 is
	    /// unrelated to field 3 named count in GetTBSearchHistoryParam, because numbers only have
	    /// meaning within one type.
	    /// </summary>
	    private static void RegisterTBSearchHistoryItem(this ProtoBuf.Meta.RuntimeTypeModel model)
	    {
	        model.Add(typeof (RentaZo.Termbase.Common.Server.TBSearchHistory.TBSearchHistoryItem), false)
	            .AddField(1, "term");
	        model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.TBSearchHistoryItem), false)
	            .AddField(2, "langCode");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.TBSearchHistoryItem), false)
                .AddField(3, "isSuccessful");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.TBSearchHistoryItem), false)
                .AddField(4, "lastSearch");
            model.Add(typeof(RentaZo.Termbase.Common.Server.TBSearchHistory.TBSearchHistoryItem), false)
                .AddField(5, "count");
        }

		/// <summary>
		/// QTermBrowseTermsClientData uses fields 1 to 10 with no gaps. A new member would take 11.
		/// </summary>
		private static void RegisterQTermBrowseTermsClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(1, "Permission");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(2, "TBGlobalInfo");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(3, "Filters");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(4, "DefaultFilterGuid");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(5, "HasTopic");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(6, "IsTBCorrupt");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(7, "ProfileBrowseTermBaseSettingsXml");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(8, "AssignableUsers");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(9, "DoesTermBaseExists");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData), false)
				.AddField(10, "HasRequestedGlobalPermission");
		}

		/// <summary>
		/// TBFilterInfo maps seven members by name. Most are lower camel case, while IsDefault at 6
		/// is Pascal case, and each must match the declared name exactly.
		/// </summary>
		private static void RegisterTBFilterInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBFilterInfo), false)
				.AddField(1, "guid");
			model.Add(typeof (RentaZo.Termbase.Common.TBFilterInfo), false)
				.AddField(2, "tbGuid");
			model.Add(typeof (RentaZo.Termbase.Common.TBFilterInfo), false)
				.AddField(3, "tbName");
			model.Add(typeof (RentaZo.Termbase.Common.TBFilterInfo), false)
				.AddField(4, "name");
			model.Add(typeof (RentaZo.Termbase.Common.TBFilterInfo), false)
				.AddField(5, "description");
			model.Add(typeof (RentaZo.Termbase.Common.TBFilterInfo), false)
				.AddField(6, "IsDefault");
			model.Add(typeof (RentaZo.Termbase.Common.TBFilterInfo), false)
				.AddField(7, "criterion");
		}

		/// <summary>
		/// QTermSearchTermsClientData maps ProfileSearchSettingsXml, TermBases, Languages and Users
		/// as fields 1 to 4.
		/// </summary>
		private static void RegisterQTermSearchTermsClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSearchTermsClientData), false)
				.AddField(1, "ProfileSearchSettingsXml");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSearchTermsClientData), false)
				.AddField(2, "TermBases");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSearchTermsClientData), false)
				.AddField(3, "Languages");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSearchTermsClientData), false)
				.AddField(4, "Users");
		}

		/// <summary>
		/// TBHeaderInfo is the only type here that reaches field 16. In the protobuf encoding,
		/// numbers 1 to 15 fit their key in one byte. Number 16 needs two, because (16 &lt;&lt; 3)
		/// = 128 already exceeds the seven bits of a single varint byte.
		/// </summary>
		private static void RegisterTBHeaderInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(1, "guid");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(2, "name");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(3, "description");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(4, "languages");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(5, "isQTerm");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(6, "readOnly");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(7, "isModerated");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(8, "lastModified");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(9, "authorInfo");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(10, "clientID");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(11, "projectID");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(12, "defaultDomain");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(13, "defaultSubject");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(14, "numberOfEntries");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(15, "permission");
			model.Add(typeof (RentaZo.Termbase.Common.Server.TBHeaderInfo), false)
				.AddField(16, "isIntact");
		}

		/// <summary>
		/// QTermHomeClientData maps AllLanguagesOfAllTBs, Termbases and ProfileSearchSettingsXml as
		/// fields 1 to 3.
		/// </summary>
		private static void RegisterQTermHomeClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermHomeClientData), false)
				.AddField(1, "AllLanguagesOfAllTBs");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermHomeClientData), false)
				.AddField(2, "Termbases");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermHomeClientData), false)
				.AddField(3, "ProfileSearchSettingsXml");
		}

		/// <summary>
		/// QTermPermissionsParam adds TBInfo as its own field 1, alongside what it inherits from
		/// QTermSettingsParamBase through sub-type tag 8.
		/// </summary>
		private static void RegisterQTermPermissionsParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermPermissionsParam), false)
				.AddField(1, "TBInfo");
		}

		/// <summary>
		/// QTermDefinitionParam has no fields of its own. As registered here, only the base data
		/// reached through QTermSettingsParamBase's sub-type tag 4 is carried.
		/// </summary>
		private static void RegisterQTermDefinitionParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermDefinitionParam), false);
		}

		/// <summary>
		/// This field 1 lives in the derived type's own number space, nested under sub-type tag 5.
		/// It does not collide with field 1 of QTermSettingsParamBase.
		/// </summary>
		private static void RegisterQTermEditFilterParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermEditFilterParam), false)
				.AddField(1, "FilterGuid");
		}

		/// <summary>
		/// QTermLanguagesParam adds GlobalSettingsDBKey as field 1 under the base's tag 6.
		/// </summary>
		private static void RegisterQTermLanguagesParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermLanguagesParam), false)
				.AddField(1, "GlobalSettingsDBKey");
		}

		/// <summary>
		/// QTermNewTermBaseParam adds the same member name as field 1 under the base's tag 7. The
		/// name is looked up on this type separately.
		/// </summary>
		private static void RegisterQTermNewTermBaseParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermNewTermBaseParam), false)
				.AddField(1, "GlobalSettingsDBKey");
		}

		/// <summary>
		/// QTermPropertiesParam adds GlobalSettingsDBKey as field 1 under the base's tag 9.
		/// </summary>
		private static void RegisterQTermPropertiesParam(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermPropertiesParam), false)
				.AddField(1, "GlobalSettingsDBKey");
		}

		/// <summary>
		/// On the base type, fields 1 to 3 and sub-type tags 4 to 9 share one number space, so a
		/// new derived type needs a number no base field or tag uses, here 10 or higher. When
		/// reading, protobuf-net chooses the derived type from the tag, not from the .NET type
		/// name. Changing a tag therefore breaks deserializing data written with the old one.
		/// </summary>
		private static void RegisterQTermSettingsParamBase(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSettingsParamBase), false)
				.AddField(1, "IsInAdminRole");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSettingsParamBase), false)
				.AddField(2, "TermBaseGuid");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSettingsParamBase), false)
				.AddField(3, "RequiredPermission");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSettingsParamBase), false)
				.AddSubType(4, typeof (RentaZo.Termbase.Common.Server.QTermDefinitionParam))
				.AddSubType(5, typeof (RentaZo.Termbase.Common.Server.QTermEditFilterParam))
				.AddSubType(6, typeof (RentaZo.Termbase.Common.Server.QTermLanguagesParam))
				.AddSubType(7, typeof (RentaZo.Termbase.Common.Server.QTermNewTermBaseParam))
				.AddSubType(8, typeof (RentaZo.Termbase.Common.Server.QTermPermissionsParam))
				.AddSubType(9, typeof (RentaZo.Termbase.Common.Server.QTermPropertiesParam));
		}

		/// <summary>
		/// QTermPermissionsClientData maps TBName, TBPermissions and Users as fields 1 to 3, nested
		/// under sub-type tag 9 of QTermSettingsClientDataBase.
		/// </summary>
		private static void RegisterQTermPermissionsClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermPermissionsClientData), false)
				.AddField(1, "TBName");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermPermissionsClientData), false)
				.AddField(2, "TBPermissions");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermPermissionsClientData), false)
				.AddField(3, "Users");
		}

		/// <summary>
		/// PermissionDetail maps PermissionId, ExpirationDate and AvailableFilters as fields 1 to
		/// 3. These are read inside the sub-type tag 6 that UserDetail declares for it.
		/// </summary>
		private static void RegisterPermissionDetail(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.PermissionDetail), false)
				.AddField(1, "PermissionId");
			model.Add(typeof (RentaZo.Termbase.Common.Server.PermissionDetail), false)
				.AddField(2, "ExpirationDate");
			model.Add(typeof (RentaZo.Termbase.Common.Server.PermissionDetail), false)
				.AddField(3, "AvailableFilters");
		}

		/// <summary>
		/// UserDetail maps five members, and the same number space then takes sub-type tag 6 for
		/// PermissionDetail. A PermissionDetail written where a UserDetail is expected therefore
		/// carries the UserDetail fields plus its own part nested under 6.
		/// </summary>
		private static void RegisterUserDetail(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.UserDetail), false)
				.AddField(1, "SidGuid");
			model.Add(typeof (RentaZo.Termbase.Common.Server.UserDetail), false)
				.AddField(2, "isUser");
			model.Add(typeof (RentaZo.Termbase.Common.Server.UserDetail), false)
				.AddField(3, "Name");
			model.Add(typeof (RentaZo.Termbase.Common.Server.UserDetail), false)
				.AddField(4, "NameWithDomain");
			model.Add(typeof (RentaZo.Termbase.Common.Server.UserDetail), false)
				.AddField(5, "Description");
			model.Add(typeof (RentaZo.Termbase.Common.Server.UserDetail), false)
				.AddSubType(6, typeof (RentaZo.Termbase.Common.Server.PermissionDetail));
		}

		/// <summary>
		/// QTermDefinitionClientData maps MetaDefinitions as field 1 under sub-type tag 4 of the
		/// client-data base.
		/// </summary>
		private static void RegisterQTermDefinitionClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermDefinitionClientData), false)
				.AddField(1, "MetaDefinitions");
		}

		/// <summary>
		/// QTermEditFilterClientData maps MetaDefinitions and Filters as fields 1 and 2 under the
		/// base's tag 5.
		/// </summary>
		private static void RegisterQTermEditFilterClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermEditFilterClientData), false)
				.AddField(1, "MetaDefinitions");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermEditFilterClientData), false)
				.AddField(2, "Filters");
		}

		/// <summary>
		/// QTermFiltersClientData maps Filters and ProfileBrowseTermBaseSettingsXml as fields 1 and
		/// 2 under the base's tag 6.
		/// </summary>
		private static void RegisterQTermFiltersClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermFiltersClientData), false)
				.AddField(1, "Filters");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermFiltersClientData), false)
				.AddField(2, "ProfileBrowseTermBaseSettingsXml");
		}

		/// <summary>
		/// QTermLanguagesClientData maps GlobalSettings as field 1 under the base's tag 7.
		/// </summary>
		private static void RegisterQTermLanguagesClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermLanguagesClientData), false)
				.AddField(1, "GlobalSettings");
		}

		/// <summary>
		/// QTermNewTermBaseClientData maps MetaDefinitions and GlobalSettings as fields 1 and 2
		/// under the base's tag 8.
		/// </summary>
		private static void RegisterQTermNewTermBaseClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermNewTermBaseClientData), false)
				.AddField(1, "MetaDefinitions");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermNewTermBaseClientData), false)
				.AddField(2, "GlobalSettings");
		}

		/// <summary>
		/// QTermPropertiesClientData maps GlobalSettings as field 1 under the base's tag 10.
		/// </summary>
		private static void RegisterQTermPropertiesClientData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermPropertiesClientData), false)
				.AddField(1, "GlobalSettings");
		}

		/// <summary>
		/// The base keeps three shared fields and declares seven derived types under tags 4 to 10.
		/// The next free number on this type is 11, whether it is used for a field or a sub-type.
		/// </summary>
		private static void RegisterQTermSettingsClientDataBase(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSettingsClientDataBase), false)
				.AddField(1, "TBGlobalInfo");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSettingsClientDataBase), false)
				.AddField(2, "Permission");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSettingsClientDataBase), false)
				.AddField(3, "HasGlobalPermission");
			model.Add(typeof (RentaZo.Termbase.Common.Server.QTermSettingsClientDataBase), false)
				.AddSubType(4, typeof (RentaZo.Termbase.Common.Server.QTermDefinitionClientData))
				.AddSubType(5, typeof (RentaZo.Termbase.Common.Server.QTermEditFilterClientData))
				.AddSubType(6, typeof (RentaZo.Termbase.Common.Server.QTermFiltersClientData))
				.AddSubType(7, typeof (RentaZo.Termbase.Common.Server.QTermLanguagesClientData))
				.AddSubType(8, typeof (RentaZo.Termbase.Common.Server.QTermNewTermBaseClientData))
				.AddSubType(9, typeof (RentaZo.Termbase.Common.Server.QTermPermissionsClientData))
				.AddSubType(10, typeof (RentaZo.Termbase.Common.Server.QTermPropertiesClientData));
		}

		/// <summary>
		/// TBMetaDefinitionData maps only definitions, as field 1.
		/// </summary>
		private static void RegisterTBMetaDefinitionData(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBMetaDefinitionData), false)
				.AddField(1, "definitions");
		}

		/// <summary>
		/// TBValueSetMetaDefinition's allowedValues is field 1 in its own number space, which is
		/// nested under tag 1 of TBStringMetaDefinition.
		/// </summary>
		private static void RegisterTBValueSetMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBValueSetMetaDefinition), false)
				.AddField(1, "allowedValues");
		}

		/// <summary>
		/// TBStringMetaDefinition has no fields here and only declares TBValueSetMetaDefinition
		/// under tag 1. Any field later added to this type must therefore use 2 or higher.
		/// </summary>
		private static void RegisterTBStringMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBStringMetaDefinition), false)
				.AddSubType(1, typeof (RentaZo.Termbase.Common.TBValueSetMetaDefinition));
		}

		/// <summary>
		/// Registered with neither fields nor sub-types, so as defined here the type contributes no
		/// members of its own to the message.
		/// </summary>
		private static void RegisterTBIntegerMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBIntegerMetaDefinition), false);
		}

		/// <summary>
		/// Like the integer definition, this type is added with an empty contract.
		/// </summary>
		private static void RegisterTBFloatingPointMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBFloatingPointMetaDefinition), false);
		}

		/// <summary>
		/// The boolean definition type is likewise added with an empty contract.
		/// </summary>
		private static void RegisterTBBooleanMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBBooleanMetaDefinition), false);
		}

		/// <summary>
		/// The date-time definition type is added without fields, so none of its members are
		/// serialized under this registration.
		/// </summary>
		private static void RegisterTBDateTimeMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBDateTimeMetaDefinition), false);
		}

		/// <summary>
		/// The image definition type is added with no fields or sub-types.
		/// </summary>
		private static void RegisterTBImageMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBImageMetaDefinition), false);
		}

		/// <summary>
		/// The case-sensitivity definition type is added with an empty member list.
		/// </summary>
		private static void RegisterTBCaseSenseMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBCaseSenseMetaDefinition), false);
		}

		/// <summary>
		/// The partial-match definition type is also added without fields. Adding one means
		/// choosing numbers starting at 1 for this type alone.
		/// </summary>
		private static void RegisterTBPartialMatchMetaDefinition(this ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof (RentaZo.Termbase.Common.TBPartialMatchMetaDefinition), false);
		}
	}
}
