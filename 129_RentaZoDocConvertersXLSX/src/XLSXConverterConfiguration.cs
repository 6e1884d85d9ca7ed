/*
 * Holds the import settings of a spreadsheet document filter and moves them between four forms:
 * its own fields, an XML stream (SaveDataContent and LoadDataContent), a settings DTO
 * (UpdateDataContent and GetDataContent), and another instance (CopyData). The constructor loads
 * an embedded XML tag configuration into xmlconfig. Each read of XMLConfiguration rewrites that
 * tag configuration's non-translation flags from the current settings and then returns it.
 * Settings must therefore be changed before XMLConfiguration is read for the changes to reach the
 * tag configuration. Range lists and range rules are cloned or rebuilt whenever data is copied in,
 * so instances never share them.
 */
using Bridarix.Utils;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using RentaZo.DocConverters.XML;
using RentaZo.Server.Api.DocConverters.Model.Xlsx;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

using CompatibilityHandlingDuringImport = RentaZo.DocConverters.OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport;

namespace RentaZo.DocConverters.XLSX
{
	/// <summary>
	/// Binary serialization restores fields without running the constructor or field initializers.
	/// The fields marked OptionalField stay at their type default when an older stream lacks them,
	/// except compatibilityHandling, which the OnDeserializing handler presets.
	/// </summary>
	[Serializable]
	public class XLSXConverterConfiguration : DocumentConverterConfigurationBase, IOpenXMLConverterConfiguration, IDocumentConverterConfigSettings<XlsxConverterSettingsDto>
	{
		/// <summary>
		/// A new ChainingInformation is built on every read from seven fixed flags; no setting of
		/// this class affects it.
		/// </summary>
		public override ChainingInformation ChainingInformation => new ChainingInformation(true, false, true, false, true, false, true);

		#region Versions
		/// <summary>
		/// Each value's name is written as the version attribute through ToString and matched as a
		/// literal in LoadDataContent. A new version needs a case in both switches there.
		/// </summary>
		private enum Versions
		{
			V1
		}
		#endregion // Versions

		/// <summary>
		/// SaveDataContent always writes this version, so saved data is always read back through
		/// the V1 branch.
		/// </summary>
		private const Versions CurrentVersion = Versions.V1;

		#region Filter- and attribute names
		/// <summary>
		/// LoadDataContent rejects any stream whose filtername attribute differs from this text.
		/// </summary>
		public const string Val_FilterName = "XLSX Filter";

		/// <summary>
		/// These attribute names form the persisted format. LoadDataContent finds them by name, so
		/// renaming one makes previously saved data fail or fall back to defaults.
		/// </summary>
		private const string Att_Version = "version";
		
		private const string Att_LinearizationDirection = "lindir";

		private const string Att_IgnoreLocalFormattingInChain = "ignorelocalformattinginchain";

		private const string Att_ImportSheetLabels = "importsheetlabels";

		private const string Att_CorrectSheetRefs = "correctsheetrefs";

		private const string Att_ImportHeaderFooter = "importheaderfooter";
	
		private const string Att_ImportChartAndTextbox = "importchartandtextbox";

		private const string Att_ImportAltTexts = "importalttexts";

		private const string Att_SkipHiddenRowsAndColumns = "skiphiddenrowsandcolumns";

		private const string Att_ImportHiddenWorksheets = "importhiddenworksheets";

		private const string Att_ImportFormulae = "importformulae";

		private const string Att_ImportNewLineInline = "importnewlineinline";

		private const string Att_RangeImportManner = "rangeimportmanner";
		
		private const string Att_ImportComments = "importcomments";

		private const string Att_CommentImportOption = "commio";

		private const string Att_CommentRelativePositionC = "commrpc";

		private const string Att_CommentRelativePositionR = "commrpr";

		private const string Att_ImportContext = "importcontext";

		private const string Att_ContextImportOption = "contxtio";

		private const string Att_ContextRelativePositionC = "contxtrpc";

		private const string Att_ContextRelativePositionR = "contxtrpr";

		private const string Att_ImportCellComments = "importcellcomments";

		private const string Att_CompatibilityHandling = "compatibilityhandling";

		/// <summary>
		/// These child element names are looked up in the fixed order Ranges, CommentRules,
		/// ContextRules. The load loops stop when the reader reaches a node with the same name
		/// again.
		/// </summary>
		private const string Tag_Rages = "Ranges";

		private const string Tag_CommentRules = "CommentRules";

		private const string Tag_ContextRules = "ContextRules";

		/// <summary>
		/// LoadDataContent compares against this exact text, so any other value, including "Yes" or
		/// "true", reads as false.
		/// </summary>
		private const string Val_yes = "yes";

		private const string Val_no = "no";
		#endregion

		#region Versioned data
		#region V1
		/// <summary>
		/// Backed by linDir, which is declared in the data members region and defaults to
		/// LeftRightTopDown.
		/// </summary>
		internal LinearizationDirection LinDirection
		{
			get => linDir;
			set => linDir = value;
		}

		/// <summary>
		/// When an older serialized stream lacks this field, it stays false. LoadDataContent also
		/// resets it to false when the attribute is absent.
		/// </summary>
		[OptionalField]
		private bool ignoreLocalFormattingInChain;
		public bool IgnoreLocalFormattingInChain
		{
			get => ignoreLocalFormattingInChain;
			set => ignoreLocalFormattingInChain = value;
		}

		/// <summary>
		/// ApplyConfigChangesToXmlConfig uses this to decide whether the sheetname tag is
		/// translated at all.
		/// </summary>
		public bool ImportSheetLabels
		{
			get => importSheetLabels;
			set => importSheetLabels = value;
		}

		internal bool CorrectSheetNameReferences
		{
			get => correctSheetNameReferences;
			set => correctSheetNameReferences = value;
		}

		internal bool ImportHeaderFooter
		{
			get => importHeaderFooter;
			set => importHeaderFooter = value;
		}

		internal bool ImportChartAndTextbox
		{
			get => importChartAndTextbox;
			set => importChartAndTextbox = value;
		}

		/// <summary>
		/// The constructor sets this to true, but deserialization skips the constructor. An older
		/// stream without the field therefore leaves it false.
		/// </summary>
		[OptionalField]
		private bool importAltTexts;
		internal bool ImportAltTexts
		{
			get => importAltTexts;
			set => importAltTexts = value;
		}

		/// <summary>
		/// When true, ApplyConfigChangesToXmlConfig marks row and column visibility attributes with
		/// the value "false" as non-translatable.
		/// </summary>
		private bool skipHiddenCells;
		internal bool SkipHiddenCells
		{
			get => skipHiddenCells;
			set => skipHiddenCells = value;
		}

		private bool importHiddenWorksheets;
		internal bool ImportHiddenWorksheets
		{
			get => importHiddenWorksheets;
			set => importHiddenWorksheets = value;
		}

		/// <summary>
		/// When false, ApplyConfigChangesToXmlConfig gives the formulaGuid attribute the
		/// NonTransIfNotSpecified type with the empty GUID text as its listed value.
		/// </summary>
		private bool importFormulaCells;
		internal bool ImportFormulaCells
		{
			get => importFormulaCells;
			set => importFormulaCells = value;
		}

		private bool importNewLineInline;
		internal bool ImportNewLineInline
		{
			get => importNewLineInline;
			set => importNewLineInline = value;
		}

		/// <summary>
		/// Decides whether definedContentRanges lists the ranges to import or the ranges to leave
		/// out. GetImportScope ignores it when the list is empty.
		/// </summary>
		private RangeImportManner importManner;
		internal RangeImportManner ImportManner
		{
			get => importManner;
			set => importManner = value;
		}

		/// <summary>
		/// Persisted by name through ToString and Enum.Parse, so renaming a value breaks loading of
		/// saved data.
		/// </summary>
		internal enum RangeImportManner
		{
			ImportSpecifiedRanges,
			ExcludeSpecifiedRanges
		}

		private bool importCellComments;
		internal bool ImportCellComments
		{
			get => importCellComments;
			set => importCellComments = value;
		}

		private bool importComments;
		internal bool ImportComments
		{
			get => importComments;
			set => importComments = value;
		}

		private bool importContext;
		internal bool ImportContext
		{
			get => importContext;
			set => importContext = value;
		}

		/// <summary>
		/// Chooses between the single default rule (RelativePositions) and the per-range
		/// commentRangeRules (CustomRules).
		/// </summary>
		private CommentImportOptions commentImportOption;
		internal CommentImportOptions CommentImportOption
		{
			get => commentImportOption;
			set => commentImportOption = value;
		}
		/// <summary>
		/// Persisted by name and mapped one-to-one to ImportCommentsFrom.
		/// </summary>
		internal enum CommentImportOptions
		{
			RelativePositions,
			CustomRules
		}

		/// <summary>
		/// A column of -1 and a row of 0 become, through GetRelativePosition, an offset of 1 to the
		/// Left and an offset of 0 Below. LoadDataContent and a disabling SetComments replace this
		/// object, while SetDefaultRangeRule mutates it in place.
		/// </summary>
		private RangeRule defaultCommentRangeRule = new RangeRule { RangeString = "", RelativeColumn = "-1", RelativeRow = "0" };
		internal RangeRule DefaultCommentRangeRule => defaultCommentRangeRule;

		/// <summary>
		/// With the default UseCommentImportOptions, GetContextIdCellRangeRelativePositions reports
		/// the comment rules instead of contextRangeRules.
		/// </summary>
		private ContextImportOptions contextImportOption = ContextImportOptions.UseCommentImportOptions;
		internal ContextImportOptions ContextImportOption
		{
			get => contextImportOption;
			set => contextImportOption = value;
		}
		/// <summary>
		/// Persisted by name. ToXlsxModel and ToCommonModel map all three values to
		/// ImportContextIdsFrom and back.
		/// </summary>
		internal enum ContextImportOptions
		{
			RelativePositions,
			UseCommentImportOptions,
			CustomRules
		}

		/// <summary>
		/// Has the same default offsets as the comment rule and the same replace-or-mutate
		/// handling, through SetContextIds.
		/// </summary>
		private RangeRule defaultContextRangeRule = new RangeRule { RangeString = "", RelativeColumn = "-1", RelativeRow = "0" };
		internal RangeRule DefaultContextRangeRule => defaultContextRangeRule;

		/// <summary>
		/// Callers never get this list itself. They change it through the Add, Remove, Change and
		/// Clear methods, SetImportScope or LoadDataContent.
		/// </summary>
		private readonly List<Range> definedContentRanges = new List<Range>();
		internal Range[] DefinedContentRanges
		{
			// Each read builds a new array of clones, so editing the result does not touch the
			// stored ranges.
			get
			{
				var result = new Range[definedContentRanges.Count];
				for (int i = 0; i < definedContentRanges.Count; i++)
				{
					result[i] = definedContentRanges[i].Clone();
				}

				return result;
			}
		}

		/// <summary>
		/// This list is exposed as is, not copied, so callers edit the stored rules directly.
		/// </summary>
		private readonly BindingList<RangeRule> commentRangeRules = new BindingList<RangeRule>();
		internal BindingList<RangeRule> CommentRangeRules => commentRangeRules;

		private readonly BindingList<RangeRule> contextRangeRules = new BindingList<RangeRule>();
		internal BindingList<RangeRule> ContextRangeRules => contextRangeRules;

		/// <summary>
		/// Marked OptionalField so that older streams deserialize. The OnDeserializing handler
		/// below supplies its value when the stream lacks it.
		/// </summary>
		[OptionalField]
		private CompatibilityHandlingDuringImport compatibilityHandling;
		public CompatibilityHandlingDuringImport CompatibilityHandling
		{
			get => compatibilityHandling;
			set => compatibilityHandling = value;
		}
		#endregion
		#endregion
		/// <summary>
		/// Runs before the formatter restores fields. A value present in the stream overwrites this
		/// preset; when it is absent, KeepAndImportBothBranches remains.
		/// </summary>
		[OnDeserializing]
		private void CompatibilityHandlingCompatibilityHandler(StreamingContext context)
		{
			compatibilityHandling = CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
		}

		#region Data members
		/// <summary>
		/// Persisted by name through ToString and Enum.Parse, and mapped one-to-one by name to
		/// CellProcessingOrder.
		/// </summary>
		internal enum LinearizationDirection
		{
			TopDownLeftRight,
			LeftRightTopDown,
			TopDownRightLeft,
			RightLeftTopDown
		}

		private LinearizationDirection linDir = LinearizationDirection.LeftRightTopDown;

		private bool importSheetLabels = true;
		private bool correctSheetNameReferences = true;

		private bool importHeaderFooter = true;

		private bool importChartAndTextbox = true;

		/// <summary>
		/// Loaded once in the constructor and never replaced. Every XMLConfiguration read mutates
		/// it, and CopyData does not copy it; the copied flags rebuild its state on the next read.
		/// </summary>
		private readonly XmlFilterConfiguration_v2 xmlconfig;
		#endregion

		/// <summary>
		/// Passes true for both flags, so the base receives true three times.
		/// </summary>
		public XLSXConverterConfiguration()
			: this(true, true)
		{
		}

		/// <summary>
		/// Recomputes the tag and attribute non-translation settings from the current flags. Most
		/// branches set both the type and the value list, so a later call overwrites what an
		/// earlier call left. Example: with ImportSheetLabels true and ImportHiddenWorksheets
		/// false, the sheetname visible attribute becomes NonTransIfSpecified with the value
		/// "False".
		/// </summary>
		private void ApplyConfigChangesToXmlConfig()
		{
			var st = xmlconfig.GetTag("sheetname");
			// When sheet labels are not imported, the whole sheetname tag is non-translated, and
			// the visible attribute is cleared below.
			st.NonTranslated = !ImportSheetLabels;
			var visibleAtr = st.GetAttribute("visible");
			if (ImportSheetLabels)
			{
				if (!ImportHiddenWorksheets)
				{
					visibleAtr.NonTransType = AttributeNontranslatebleTypeForTag.NonTransIfSpecified;
					visibleAtr.SetNonTransValues("False");
				}
				else
				{
					visibleAtr.NonTransType = AttributeNontranslatebleTypeForTag.None;
				}
			}
			else
			{
				visibleAtr.NonTransType = AttributeNontranslatebleTypeForTag.None;
				visibleAtr.SetNonTransValues();
			}

			var cell = xmlconfig.GetTag("cell");
			var comment = xmlconfig.GetTag("comment");
			var headerfooter = xmlconfig.GetTag("headerfooter");

			var drawingst = xmlconfig.GetTag("sertext");
			var diagrampt = xmlconfig.GetTag("presentationpart");
			var xmltxt = xmlconfig.GetTag("mtext");
			var tableCaption = xmlconfig.GetTag("caption");
			var hyperlink = new XmlTag_v2("hyperlink");

			// Header and footer text is switched off as a whole tag, not through attribute values.
			headerfooter.NonTranslated = !ImportHeaderFooter;

			// These are the row and column visibility attributes on both cell and comment tags, so
			// hidden rows and columns affect cell text and comments alike.
			var rAt1 = cell.GetAttribute("rowVisible");
			var rAt2 = cell.GetAttribute("colVisible");
			var rAt3 = comment.GetAttribute("rowVisible");
			var rAt4 = comment.GetAttribute("colVisible");

			var rAt8 = cell.GetAttribute("rowVisible");
			var rAt9 = cell.GetAttribute("colVisible");

			// When hidden cells are kept, the types are reset to None and the value lists are
			// emptied.
			if (!SkipHiddenCells)
			{
				rAt1.NonTransType = AttributeNontranslatebleTypeForTag.None;
				rAt1.SetNonTransValues();

				rAt2.NonTransType = AttributeNontranslatebleTypeForTag.None;
				rAt2.SetNonTransValues();

				rAt3.NonTransType = AttributeNontranslatebleTypeForTag.None;
				rAt3.SetNonTransValues();

				rAt4.NonTransType = AttributeNontranslatebleTypeForTag.None;
				rAt4.SetNonTransValues();

				rAt8.NonTransType = AttributeNontranslatebleTypeForTag.None;
				rAt9.SetNonTransValues();
			}
			else
			{
				rAt1.NonTransType = AttributeNontranslatebleTypeForTag.NonTransIfSpecified;
				rAt1.SetNonTransValues("false");

				rAt2.NonTransType = AttributeNontranslatebleTypeForTag.NonTransIfSpecified;
				rAt2.SetNonTransValues("false");

				rAt3.NonTransType = AttributeNontranslatebleTypeForTag.NonTransIfSpecified;
				rAt3.SetNonTransValues("false");

				rAt4.NonTransType = AttributeNontranslatebleTypeForTag.NonTransIfSpecified;
				rAt4.SetNonTransValues("false");

				rAt8.NonTransType = AttributeNontranslatebleTypeForTag.NonTransIfSpecified;
				rAt9.SetNonTransValues("false");
			}

			// The same worksheet visibility attribute is handled on seven tags: cell, comment,
			// headerfooter, sertext, presentationpart, mtext and caption. Each one goes through
			// SetNonTransValues.
			var sat1 = cell.GetAttribute("worksheetVisible");
			var sat2 = comment.GetAttribute("worksheetVisible");
			var sat3 = headerfooter.GetAttribute("worksheetVisible");
			var sat4 = drawingst.GetAttribute("worksheetVisible");
			var sat5 = diagrampt.GetAttribute("worksheetVisible");
			var sat6 = xmltxt.GetAttribute("worksheetVisible");
			var sat7 = tableCaption.GetAttribute("worksheetVisible");

			SetNonTransValues(sat1, ImportHiddenWorksheets);
			SetNonTransValues(sat2, ImportHiddenWorksheets);
			SetNonTransValues(sat3, ImportHiddenWorksheets);
			SetNonTransValues(sat4, ImportHiddenWorksheets);
			SetNonTransValues(sat5, ImportHiddenWorksheets);
			SetNonTransValues(sat6, ImportHiddenWorksheets);
			SetNonTransValues(sat7, ImportHiddenWorksheets);


			var uguid = cell.GetAttribute("formulaGuid");
			// When formulas are imported, the formulaGuid attribute does not affect
			// translatability.
			if (ImportFormulaCells)
			{
				uguid.NonTransType = AttributeNontranslatebleTypeForTag.None;
				uguid.SetNonTransValues();
			}
			else
			{
				uguid.NonTransType = AttributeNontranslatebleTypeForTag.NonTransIfNotSpecified;
				uguid.SetNonTransValues(System.Guid.Empty.ToString());
			}
		}

		/// <summary>
		/// Shared switch for the worksheetVisible attributes. Importing hidden sheets clears the
		/// rule; otherwise the value "false" marks the element non-translatable.
		/// </summary>
		private void SetNonTransValues(XmlAttribute_v2 attr, bool importHiddenSheets)
		{
			if (importHiddenSheets)
			{
				attr.NonTransType = AttributeNontranslatebleTypeForTag.None;
				attr.SetNonTransValues();
			}
			else
			{
				attr.NonTransType = AttributeNontranslatebleTypeForTag.NonTransIfSpecified;
				attr.SetNonTransValues("false");
			}
		}

		/// <summary>
		/// Removes every entry equal to range, not only the first. It walks backwards so that
		/// RemoveAt never shifts an index still to be visited. Example: [A, B, A] minus A removes
		/// index 2, keeps index 1, removes index 0, and leaves [B]. Without a match nothing
		/// changes.
		/// </summary>
		internal void RemoveDefinedContentRange(Range range)
		{
			for (int i = definedContentRanges.Count - 1; i >= 0; --i)
			{
				if (definedContentRanges[i].Equals(range))
				{
					definedContentRanges.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Linear Equals scan. It returns false and leaves the list unchanged on a duplicate. The
		/// given instance is stored itself, not a clone.
		/// </summary>
		internal bool AddDefinedContentRange(Range r)
		{
			foreach (Range check in definedContentRanges)
			{
				if (check.Equals(r))
				{
					return false;
				}
			}
			definedContentRanges.Add(r);
			return true;
		}

		/// <summary>
		/// Overwrites in place without the duplicate check of AddDefinedContentRange. An index
		/// outside the list makes the List indexer throw ArgumentOutOfRangeException.
		/// </summary>
		internal void ChangeDefinedContentRange(int location, Range range)
		{
			definedContentRanges[location] = range;
		}

		internal void ClearDefinedContentRanges()
		{
			definedContentRanges.Clear();
		}

		public override object TagList => xmlconfig.TagList;

		/// <summary>
		/// basicf is passed to both of the base constructor's last two parameters. The embedded XML
		/// resource is loaded into a new XmlFilterConfiguration_v2 and the stream is disposed
		/// afterwards.
		/// </summary>
		public XLSXConverterConfiguration(bool xmlc, bool basicf)
			: base(xmlc, basicf, basicf)
		{
			xmlconfig = new XmlFilterConfiguration_v2();

			using (var s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"RentaZo.DocConverters.XLSX.xmlfilterconfig.xml"))
			{
				xmlconfig.LoadDataContent(s);
			}

			// Set after the resource has loaded, so a new instance imports alternative texts until
			// another setting changes it.
			ImportAltTexts = true;
		}

		/// <summary>
		/// Reading this property has a side effect: it reapplies all flags to xmlconfig before
		/// returning the same shared instance.
		/// </summary>
		[DocConverterTelemetry(DocConverterTelemetryAttributeAction.LogConfigurationValue)]
		public XmlFilterConfiguration_v2 XMLConfiguration
		{
			get
			{
				ApplyConfigChangesToXmlConfig();
				return xmlconfig;
			}
		}

		/// <summary>
		/// True only for KeepAndImportOnlyFallbackBranch; both other handling values give false.
		/// </summary>
		[DocConverterTelemetry(DocConverterTelemetryAttributeAction.LogConfigurationValue)]
		public bool KeepAndImportOnlyFallbackBranch => compatibilityHandling == CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;

		/// <summary>
		/// Fixed values: no setting of this class changes track-changes import or export.
		/// </summary>
		[DocConverterTelemetry(DocConverterTelemetryAttributeAction.LogConfigurationValue)]
		public OpenXMLTrackChangesImportType TrackChangesImportType => OpenXMLTrackChangesImportType.Import;

		[DocConverterTelemetry(DocConverterTelemetryAttributeAction.LogConfigurationValue)]
		public OpenXMLTrackChangesExportType TrackChangesExportType => OpenXMLTrackChangesExportType.ChangeTracked;

		/// <summary>
		/// Returns silently for itself or null. baseCopyData runs before the type check, so for a
		/// different configuration type the base data is already copied when the exception is
		/// thrown.
		/// </summary>
		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			if (this == config) return;
			if (config == null) return;
			baseCopyData(config);
			if (!(config is XLSXConverterConfiguration))
				throw new Exception("Unexpected configuration");
			var sc = config as XLSXConverterConfiguration;

            commentImportOption = sc.commentImportOption;

			// Collections are cleared and refilled with clones, and the default rules are cloned
			// too, so the two configurations share no mutable Range or RangeRule.
			commentRangeRules.Clear();
			foreach (var rule in sc.commentRangeRules)
			{
				commentRangeRules.Add(rule.Clone());
			}

			contextImportOption = sc.contextImportOption;

			contextRangeRules.Clear();
			foreach (var rule in sc.contextRangeRules)
			{
				contextRangeRules.Add(rule.Clone());
			}

			defaultCommentRangeRule = sc.defaultCommentRangeRule.Clone();
			defaultContextRangeRule = sc.defaultContextRangeRule.Clone();

			definedContentRanges.Clear();
			foreach (var r in sc.definedContentRanges)
			{
				definedContentRanges.Add(r.Clone());
			}
            ignoreLocalFormattingInChain = sc.ignoreLocalFormattingInChain;
			importComments = sc.importComments;
			importContext = sc.importContext;
			importFormulaCells = sc.importFormulaCells;
            importNewLineInline = sc.importNewLineInline;
			importHiddenWorksheets = sc.importHiddenWorksheets;
			importManner = sc.importManner;
			importSheetLabels = sc.importSheetLabels;
			correctSheetNameReferences = sc.correctSheetNameReferences;
			importHeaderFooter = sc.importHeaderFooter;
			importChartAndTextbox = sc.importChartAndTextbox;
			importAltTexts = sc.importAltTexts;
			linDir = sc.linDir;
			skipHiddenCells = sc.skipHiddenCells;
			importCellComments = sc.importCellComments;
			compatibilityHandling = sc.compatibilityHandling;
		}

		/// <summary>
		/// Tag prototypes and inline tag information come straight from the embedded tag
		/// configuration. These calls do not first apply the current flags the way XMLConfiguration
		/// does.
		/// </summary>
		public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
		{
			return xmlconfig.GetHandledTagPrototype(name, attnames);
		}

		public override List<TagDefinitionElement> GetInlineTagsInfo()
		{
			return xmlconfig.GetInlineTagsInfo();
		}

		/// <summary>
		/// A constant, independent of the loaded data.
		/// </summary>
		public override bool IsValidXmlConfig => true;

		/// <summary>
		/// Reads back the format SaveDataContent writes. The header checks throw
		/// InvalidDataException, missing required attributes throw ApplicationException, and
		/// Enum.Parse throws ArgumentException on unknown names. Fields read before a failure keep
		/// their new values.
		/// </summary>
		public override void LoadDataContent(Stream stream)
		{
			using (var reader = new XmlTextReader(stream))
			{

				reader.WhitespaceHandling = WhitespaceHandling.Significant;

				// ReadToFollowing searches forward for the first element with this name, wherever
				// it is nested.
				if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				if (!reader.MoveToAttribute("filtername"))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}
				if (reader.Value != Val_FilterName)
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				// Attributes are reached by name with MoveToAttribute, so their order in the
				// stream does not matter.
				if (!reader.MoveToAttribute(Att_Version))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				Versions version;
				var v = reader.Value;
				switch (v)
				{
					case "V1":
						version = Versions.V1;
						break;
					default:
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				switch (version)
				{
					case Versions.V1:
						if (!reader.MoveToAttribute(Att_LinearizationDirection))
							throw new ApplicationException("Attirbute missing: lindir");
						linDir = (LinearizationDirection)Enum.Parse(typeof(LinearizationDirection), reader.Value);

						if (!reader.MoveToAttribute(Att_ImportSheetLabels))
							throw new ApplicationException("Attirbute missing: importsheetlabels");
						importSheetLabels = reader.Value == Val_yes;

						if (!reader.MoveToAttribute(Att_CorrectSheetRefs))
							throw new ApplicationException("Attirbute missing: correctsheetrefs");
						correctSheetNameReferences = reader.Value == Val_yes;

						// Optional attributes get a fixed default first. Example: data without
						// importheaderfooter loads with header and footer import on, and data
						// without ignorelocalformattinginchain loads with that setting off.
						ignoreLocalFormattingInChain = false;
						if (reader.MoveToAttribute(Att_IgnoreLocalFormattingInChain))
						{
							ignoreLocalFormattingInChain = reader.Value == Val_yes;
						}

						importHeaderFooter = true;
						if (reader.MoveToAttribute(Att_ImportHeaderFooter))
						{
							importHeaderFooter = reader.Value == Val_yes;
						}

						importChartAndTextbox = true;
						if (reader.MoveToAttribute(Att_ImportChartAndTextbox))
						{
							importChartAndTextbox = reader.Value == Val_yes;
						}

						// With no reset before it, an absent attribute keeps the current value,
						// which is true on a freshly constructed instance.
						if (reader.MoveToAttribute(Att_ImportAltTexts))
						{
							importAltTexts = reader.Value == Val_yes;
						}

						if (!reader.MoveToAttribute(Att_SkipHiddenRowsAndColumns))
							throw new ApplicationException("Attirbute missing: skiphiddenrowsandcolumns");
						skipHiddenCells = reader.Value == Val_yes;

						if (!reader.MoveToAttribute(Att_ImportHiddenWorksheets))
							throw new ApplicationException("Attirbute missing: importhiddenworksheets");
						importHiddenWorksheets = reader.Value == Val_yes;

						if (!reader.MoveToAttribute(Att_ImportFormulae))
							throw new ApplicationException("Attirbute missing: importformulae");
						importFormulaCells = reader.Value == Val_yes;

						// Also optional with no reset, so an absent attribute leaves
						// importNewLineInline as it was.
						if (reader.MoveToAttribute(Att_ImportNewLineInline))
						{
							importNewLineInline = reader.Value == Val_yes;
						}

						if (!reader.MoveToAttribute(Att_RangeImportManner))
						{
							throw new ApplicationException("Attirbute missing: rangeimportmanner");
						}

						importManner = (RangeImportManner)Enum.Parse(typeof(RangeImportManner), reader.Value);

						if (!reader.MoveToAttribute(Att_ImportComments))
						{
							throw new ApplicationException("Attirbute missing: importcomments");
						}
						importComments = reader.Value == Val_yes;

						if (!reader.MoveToAttribute(Att_CommentImportOption))
						{
							throw new ApplicationException("Attirbute missing: commio");
						}

						commentImportOption = (CommentImportOptions)Enum.Parse(typeof(CommentImportOptions), reader.Value);

						if (!reader.MoveToAttribute(Att_CommentRelativePositionC))
						{
							throw new ApplicationException("Attirbute missing: commrpc");
						}

						// The default rule is replaced by a new object that gets only its column
						// and row here.
						defaultCommentRangeRule = new RangeRule { RelativeColumn = reader.Value };

						if (!reader.MoveToAttribute(Att_CommentRelativePositionR))
						{
							throw new ApplicationException("Attirbute missing: commrpr");
						}

						defaultCommentRangeRule.RelativeRow = reader.Value;

						if (!reader.MoveToAttribute(Att_ImportContext))
						{
							throw new ApplicationException("Attirbute missing: importcontext");
						}
						importContext = reader.Value == Val_yes;

						if (!reader.MoveToAttribute(Att_ContextImportOption))
						{
							throw new ApplicationException("Attirbute missing: contxtio");
						}

						contextImportOption = (ContextImportOptions)Enum.Parse(typeof(ContextImportOptions), reader.Value);

						if (!reader.MoveToAttribute(Att_ContextRelativePositionC))
						{
							throw new ApplicationException("Attirbute missing: contxtrpc");
						}

						defaultContextRangeRule = new RangeRule { RelativeColumn = reader.Value };

						if (!reader.MoveToAttribute(Att_ContextRelativePositionR))
						{
							throw new ApplicationException("Attirbute missing: contxtrpr");
						}

						defaultContextRangeRule.RelativeRow = reader.Value;

						// Optional: an absent attribute leaves the current value, and an
						// unrecognized name falls back to KeepAndImportBothBranches instead of
						// throwing.
						if (reader.MoveToAttribute(Att_CompatibilityHandling))
						{
							if (!Enum.TryParse(reader.Value, out compatibilityHandling))
							{
								compatibilityHandling = CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
							}
						}

						if (!reader.MoveToAttribute(Att_ImportCellComments))
						{
							throw new ApplicationException("Attirbute missing: importcellcomments");
						}
						importCellComments = reader.Value == Val_yes;

						// The reader must reach the elements in the order they are saved, because
						// ReadToFollowing only moves forward.
						if (!reader.ReadToFollowing(Tag_Rages))
						{
							throw new ApplicationException($"Tag expected: {Tag_Rages}");
						}

						// Read moves past the start element. The loop then runs until a node named
						// like the container, its end tag, comes up, and only Range children are
						// parsed.
						reader.Read();
						definedContentRanges.Clear();
						while (reader.Name != Tag_Rages)
						{
							if (reader.Name == "Range")
							{
								// Duplicate ranges in the stream are dropped by
								// AddDefinedContentRange.
								AddDefinedContentRange(Range.LoadDataContent(reader));
							}
							reader.Read();
						}

						if (!reader.ReadToFollowing(Tag_CommentRules))
						{
							throw new ApplicationException($"Tag expected: {Tag_CommentRules}");
						}

						reader.Read();
						commentRangeRules.Clear();
						while (reader.Name != Tag_CommentRules)
						{
							if (reader.Name == "Rule")
							{
								// Rules go through AddRangeRuleToCollection, which drops
								// duplicates and rewrites each range text into normalized form.
								AddRangeRuleToCollection(commentRangeRules, RangeRule.LoadDataContent(reader));
							}
							reader.Read();
						}

						if (!reader.ReadToFollowing(Tag_ContextRules))
						{
							throw new ApplicationException($"Tag expected: {Tag_ContextRules}");
						}

						reader.Read();
						contextRangeRules.Clear();
						while (reader.Name != Tag_ContextRules)
						{
							if (reader.Name == "Rule")
							{
								AddRangeRuleToCollection(contextRangeRules, RangeRule.LoadDataContent(reader));
							}
							reader.Read();
						}

						break;
				}
			}
		}

		/// <summary>
		/// Equals is checked before the range text is normalized, so the check compares the rule as
		/// read. A rule that is added has its RangeString rewritten by parsing it into a Range and
		/// printing it back, which mutates the passed object.
		/// </summary>
		private static void AddRangeRuleToCollection(BindingList<RangeRule> rangeRules, RangeRule rangeRule)
		{
			if (rangeRules.Any(r => r.Equals(rangeRule)))
			{
				return;
			}

			rangeRule.RangeString = new Range(rangeRule.RangeString).ToString();
			rangeRules.Add(rangeRule);
		}

		/// <summary>
		/// Writes every attribute, including the ones LoadDataContent treats as optional, so saved
		/// data always loads back with explicit values.
		/// </summary>
		public override void SaveDataContent(Stream stream)
		{
			using (var sw = new NonClosingStream(stream))
			{
				using (var writer = new XmlTextWriter(sw, System.Text.Encoding.UTF8))
				{
					writer.Formatting = Formatting.Indented;
					writer.WriteStartElement("RentaZoFilterConfiguration");
					writer.WriteAttributeString("filtername", Val_FilterName);
					// Writes "V1", the only text the loader's version switch accepts.
					writer.WriteAttributeString(Att_Version, CurrentVersion.ToString());
					writer.WriteAttributeString(Att_LinearizationDirection, linDir.ToString());
					writer.WriteAttributeString(Att_IgnoreLocalFormattingInChain, ignoreLocalFormattingInChain ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_ImportSheetLabels, importSheetLabels ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_CorrectSheetRefs, correctSheetNameReferences ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_ImportHeaderFooter, importHeaderFooter ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_ImportChartAndTextbox, importChartAndTextbox ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_ImportAltTexts, importAltTexts ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_SkipHiddenRowsAndColumns, skipHiddenCells ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_ImportHiddenWorksheets, importHiddenWorksheets ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_ImportFormulae, importFormulaCells ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_ImportNewLineInline, importNewLineInline ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_RangeImportManner, importManner.ToString());
					writer.WriteAttributeString(Att_ImportComments, ImportComments ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_CommentImportOption, commentImportOption.ToString());
					writer.WriteAttributeString(Att_CommentRelativePositionC, defaultCommentRangeRule.RelativeColumn);
					writer.WriteAttributeString(Att_CommentRelativePositionR, defaultCommentRangeRule.RelativeRow);
					writer.WriteAttributeString(Att_ImportContext, importContext ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_ContextImportOption, contextImportOption.ToString());
					writer.WriteAttributeString(Att_ContextRelativePositionC, defaultContextRangeRule.RelativeColumn);
					writer.WriteAttributeString(Att_ContextRelativePositionR, defaultContextRangeRule.RelativeRow);
					writer.WriteAttributeString(Att_ImportCellComments, importCellComments ? Val_yes : Val_no);
					writer.WriteAttributeString(Att_CompatibilityHandling, compatibilityHandling.ToString());

					// The three child elements are written in the order LoadDataContent expects to
					// find them.
					writer.WriteStartElement(Tag_Rages);
					foreach (var r in definedContentRanges)
					{
						r.SaveDataContent(writer);
					}

					// WriteFullEndElement emits an explicit end tag even for an empty list. The
					// load loops need that tag to stop.
					writer.WriteFullEndElement();

					writer.WriteStartElement(Tag_CommentRules);
					foreach (var r in commentRangeRules)
					{
						r.SaveDataContent(writer);
					}

					writer.WriteFullEndElement();
					writer.WriteStartElement(Tag_ContextRules);
					foreach (var r in contextRangeRules)
					{
						r.SaveDataContent(writer);
					}

					writer.WriteFullEndElement();

					writer.WriteFullEndElement();
					// Pushes buffered output to the stream before the writers are disposed.
					writer.Flush();
				}
			}
		}

		#region NEW_SETTINGS
		/// <summary>
		/// Applies a settings DTO through the properties. IgnoreLocalFormattingInChain is not
		/// mapped here or in GetDataContent, so it keeps its value across a DTO round trip.
		/// </summary>
		public void UpdateDataContent(XlsxConverterSettingsDto setting)
		{
			// Import scope is set first, and it replaces the whole range list.
			SetImportScope(setting);
			LinDirection = ToXlsxModel(setting.CellProcessingOrder);
			ImportSheetLabels = setting.ImportWorksheetNames;
			CorrectSheetNameReferences = setting.AdjustReferences;
			ImportHeaderFooter = setting.IncludeHeaderAndFooter;
			ImportChartAndTextbox = setting.ImportTextFromChartAndTextboxes;
			ImportAltTexts = setting.IncludeAltText;
			SkipHiddenCells = setting.SkipHiddenRows;
			ImportHiddenWorksheets = setting.IncludeHiddenWorksheets;
			ImportFormulaCells = setting.IncludeCellsWithFormulas;
			ImportNewLineInline = setting.ImportLineBreaks;
			SetCommentsAndContextIds(setting);
			CompatibilityHandling = OpenXmlFrameworkConverterExtensions.ToCompatibilityHandlingDuringImport(setting.Compatibility);
		}

		/// <summary>
		/// Builds a DTO from the current fields. Import scope is derived from the range count, so
		/// ImportSelected with no ranges comes back as EntireDocument. Each range row must be
		/// integer text, otherwise int.Parse throws.
		/// </summary>
		public XlsxConverterSettingsDto GetDataContent()
		{
			return new XlsxConverterSettingsDto
			{
				ImportScope = GetImportScope(),
				SelectedCellRanges = GetSelectedCellRanges(),
				CellProcessingOrder = ToCommonModel(LinDirection),
				ImportWorksheetNames = ImportSheetLabels,
				AdjustReferences = CorrectSheetNameReferences,
				IncludeHeaderAndFooter = ImportHeaderFooter,
				ImportTextFromChartAndTextboxes = ImportChartAndTextbox,
				IncludeAltText = ImportAltTexts,
				SkipHiddenRows = SkipHiddenCells,
				IncludeHiddenWorksheets = ImportHiddenWorksheets,
				IncludeCellsWithFormulas = ImportFormulaCells,
				ImportLineBreaks = ImportNewLineInline,
				ImportComments = ImportComments,
				ImportCommentsFrom = ToCommonModel(CommentImportOption),
				CommentRelativePosition = GetRelativePosition(DefaultCommentRangeRule),
				CommentCellRangeRelativePositions = GetCustomRangeRules(CommentRangeRules),
				ImportContextIds = ImportContext,
				ImportContextIdsFrom = ToCommonModel(ContextImportOption),
				ContextIdRelativePosition = GetRelativePosition(DefaultContextRangeRule),
				ContextIdCellRangeRelativePositions = GetContextIdCellRangeRelativePositions(),
				ImportCellComments = ImportCellComments,
				Compatibility = OpenXmlFrameworkConverterExtensions.ToCompatibilityType(CompatibilityHandling)
			};
		}

		/// <summary>
		/// DoNotImportSelected maps to ExcludeSpecifiedRanges; every other scope maps to
		/// ImportSpecifiedRanges. For EntireDocument the list stays empty, which GetImportScope
		/// reads back as EntireDocument. Ranges are built from each CellRange's text and added
		/// without the duplicate check.
		/// </summary>
		private void SetImportScope(XlsxConverterSettingsDto setting)
		{
			ImportManner = setting.ImportScope == ImportScope.DoNotImportSelected ? RangeImportManner.ExcludeSpecifiedRanges : RangeImportManner.ImportSpecifiedRanges;
			definedContentRanges.Clear();
			if (setting.ImportScope != ImportScope.EntireDocument)
			{
				definedContentRanges.AddRange(setting.SelectedCellRanges.Select(r => new Range(r.ToString())));
			}
		}

		/// <summary>
		/// An empty list means EntireDocument whatever the manner. Otherwise the manner decides
		/// between DoNotImportSelected and ImportSelected.
		/// </summary>
		private ImportScope GetImportScope()
		{
			if (definedContentRanges.Count == 0)
				return ImportScope.EntireDocument;
			if (ImportManner == RangeImportManner.ExcludeSpecifiedRanges)
				return ImportScope.DoNotImportSelected;
			return ImportScope.ImportSelected;
		}

		private CellRange[] GetSelectedCellRanges()
		{
			return definedContentRanges.Select(GetCellRange).ToArray();
		}

		/// <summary>
		/// Columns are copied as text, while rows are parsed with int.Parse and throw
		/// FormatException on non-integer text.
		/// </summary>
		private static CellRange GetCellRange(Range range)
		{
			return new CellRange
			{
				Sheet = range.Worksheet,
				StartCell = new Cell { Column = range.LeftColumn, Row = int.Parse(range.TopRow) },
				EndCell = new Cell { Column = range.RightColumn, Row = int.Parse(range.BottomRow) }
			};
		}

		/// <summary>
		/// Comments are set before context identifiers, and cell comments are taken as given.
		/// </summary>
		private void SetCommentsAndContextIds(XlsxConverterSettingsDto setting)
		{
			SetComments(setting);
			SetContextIds(setting);
			ImportCellComments = setting.ImportCellComments;
		}

		/// <summary>
		/// When comments are disabled, the option, the default rule and the custom rules are all
		/// reset to their initial values. When enabled, only the part matching the chosen source is
		/// updated: EntireDocument mutates the default rule, and SpecificCellRanges replaces the
		/// custom rules. The other part keeps its earlier content.
		/// </summary>
		private void SetComments(XlsxConverterSettingsDto setting)
		{
			ImportComments = setting.ImportComments;

			if (!ImportComments)
			{
				CommentImportOption = CommentImportOptions.RelativePositions;
				defaultCommentRangeRule = new RangeRule { RangeString = "", RelativeColumn = "-1", RelativeRow = "0" };
				commentRangeRules.Clear();
				return;
			}

			CommentImportOption = ToXlsxModel(setting.ImportCommentsFrom);
			if (setting.ImportCommentsFrom == ImportCommentsFrom.EntireDocument)
			{
				SetDefaultRangeRule(defaultCommentRangeRule, setting.CommentRelativePosition);
			}
			else
			{
				SetCustomRangeRules(commentRangeRules, setting.CommentCellRangeRelativePositions);
			}
		}

		/// <summary>
		/// Works like SetComments. ApplyRulesFromComments only sets the option and touches neither
		/// the default nor the custom context rules.
		/// </summary>
		private void SetContextIds(XlsxConverterSettingsDto setting)
		{
			ImportContext = setting.ImportContextIds;

			if (!ImportContext)
			{
				ContextImportOption = ContextImportOptions.UseCommentImportOptions;
				defaultContextRangeRule = new RangeRule { RangeString = "", RelativeColumn = "-1", RelativeRow = "0" };
				contextRangeRules.Clear();
				return;
			}

			ContextImportOption = ToXlsxModel(setting.ImportContextIdsFrom);

			switch (setting.ImportContextIdsFrom)
			{
				case ImportContextIdsFrom.EntireDocument:
					SetDefaultRangeRule(defaultContextRangeRule, setting.ContextIdRelativePosition);
					break;
				case ImportContextIdsFrom.SpecificCellRanges:
					SetCustomRangeRules(contextRangeRules, setting.ContextIdCellRangeRelativePositions);
					break;
			}
		}

		/// <summary>
		/// With UseCommentImportOptions the DTO receives the comment rules, because the context
		/// rules are not in effect then.
		/// </summary>
		private CellRangeRelativePosition[] GetContextIdCellRangeRelativePositions()
		{
			return ContextImportOption == ContextImportOptions.UseCommentImportOptions
				? GetCustomRangeRules(CommentRangeRules)
				: GetCustomRangeRules(ContextRangeRules);
		}

		/// <summary>
		/// Mutates the given rule in place and stores the ToString text of the DTO's column and row
		/// objects. GetRelativePosition later reads that text with int.Parse, so it has to be
		/// integer text for GetDataContent to succeed.
		/// </summary>
		private static void SetDefaultRangeRule(RangeRule defaultRangeRule, RelativePosition relativePosition)
		{
			defaultRangeRule.RelativeColumn = relativePosition.RelativeColumn.ToString();
			defaultRangeRule.RelativeRow = relativePosition.RelativeRow.ToString();
		}

		/// <summary>
		/// The sign picks the direction and the magnitude becomes the offset. Example: column "-3"
		/// and row "2" give Offset 3 Left and Offset 2 Below. Zero counts as Right or Below.
		/// </summary>
		private RelativePosition GetRelativePosition(RangeRule rangeRule)
		{
			int relativeColumn = int.Parse(rangeRule.RelativeColumn);
			int relativeRow = int.Parse(rangeRule.RelativeRow);
			return new RelativePosition
			{
				RelativeColumn = new RelativeColumn
				{
					Offset = relativeColumn < 0 ? -relativeColumn : relativeColumn,
					HorizontalDirection = relativeColumn < 0 ? HorizontalDirection.Left : HorizontalDirection.Right
				},
				RelativeRow = new RelativeRow
				{
					Offset = relativeRow < 0 ? -relativeRow : relativeRow,
					VerticalDirection = relativeRow < 0 ? VerticalDirection.Above : VerticalDirection.Below
				}
			};
		}

		/// <summary>
		/// Each rule's range text is parsed into a Range and converted like a content range, so the
		/// row limits must parse as integers.
		/// </summary>
		private CellRangeRelativePosition[] GetCustomRangeRules(BindingList<RangeRule> rangeRules)
		{
			return rangeRules.Select(r => new CellRangeRelativePosition
			{
				CellRange = GetCellRange(new Range(r.RangeString)),
				RelativePosition = GetRelativePosition(r)
			}).ToArray();
		}

		/// <summary>
		/// Replaces the list's content in place and keeps the same BindingList instance. Unlike
		/// AddRangeRuleToCollection, it neither drops duplicates nor normalizes the range text.
		/// </summary>
		private void SetCustomRangeRules(BindingList<RangeRule> rangeRules, CellRangeRelativePosition[] cellRangeRelativePositions)
		{
			rangeRules.Clear();
			foreach (var cellRangeRelativePosition in cellRangeRelativePositions)
			{
				rangeRules.Add(new RangeRule
				{
					RangeString = cellRangeRelativePosition.CellRange.ToString(),
					RelativeColumn = cellRangeRelativePosition.RelativePosition.RelativeColumn.ToString(),
					RelativeRow = cellRangeRelativePosition.RelativePosition.RelativeRow.ToString()
				});
			}
		}

		/// <summary>
		/// Maps one-to-one by name; any value outside the four known ones throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static LinearizationDirection ToXlsxModel(CellProcessingOrder cellProcessingOrder)
		{
			switch (cellProcessingOrder)
			{
				case CellProcessingOrder.TopDownLeftRight: return LinearizationDirection.TopDownLeftRight;
				case CellProcessingOrder.LeftRightTopDown: return LinearizationDirection.LeftRightTopDown;
				case CellProcessingOrder.TopDownRightLeft: return LinearizationDirection.TopDownRightLeft;
				case CellProcessingOrder.RightLeftTopDown: return LinearizationDirection.RightLeftTopDown;
				default:
					throw new ArgumentOutOfRangeException(nameof(cellProcessingOrder), cellProcessingOrder, null);
			}
		}

		/// <summary>
		/// A whole-document comment source uses the single default rule, and specific ranges use
		/// the custom rules.
		/// </summary>
		private static CommentImportOptions ToXlsxModel(ImportCommentsFrom importCommentsFrom)
		{
			switch (importCommentsFrom)
			{
				case ImportCommentsFrom.EntireDocument: return CommentImportOptions.RelativePositions;
				case ImportCommentsFrom.SpecificCellRanges: return CommentImportOptions.CustomRules;
				default:
					throw new ArgumentOutOfRangeException(nameof(importCommentsFrom), importCommentsFrom, null);
			}
		}

		/// <summary>
		/// ApplyRulesFromComments maps to UseCommentImportOptions, the same value a disabled
		/// context import is reset to.
		/// </summary>
		private static ContextImportOptions ToXlsxModel(ImportContextIdsFrom importContextIdsFrom)
		{
			switch (importContextIdsFrom)
			{
				case ImportContextIdsFrom.EntireDocument: return ContextImportOptions.RelativePositions;
				case ImportContextIdsFrom.SpecificCellRanges: return ContextImportOptions.CustomRules;
				case ImportContextIdsFrom.ApplyRulesFromComments: return ContextImportOptions.UseCommentImportOptions;
				default:
					throw new ArgumentOutOfRangeException(nameof(importContextIdsFrom), importContextIdsFrom, null);
			}
		}

		/// <summary>
		/// Inverse of the LinearizationDirection mapping above, so a value survives a DTO round
		/// trip unchanged.
		/// </summary>
		private static CellProcessingOrder ToCommonModel(LinearizationDirection linDirection)
		{
			switch (linDirection)
			{
				case LinearizationDirection.TopDownLeftRight: return CellProcessingOrder.TopDownLeftRight;
				case LinearizationDirection.LeftRightTopDown: return CellProcessingOrder.LeftRightTopDown;
				case LinearizationDirection.TopDownRightLeft: return CellProcessingOrder.TopDownRightLeft;
				case LinearizationDirection.RightLeftTopDown: return CellProcessingOrder.RightLeftTopDown;
				default:
					throw new ArgumentOutOfRangeException(nameof(linDirection), linDirection, null);
			}
		}

		/// <summary>
		/// Inverse of the comment source mapping.
		/// </summary>
		private static ImportCommentsFrom ToCommonModel(CommentImportOptions commentImportOption)
		{
			switch (commentImportOption)
			{
				case CommentImportOptions.RelativePositions: return ImportCommentsFrom.EntireDocument;
				case CommentImportOptions.CustomRules: return ImportCommentsFrom.SpecificCellRanges;
				default:
					throw new ArgumentOutOfRangeException(nameof(commentImportOption), commentImportOption, null);
			}
		}

		/// <summary>
		/// Inverse of the context source mapping, covering all three values.
		/// </summary>
		private static ImportContextIdsFrom ToCommonModel(ContextImportOptions contextImportOption)
		{
			switch (contextImportOption)
			{
				case ContextImportOptions.RelativePositions: return ImportContextIdsFrom.EntireDocument;
				case ContextImportOptions.CustomRules: return ImportContextIdsFrom.SpecificCellRanges;
				case ContextImportOptions.UseCommentImportOptions: return ImportContextIdsFrom.ApplyRulesFromComments;
				default:
					throw new ArgumentOutOfRangeException(nameof(contextImportOption), contextImportOption, null);
			}
		}
		#endregion

		/// <summary>
		/// A constant: these settings do not depend on the target language.
		/// </summary>
		public override bool IsTargetLanguageDependent => false;
	}
}
