/*
 * Imports TBX v3 termbase files of the core, min and basic dialects, in DCT or DCA style, into
 * TBEntry objects. Prepare runs the setup passes, each on a fresh reader over the file. It reads
 * style and dialect from the tbx root, validates against the dialect's XSD files and counts
 * concept entries for progress. For external imports it then fills the known data categories,
 * dry-runs every entry with ReadContent false to gather languages and metas, and returns them.
 * Parse then re-reads with ReadContent true through ReadTermEntries, ReadEntry, ReadLang and
 * ReadTerm, with ReadMetas at each level, handing finished entries to AddEntry. All passes share
 * the Reader property, and Parse relies on the Style that Prepare sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Xml.XPath;

using Bridarix.Utils.Utils;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.Utils.Zip;

namespace RentaZo.Termbase.TBX
{
	public class TBXv3Parser : TBXParserBase
	{
		/// <summary>
		/// Uninitialized is the default value until the tbx root has been read; Unknown makes
		/// SetTBXStyle throw.
		/// </summary>
		private enum TBXStyle
		{
			Uninitialized,
			Unknown,
			DCT,
			DCA
		}

		/// <summary>
		/// The member order matters: InitKnownDataCategories compares dialects with greater-than,
		/// so Core is below Min, which is below Basic.
		/// </summary>
		private enum TBXDialect
		{
			Uninitialized,
			Unknown,
			Core,
			Min,
			Basic
		}

		#region Constants

		private static readonly string tbxTagName = "tbx";
		private static readonly string conceptEntryTagName = "conceptEntry";
		private static readonly string termSec = "termSec";

		#endregion

		#region Privates

		private TBXStyle Style { get; set; }

		private TBXDialect Dialect { get; set; }

		/// <summary>
		/// Counts entries dropped in ReadEntry because one language held more than 63 terms; reset
		/// at the start of each ReadTermEntries pass and reported once at its end.
		/// </summary>
		private int entriesWithTooManyTerms;

		/// <summary>
		/// The last schema file found by GetXmlSchemasOfDialect; it stays null when no schema file
		/// exists, which disables HandleMissingXCSDefinition.
		/// </summary>
		private string XSDFilePath { get; set; }

		/// <summary>
		/// Number of top-level schema declarations, added to the maximum global progress.
		/// </summary>
		private int defCountInXSD;

		#endregion

		#region Constructors And Initializers

		public TBXv3Parser(string filePath, JobInfo jobInfo, Action<TBEntry> addEntry, string defaultAuthorInfo,
			bool useExistingTB, TBXImportOptions importOptions, bool warningHeaderLogged) 
			: base(filePath, jobInfo, addEntry, defaultAuthorInfo, useExistingTB, importOptions, warningHeaderLogged)
		{
			Version = TBXParserVersion.V3;
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Prepares the selective import.
		/// </summary>
		public override (HashSet<string>, List<TBLangOptions>, TBMetaDefinitionData) Prepare(bool isInternal, 
			string path, bool suppressValidation)
		{
			// Style and dialect must be known before CheckXSD picks the schemas, and CheckXSD sets
			// XSDFilePath, which SetMaxGlobalProgress reads.
			SuppressValidation = suppressValidation;
			DetermineTBXStyleAndDialect();
			CheckXSD(path);

			// The internal path only initialises the base meta definitions and collects the
			// language codes of every langSec, returning no data.
			if (isInternal)
			{
				SetMaxGlobalProgress();
				InitEntryLevelTBMetaDefinitions();
				InitLangLevelTBMetaDefinitions();
				InitTermLevelTBMetaDefinitions();
				ReadTBX(null, true);
				return (null, null, null);
			}

			SetMaxGlobalProgress();
			// Fills xcsMetaDefinitions before the dry run in CheckTBX reads the metas.
			InitKnownDataCategories();
			CheckTBX();
			ReadTBX(null, false);

			return GetLanguagesAndMetaDefinitions(true);
		}

		public override void Parse()
		{
			using (Stream stream = File.OpenRead(TBXFilePath))
			using (XmlReader xmlReader = XmlReader.Create(stream, DefaultReaderSettings))
			{
				Reader = xmlReader;
				ReadContent = true;
				
				// Scans only up to the first body, conceptEntry or termEntry start;
				// ReadTermEntries consumes the rest, so the loop breaks instead of rescanning.
				while (!Reader.EOF && Reader.Read())
				{
					// Inspecting the next tag whether we have a valid one or not (could have been changed by a user)
					if (ActualNodeIsElement() && (ActualNodeIsTag(bodyTagName) || ActualNodeIsTag(conceptEntryTagName) || ActualNodeIsTag(termEntryTagName)))
					{
						ReadTermEntries();
						break;
					}
				}

				LogWarnings();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Categories add up by dialect: core gets none, min gets the first four and basic gets
		/// those plus the rest. The last argument is the count before insertion, so indices run 0,
		/// 1, 2 and so on; administrativeStatus is 0, subjectField 3 and, for basic, context 4.
		/// </summary>
		private void InitKnownDataCategories()
		{
			xcsMetaDefinitions = new Dictionary<string, XCSMetaDefinition>();

			// True for min and basic.
			if (Dialect > TBXDialect.Core)
			{
				xcsMetaDefinitions["termNote_administrativeStatus"] =
					new XCSMetaDefinition("administrativeStatus", MetaDefinitionType.TermNote, MetaValueType.SinglePicklist, null,
						new List<string>() { "admittedTerm-admn-sts", "deprecatedTerm-admn-sts",
											 "supersededTerm-admn-sts", "preferredTerm-admn-sts" }, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["admin_customerSubset"] =
					new XCSMetaDefinition("customerSubset", MetaDefinitionType.Admin, MetaValueType.String, null, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["termNote_partOfSpeech"] =
					new XCSMetaDefinition("partOfSpeech", MetaDefinitionType.TermNote, MetaValueType.SinglePicklist, null,
						new List<string>() { "adjective", "noun", "other", "verb", "adverb" }, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["descrip_subjectField"] =
					new XCSMetaDefinition("subjectField", MetaDefinitionType.Descrip, MetaValueType.String,
						MetaValueLevel.EntryLevel, null, xcsMetaDefinitions.Count);
			}

			// True only for basic.
			if (Dialect > TBXDialect.Min)
			{
				xcsMetaDefinitions["descrip_context"] =
					new XCSMetaDefinition("context", MetaDefinitionType.Descrip, MetaValueType.String,
						MetaValueLevel.TermLevel, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["ref_crossReference"] =
					new XCSMetaDefinition("crossReference", MetaDefinitionType.Ref, MetaValueType.String, null, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["descrip_definition"] =
					new XCSMetaDefinition("definition", MetaDefinitionType.Descrip, MetaValueType.String,
						MetaValueLevel.EntryLevel | MetaValueLevel.LanguageLevel, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["xref_externalCrossReference"] =
					new XCSMetaDefinition("externalCrossReference", MetaDefinitionType.Xref, MetaValueType.String, null, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["termNote_grammaticalGender"] =
					new XCSMetaDefinition("grammaticalGender", MetaDefinitionType.TermNote, MetaValueType.SinglePicklist, null,
						new List<string>() { "masculine", "feminine", "neuter", "other" }, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["termNote_geographicalUsage"] =
					new XCSMetaDefinition("geographicalUsage", MetaDefinitionType.TermNote, MetaValueType.String, null, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["admin_projectSubset"] =
					new XCSMetaDefinition("projectSubset", MetaDefinitionType.Admin, MetaValueType.String, null, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["transacNote_responsibility"] =
					new XCSMetaDefinition("responsibility", MetaDefinitionType.TransacNote, MetaValueType.String, null, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["admin_source"] =
					new XCSMetaDefinition("source", MetaDefinitionType.Admin, MetaValueType.String, null, null, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["termNote_termLocation"] =
					new XCSMetaDefinition("termLocation", MetaDefinitionType.TermNote, MetaValueType.SinglePicklist, null,
						new List<string>() { "checkBox", "comboBox", "comboBoxElement", "dialogBox", "groupBox", "informativeMessage", "interactiveMessage",
											 "menuItem", "progressBar", "pushButton", "radioButton", "slider", "spinBox", "tab", "tableText", "textBox", "toolTip", "user-definedType" }, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["termNote_termType"] =
					new XCSMetaDefinition("termType", MetaDefinitionType.TermNote, MetaValueType.SinglePicklist, null,
						new List<string>() { "fullForm", "acronym", "abbreviation", "shortForm", "variant", "phrase" }, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["transac_transactionType"] =
					new XCSMetaDefinition("transactionType", MetaDefinitionType.Transac, MetaValueType.SinglePicklist, null,
						new List<string>() { "origination", "modification" }, xcsMetaDefinitions.Count);
				xcsMetaDefinitions["xref_xGraphic"] =
					new XCSMetaDefinition("xGraphic", MetaDefinitionType.Xref, MetaValueType.String, null, null, xcsMetaDefinitions.Count);
			}
		}

		/// <summary>
		/// Entry-level metas are read first, which leaves the reader at the first langSec or at the
		/// entry's end. Progress adds 1 per entry in the dry run and 5 in the content pass,
		/// matching the 6 per entry in MaxGlobalProgress.
		/// </summary>
		protected override void ReadEntry()
		{
			TBEntry entry = new TBEntry();
			ReadMetas(entry, MetaValueLevel.EntryLevel);

			bool skipStep;
			do
			{
				skipStep = false;
				if (ActualNodeIsEndElement() && (ActualNodeIsTag(conceptEntryTagName) || ActualNodeIsTag(termEntryTagName)))
				{
					// Finish reading the entry
					if (!ReadContent)
					{
						++JobInfo.CurrentProgress;
						++JobInfo.CurrentGlobalProgress;
						return;
					}

					if (string.IsNullOrEmpty(entry.Modifier))
					{
						entry.Modifier = DefaultAuthorInfo;
					}

					if (entry.Languages.Count > 0)
					{
						bool noTooManyTerms = true;
						foreach (var item in entry.Languages)
						{
							// More than 63 terms in any one language drops the whole entry; it
							// still counts toward progress.
							if (item.Terms.Count > 63)
							{
								++entriesWithTooManyTerms;
								noTooManyTerms = false;
								break;
							}
						}

						if (noTooManyTerms)
						{
							if (UseExistingTB)
							{
								TBHelper.HandleDefinitionAsOnlyMeta(entry);
							}

							AddEntry(entry);
						}
					}

					JobInfo.CurrentProgress += 5;
					JobInfo.CurrentGlobalProgress += 5;
					return;
				}
				else if (ActualNodeIsElement() && ActualNodeIsTag(langSecTagName))
				{
					// A true result means ReadLang already moved past the langSec with Skip, so
					// the loop condition must not call Read again, or the following sibling would
					// be missed.
					skipStep = ReadLang(entry);
				}
			} while (skipStep || Reader.Read());
		}

		/// <summary>
		/// Returns true only when the langSec was skipped; every other path leaves the reader for
		/// ReadEntry to advance.
		/// </summary>
		protected override bool ReadLang(TBEntry entry)
		{
			string xmlLangAttr = Reader.GetAttribute(xmlLangAttrName);
			string isoCode3 = LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(xmlLangAttr);

			// Incorrect xmlLangAttr or unknown ISO-3 back-map.
			if (string.IsNullOrEmpty(isoCode3))
			{
				// Each unknown code is warned about once, compared in lower case.
				if (!unknownLangCodes.Contains(xmlLangAttr?.ToLower()))
				{
					LogWarningMessage("UnknownLanguage", xmlLangAttr);
					unknownLangCodes.Add(xmlLangAttr?.ToLower());
				}

				Reader.Skip();
				return true;
			}

			// A language repeated within one entry reuses the existing TBItem, so its terms merge
			// into the first occurrence.
			TBItem item = entry.Languages.ContainsStrict(isoCode3) ? entry.Languages[isoCode3] : new TBItem(isoCode3);

			// In the dry run CheckTBX sets AddTBXLanguages, so new codes are collected. Otherwise
			// an uncollected code is logged and skipped in the dry run. In the content pass it
			// returns false without consuming the section, and ReadEntry then walks its children,
			// adding none of its terms.
			if (!langCodes.Contains(xmlLangAttr.ToLower()))
			{
				if (AddTBXLanguages)
				{
					// Only we deal with this languages in general.
					langCodes.Add(xmlLangAttr.ToLower());
				}
				else
				{
					// A language was missing during the import.
					if (!ReadContent)
					{
						LogWarningMessage("MissingLanguage", GetLineNumber().ToString(), GetXmlLineInfo().LinePosition.ToString(), xmlLangAttr);
						MissingLanguageCount++;

						Reader.Skip();
						return true;
					}
					else
					{
						return false;
					}
				}
			}

			// Language-level metas are read only for the first occurrence of a language in the
			// entry.
			if (!entry.Languages.ContainsStrict(isoCode3))
			{
				ReadMetas(item, MetaValueLevel.LanguageLevel);
			}

			do
			{
				if (ActualNodeIsEndElement() && ActualNodeIsTag(langSecTagName))
				{
					// Only a first occurrence with at least one term is added; merged items are
					// already in the list.
					if (ReadContent && !entry.Languages.ContainsStrict(isoCode3) && item.Terms.Any())
					{
						entry.Languages.Add(item);
					}

					return false;
				}
				else if (ActualNodeIsElement() && ActualNodeIsTag(termSec))
				{
					ReadTerm(item);
				}
			} while (Reader.Read());

			return false;
		}

		/// <summary>
		/// Reads metas until the level's boundary: the first langSec or the entry end for entries,
		/// the first termSec for languages, and the termSec end for terms. ReadMeta's result tells
		/// the next iteration whether the reader is already positioned and the Read must be
		/// skipped.
		/// </summary>
		protected override void ReadMetas(object element, MetaValueLevel level)
		{
			// Key: meta name, value: line number in the TBX
			Dictionary<string, int> metaNames = new Dictionary<string, int>();

			// Key: meta name, value: original value
			Dictionary<string, string> originalValues = new Dictionary<string, string>();

			// original meta names found on the level
			List<string> metaList = new List<string>();

			// First the reader must be moved to the content of the node otherwise the goal can't be reached
			bool moveToContent = level == MetaValueLevel.TermLevel;

			while (!Reader.EOF)
			{
				if (!moveToContent)
				{
					// At term level the first Read is left out because ReadTerm has already moved
					// past the term element.
					Reader.Read();
				}

				// Without this, the first language wont't be loaded from the conceptEntry,
				// because Read() function returns false if there is only tag <langSec> 
				bool goalReached = (level == MetaValueLevel.EntryLevel && (
									(ActualNodeIsElement() && ActualNodeIsTag(langSecTagName)) ||
									(ActualNodeIsEndElement() && (ActualNodeIsTag(termEntryTagName) || ActualNodeIsTag(conceptEntryTagName)))))
								|| (level == MetaValueLevel.LanguageLevel && ActualNodeIsElement() && ActualNodeIsTag(termSec))
								|| (level == MetaValueLevel.TermLevel && ActualNodeIsEndElement() && ActualNodeIsTag(termSec));

				if (goalReached)
				{
					// We reached the end of the metas at this certain level
					return;
				}

				moveToContent = ReadMeta(element, level, metaNames, originalValues, metaList);
			}
		}

		protected override void ReadSimpleMeta(MetaValueLevel level, object element)
		{
			int attributeLineNumber = GetLineNumber();
			int linePosition = GetXmlLineInfo().LinePosition;

			// Elements flagged by HandleMissingXCSDefinition in an earlier pass are passed over by
			// their line and position.
			if (elementPositionsToSkip.Contains(ConcatWithHashtag(attributeLineNumber, linePosition)))
			{
				Reader.Skip();
				return;
			}

			// Meta name must be read before the meta's value otherwise this will throw invalid operation exception
			string metaName = GetActualNodeMetaName();
			// The target attribute must be taken before ReadMetaValue moves the reader off the
			// element.
			string target = Reader.GetAttribute("target");
			string metaValue = ReadMetaValue();

			// A non-empty element with a blank value is dropped, while a self-closing element
			// still reaches the handlers.
			if (!Reader.IsEmptyElement && string.IsNullOrWhiteSpace(metaValue))
			{
				return;
			}

			metaName = MetaValueConverters.GetMetaNameWithoutPostfix(metaName);
			metaName = MetaValueConverters.GetMetaNameWithoutPrefix(metaName);
			// Handlers get both the stripped name and the mapped name, since mapping replaces it.
			string originalMetaName = metaName;

			if (metaNameMappings.ContainsKey(metaName))
			{
				metaName = metaNameMappings[metaName];
			}

			switch (level)
			{
				case MetaValueLevel.EntryLevel:
					HandleEntryLevelMeta(element, originalMetaName, metaName, target, metaValue, attributeLineNumber, linePosition);
					break;

				case MetaValueLevel.LanguageLevel:
					HandleLanguageLevelMeta(element, originalMetaName, metaName, target, metaValue, attributeLineNumber, linePosition);
					break;

				case MetaValueLevel.TermLevel:
					HandleTermLevelMeta(element, originalMetaName, metaName, target, metaValue, attributeLineNumber, linePosition);
					break;
			}
		}

		/// <summary>
		/// Looks for the term element inside termSec and takes its text, truncated with a warning
		/// if too long, then reads term-level metas. In the dry run the text is never read, so only
		/// the metas are gathered and no term is added.
		/// </summary>
		protected override void ReadTerm(TBItem langItem)
		{
			TBTerm term = new TBTerm();

			while (Reader.Read())
			{
				if (ReadContent && ActualNodeIsElement() && ActualNodeIsTag(termTagName))
				{
					if (!Reader.IsEmptyElement)
					{
						int lineNumber = GetLineNumber();
						int linePosition = GetXmlLineInfo().LinePosition;

						string termValue = ReadMetaValue();

						string strippedValue;
						if (TruncateValueIfNeeded(termValue, out strippedValue))
						{
							LogWarningMessage("LongTermValue", lineNumber.ToString(), linePosition.ToString());
						}

						if (string.IsNullOrEmpty(strippedValue))
						{
							break;
						}

						term.Text = strippedValue;

						break;
					}
					else
					{
						// A self-closing term has no text; the reader steps past it.
						Reader.Read();
						break;
					}
				}
				else if (ActualNodeIsEndElement() && ActualNodeIsTag(termTagName))
				{
					Reader.Read();

					break;
				}
			}

			// Term metas are read only if the reader has not already reached the termSec end.
			if (!ActualNodeIsEndElement() || !ActualNodeIsTag(termSec))
			{
				ReadMetas(term, MetaValueLevel.TermLevel);
			}

			if (ReadContent && !string.IsNullOrEmpty(term.Text))
			{
				langItem.Terms.Add(term);
			}
		}

		/// <summary>
		/// Stops at the body end, at end of file, or as soon as the job is cancelled, which leaves
		/// the warning unlogged.
		/// </summary>
		protected override void ReadTermEntries()
		{
			entriesWithTooManyTerms = 0;

			while (!Reader.EOF)
			{
				if (JobInfo.IsCancelled)
				{
					return;
				}

				if (ActualNodeIsEndElement() && ActualNodeIsTag(bodyTagName))
				{
					break;
				}

				if (ActualNodeIsElement() && ActualNodeIsTag(termEntryTagName))
				{
					ReadEntry();
				}
				else if (ActualNodeIsTag(conceptEntryTagName))
				{
					ReadEntry();
				}

				Reader.Read();
			}

			if (entriesWithTooManyTerms > 0)
			{
				LogWarningMessage("TooManyTerms", entriesWithTooManyTerms.ToString());
			}
		}

		/// <summary>
		/// With collectLanguages set, every langSec's xml:lang is added in lower case, once each; a
		/// null settings object gives the default reader settings.
		/// </summary>
		protected override void ReadTBX(XmlReaderSettings settings, bool collectLanguages)
		{
			using (XmlReader xmlReader = XmlReader.Create(TBXFilePath, settings))
			{
				Reader = xmlReader;

				while (Reader.Read())
				{
					if (ActualNodeIsTag(langSecTagName))
					{
						string xmlLangAttr = Reader.GetAttribute(xmlLangAttrName);
						if (collectLanguages && !string.IsNullOrEmpty(xmlLangAttr) && !langCodes.Contains(xmlLangAttr.ToLower()))
						{
							langCodes.Add(xmlLangAttr.ToLower());
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the whole file under schema validation so that every error and warning reaches
		/// TbxValidationCallback. A thrown exception ends the read and logs one warning. Schema
		/// locations resolve only under path, or under the current directory when path is empty.
		/// </summary>
		private void CheckXSD(string path)
		{
			XmlSchemaSet schemas = GetXmlSchemasOfDialect(path);

			XmlReaderSettings readerSettings = new XmlReaderSettings();
			readerSettings.ValidationType = ValidationType.Schema;
			readerSettings.ValidationEventHandler += new ValidationEventHandler(TbxValidationCallback);

			readerSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
			readerSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
			readerSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

			readerSettings.XmlResolver = new WhitelistXmlResolver(new[] { string.IsNullOrEmpty(path) ? "." : path });
			readerSettings.Schemas = schemas;
			using (XmlReader schemaReader = XmlReader.Create(TBXFilePath, readerSettings))
			{
				Reader = schemaReader;
				// Using this event handler enables the Validation callback function.

				try
				{
					while (Reader.Read()) { }
				}
				catch (XmlException e)
				{
					LogWarningMessage("XSDValidationError", e.Message);
				}
				catch (Exception e2)
				{
					LogWarningMessage("XSDValidationError", e2.Message);
				}
			}
		}

		/// <summary>
		/// Each dialect loads the schemas below it too, so basic loads the core, min and basic
		/// files. Missing files are passed over without warning, and XSDFilePath ends on the last
		/// file found, for basic with all present TBX-Basic.xsd. A dialect without schemas throws
		/// NotSupportedException.
		/// </summary>
		private XmlSchemaSet GetXmlSchemasOfDialect(string path)
		{
			XmlSchemaSet schemaSet = new XmlSchemaSet();
			schemaSet.XmlResolver = new XmlUrlResolver();

			Dictionary<TBXDialect, string[]> dialectsEnumToSchemaNames = new Dictionary<TBXDialect, string[]>()
			{
				{ TBXDialect.Core, new string[] { "TBX-Core.xsd" } },
				{ TBXDialect.Min, new string[] { "TBX-Core.xsd", "TBX-Min.xsd" } },
				{ TBXDialect.Basic, new string[] { "TBX-Core.xsd", "TBX-Min.xsd", "TBX-Basic.xsd" } }
			};

			if (dialectsEnumToSchemaNames.TryGetValue(Dialect, out string[] schemasOfDialect))
			{
				foreach (string item in schemasOfDialect)
				{
					string schemaPath = Path.Combine(path, item);

					if (File.Exists(schemaPath))
					{
						using (XmlTextReader xtr = new XmlTextReader(schemaPath))
						{
							// Parsing first makes a malformed schema throw here before it is
							// added.
							XmlSchema schema = XmlSchema.Read(xtr, null); // Check Schema validity
							schemaSet.Add(null, schemaPath);
							XSDFilePath = schemaPath;
						}
					}
				}

				schemaSet.Compile();
			}
			else
			{
				throw new NotSupportedException(string.Format("Cannot determine schema for: {0}", Dialect));
			}

			return schemaSet;
		}

		/// <summary>
		/// Counts errors and warnings alike, since ReportValidationWarnings is set in CheckXSD.
		/// </summary>
		private void TbxValidationCallback(object sender, ValidationEventArgs e)
		{
			++XsdErrorCount;

			LogWarningMessage("XSDError", e.Exception.LineNumber.ToString(), e.Exception.LinePosition.ToString(), e.Message);
		}

		/// <summary>
		/// DCT matches the local name only, so namespace prefixes are ignored. DCA, and the state
		/// before the style is known, also accept the full qualified name.
		/// </summary>
		protected override bool ActualNodeIsTag(string tagName)
		{
			switch (Style)
			{
				case TBXStyle.Uninitialized:
					return Reader.Name.Equals(tagName) || Reader.LocalName.Equals(tagName);
				case TBXStyle.DCA:
					return Reader.Name.Equals(tagName) || Reader.LocalName.Equals(tagName);
				case TBXStyle.DCT:
					return Reader.LocalName.Equals(tagName);
				default:
					throw new InvalidOperationException("TBX has an unknown style format!");
			}
		}

		/// <summary>
		/// Counts only elements at the exact path /tbx/text/body/conceptEntry, case-insensitively,
		/// so termEntry elements are not counted. With 100 entries and 40 schema declarations the
		/// maximum is 40 + 6 × 100 = 640.
		/// </summary>
		private void SetMaxGlobalProgress()
		{
			defCountInXSD = GetDefinitionCountFromXSD();

			using (Stream stream = File.OpenRead(TBXFilePath))
			using (XMLTextReaderWithXPath xmlReader = new XMLTextReaderWithXPath(stream) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })
			{
				Reader = xmlReader;
				EntryCountInTBX = 0;

				string path = "/tbx/text/body/conceptEntry";

				while (Reader.Read())
				{
					if (ActualNodeIsElement() && xmlReader.Path.Equals(path, StringComparison.InvariantCultureIgnoreCase))
					{
						EntryCountInTBX++;
					}
				}

				JobInfo.MaxGlobalProgress = defCountInXSD + 6 * EntryCountInTBX;
			}
		}

		/// <summary>
		/// Counts top-level elements, types, attributes and groups of the schema; any failure,
		/// including a null path, yields 0.
		/// </summary>
		private int GetDefinitionCountFromXSD()
		{
			int result = 0;

			try
			{
				XPathDocument myXPathDoc = new XPathDocument(XSDFilePath);
				XPathNavigator myXPathNav = myXPathDoc.CreateNavigator();

				XmlNamespaceManager myNSmgr = new XmlNamespaceManager(myXPathNav.NameTable);
				myNSmgr.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");

				myXPathNav.MoveToRoot();
				XPathNodeIterator myXPathNodeIter = myXPathNav.Select("/xsd:schema/xsd:element | /xsd:schema/xsd:complexType | /xsd:schema/xsd:simpleType " +
					"| /xsd:schema/xsd:attribute | /xsd:schema/xsd:attributeGroup | /xsd:schema/xsd:group", myNSmgr);

				while (myXPathNodeIter.MoveNext())
				{
					result++;
				}
			}
			catch
			{
				return 0;
			}

			return result;
		}

		/// <summary>
		/// DCA names a meta by its type attribute, DCT by the element's local name.
		/// </summary>
		private string GetActualNodeMetaName()
		{
			switch (Style)
			{
				case TBXStyle.DCA:
					return Reader.GetAttribute("type");
				case TBXStyle.DCT:
					return Reader.LocalName;
				default:
					throw new ApplicationException("Cannot read meta name. The TBX has an invalid style.");
			}
		}

		/// <summary>
		/// The style attribute is compared in lower case with the enum names, so a missing or other
		/// value throws.
		/// </summary>
		private void SetTBXStyle()
		{
			if (Reader == null)
			{
				Style = TBXStyle.Uninitialized;
			}
			else
			{
				string styleAttribute = Reader.GetAttribute("style");
				switch (styleAttribute?.ToLower())
				{
					case var s when s == TBXStyle.DCT.ToString().ToLower():
						Style = TBXStyle.DCT;
						break;
					case var s when s == TBXStyle.DCA.ToString().ToLower():
						Style = TBXStyle.DCA;
						break;
					default:
						Style = TBXStyle.Unknown;
						break;
				}

				if (Style == TBXStyle.Unknown)
				{
					throw new InvalidOperationException("Unknown TBX style: " + styleAttribute + ".");
				}
			}
		}

		/// <summary>
		/// The type attribute is matched case-insensitively; anything else, including a missing
		/// attribute, throws.
		/// </summary>
		private void SetTBXDialect()
		{
			if (Reader == null)
			{
				Dialect = TBXDialect.Unknown;
			}
			else
			{
				string dialectAttribute = Reader.GetAttribute("type");
				switch (dialectAttribute?.ToLower())
				{
					case var s when s == "tbx-core":
						Dialect = TBXDialect.Core;
						break;
					case var s when s == "tbx-min":
						Dialect = TBXDialect.Min;
						break;
					case var s when s == "tbx-basic":
						Dialect = TBXDialect.Basic;
						break;
					default:
						Dialect = TBXDialect.Unknown;
						break;
				}

				if (Dialect == TBXDialect.Unknown)
				{
					throw new InvalidOperationException("Unknown TBX dialect: " + dialectAttribute + ". " +
						"\nCustom dialects are prohibited. Please use `core`, `min` or `basic` dialect.");
				}
			}
		}

		/// <summary>
		/// The dry run over all entries with ReadContent false collects languages and metas, then
		/// checks built-in metas and adds missing XCS definitions.
		/// </summary>
		protected override void CheckTBX()
		{
			AddTBXLanguages = true;

			using (Stream stream = File.OpenRead(TBXFilePath))
			using (XmlReader xmlReader = XmlReader.Create(stream, DefaultReaderSettings))
			{
				Reader = xmlReader;
				ReadContent = false;

				while (!Reader.EOF && Reader.Read())
				{
					// Inspecting the next tag whether we have a valid one or not (could have been changed by a user)
					if (ActualNodeIsElement() && (ActualNodeIsTag(bodyTagName) || ActualNodeIsTag(termEntryTagName) 
						|| ActualNodeIsTag(conceptEntryTagName)))
					{
						ReadTermEntries();
						break;
					}
				}

				CheckBuiltInMetas();
				AddMissingXCSMetaDefinitions();
			}
		}

		/// <summary>
		/// Only the root tbx element is inspected; the loop breaks once style and dialect are set.
		/// </summary>
		private void DetermineTBXStyleAndDialect()
		{
			using (Stream stream = File.OpenRead(TBXFilePath))
			using (XmlReader xmlReader = XmlReader.Create(stream, DefaultReaderSettings))
			{
				Reader = xmlReader;

				while (!Reader.EOF && Reader.Read())
				{
					if (ActualNodeIsElement() && ActualNodeIsTag(tbxTagName))
					{
						SetTBXStyle();
						SetTBXDialect();

						if (Style == TBXStyle.Uninitialized)
						{
							throw new InvalidOperationException("Couldn't define the style of the tbx file.");
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Only acts when a schema was loaded: it warns, counts and records the position so
		/// ReadSimpleMeta skips that element in later passes.
		/// </summary>
		protected override void HandleMissingXCSDefinition(MetaInfo metaInfo, string metaDefinitionTypeAndName)
		{
			if (XSDFilePath != null)
			{
				LogWarningMessage("MissingXCSDefinition", metaInfo.MetaName, metaInfo.MetaValue, metaInfo.LineNumber.ToString(),
					metaInfo.LinePosition.ToString(), metaDefinitionTypeAndName);
				MissingXCSDefinitionCount++;

				elementPositionsToSkip.Add(ConcatWithHashtag(metaInfo.LineNumber.ToString(), metaInfo.LinePosition.ToString()));
			}
		}

		/// <summary>
		/// Term level maps to the term tag, not termSec; an unlisted level gives an empty string.
		/// </summary>
		protected override string GetMetaLevelTagName(MetaValueLevel level)
		{
			switch (level)
			{
				case MetaValueLevel.EntryLevel:
					return conceptEntryTagName;
				case MetaValueLevel.LanguageLevel:
					return langSecTagName;
				case MetaValueLevel.TermLevel:
					return termTagName;
			}

			return string.Empty;
		}

		#endregion
	}

	/// <summary>
	/// Resolves external XML resources only for file URIs located under one of the given
	/// directories and throws for any other.
	/// </summary>
	internal class WhitelistXmlResolver : XmlUrlResolver
	{
		private readonly HashSet<string> allowedDirectories;

		public WhitelistXmlResolver(IEnumerable<string> allowedDirectories)
		{
			// Each directory becomes a full path ending in exactly one separator, so C:\x\schemas
			// becomes C:\x\schemas\ and the prefix test cannot match a sibling such as
			// C:\x\schemas2.
			this.allowedDirectories = new HashSet<string>(
				allowedDirectories.Select(d =>
				{
					string fullPath = Path.GetFullPath(d);
					return fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				}),
				StringComparer.OrdinalIgnoreCase);
		}

		public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
		{
			// Non-file schemes are rejected before any path test.
			if (!absoluteUri.IsFile)
			{
				throw new XmlException($"Only file URIs are allowed: {absoluteUri}");
			}

			if (!IsFileAllowed(absoluteUri))
			{
				throw new UnauthorizedAccessException($"Blocked XML file access: {absoluteUri}");
			}

			return base.GetEntity(absoluteUri, role, ofObjectToReturn);
		}

		internal bool IsFileAllowed(Uri absoluteUri)
		{
			// GetFullPath collapses relative segments such as .. before the case-insensitive
			// prefix comparison.
			string fullPath = Path.GetFullPath(absoluteUri.LocalPath);
			foreach (var dir in allowedDirectories)
			{
				if (fullPath.StartsWith(dir, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}
	}
}
