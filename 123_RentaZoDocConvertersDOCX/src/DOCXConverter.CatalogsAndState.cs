/*
 * Saves, reloads and resets the converter's structure catalogs, exposes settings and font data to
 * the OpenXML framework, and decides, from the stack of open elements, whether the current tag is
 * removed, has attributes stripped or is skipped entirely. The same sixteen catalogs appear in the
 * same order in the save, load and reset lists. Saving and loading use one relative path under the
 * rentazo-trans folder. The three StateIndicates methods treat the last stack entry as the current
 * element and scan downward from it to find an enclosing w:p paragraph.
 */
namespace RentaZo.DocConverters.DOCX
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml;

	using RentaZo.DocConverterFramework.Sdk;
	using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
	using RentaZo.DocConverters.OpenXML.Common;
	using RentaZo.DocConverters.OpenXML.Framework;
	using RentaZo.Languages;

	/// <summary>
	/// This class is the main processor class for the DOCX Filter. It contains all that is needed to extract all saveble
	/// data from a document and save it again in an equivalent-to-the-original form. It uses the OpenXML engine to
	/// read/write the data. However, it does not contain any code for working with the OpenXML engine, it merely supplies
	/// this engine with handlers. Everything else, reading, writing and linearizing the XML source of the document is done
	/// by the OpenXML framework.
	/// </summary>
	public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
		/// <summary>
		/// Writes every structure catalog into a single StructureCatalogs.xml through the
		/// framework's writer, so that LoadStructureCatalgos can restore them later.
		/// </summary>
		private void SaveStructureCatalogs()
		{
			using (XmlTextWriter writer = this.framework.GetXmlWriter("rentazo-trans" + Path.DirectorySeparatorChar + "StructureCatalogs.xml"))
			{
				// Keep this list identical to the ones in LoadStructureCatalgos and
				// ResetFilterBeforeImport, so that each catalog that is saved is also cleared,
				// reloaded and reset.
				List<StructureCatalog> catalogsToLoadAndSave = new List<StructureCatalog>
				{
					this.scCustomXmlCatalog,
					this.scDrawingCatalog,
					this.scExcludedExternalCatalog,
                    this.scExcludedInternalCatalog,
                    this.scFldCharCatalog,
					this.scHiddenCatalog,
					this.scIndexHeadAndTailCatalog,
					this.scInstrTextCatalog,
					this.scObjectCatalog,
					this.scOMathCatalog,
					this.scOMathParaCatalog,
					this.scRPrCatalog,
					this.scRubyCatalog,
					this.scSdtCatalog,
					this.scIndexMidCatalog,
					this.scDelInstrTextCatalog
				};

				StructureCatalog.SaveCatalogs(catalogsToLoadAndSave, writer);
				writer.Close();
			}
		}
		/// <summary>
		/// Delegates to the move track-change helper, which stores its data through the same
		/// framework used for the catalog file.
		/// </summary>
		private void SaveMoveTrackChangeStore()
		{
			this.moveTrackChangeHelper.SaveMoveTrackChangeStore(this.framework);
		}
		/// <summary>
		/// Restores the catalogs that SaveStructureCatalogs wrote.
		/// </summary>
		private void LoadStructureCatalgos()
		{
			// The reader opens the same relative path that SaveStructureCatalogs writes, inside
			// the rentazo-trans folder.
			using (XmlTextReader reader = this.framework.GetXmlReader("rentazo-trans" + Path.DirectorySeparatorChar + "StructureCatalogs.xml"))
			{
				List<StructureCatalog> catalogsToLoadAndSave = new List<StructureCatalog>
				{
					this.scCustomXmlCatalog,
					this.scDrawingCatalog,
					this.scExcludedExternalCatalog,
                    this.scExcludedInternalCatalog,
                    this.scFldCharCatalog,
					this.scHiddenCatalog,
					this.scIndexHeadAndTailCatalog,
					this.scInstrTextCatalog,
					this.scObjectCatalog,
					this.scOMathCatalog,
					this.scOMathParaCatalog,
					this.scRPrCatalog,
					this.scRubyCatalog,
					this.scSdtCatalog,
					this.scIndexMidCatalog,
					this.scDelInstrTextCatalog
				};

				// Each catalog is cleared before loading, so entries left from an earlier document
				// do not mix with the loaded ones.
				foreach (var catalog in catalogsToLoadAndSave)
				{
					catalog.Clear();
				}

				StructureCatalog.LoadCatalogs(catalogsToLoadAndSave, reader);
				reader.Close();
			}
		}
		/// <summary>
		/// Returns the converter to an empty state before a new import: every catalog is cleared,
		/// the per-document collections (comments, notes, charts, pictures, styles, comment ids and
		/// so on) are emptied, and the loaded flag is dropped.
		/// </summary>
		private void ResetFilterBeforeImport()
		{
			List<StructureCatalog> catalogsToReset = new List<StructureCatalog>
			{
				this.scCustomXmlCatalog,
				this.scDrawingCatalog,
				this.scExcludedExternalCatalog,
                this.scExcludedInternalCatalog,
                this.scFldCharCatalog,
				this.scHiddenCatalog,
				this.scIndexHeadAndTailCatalog,
				this.scInstrTextCatalog,
				this.scObjectCatalog,
				this.scOMathCatalog,
				this.scOMathParaCatalog,
				this.scRPrCatalog,
				this.scRubyCatalog,
				this.scSdtCatalog,
				this.scIndexMidCatalog,
				this.scDelInstrTextCatalog
			};
			foreach (var catalog in catalogsToReset)
			{
				catalog.Clear();
			}

			this.attsToRemove.Clear();
			// The catalogs now count as not loaded until a later load runs.
			this.catalogsLoaded = false;
			this.comments.Clear();
			this.currentParagraphIndicatedStack.Clear();
			this.endnotes.Clear();
			this.footnotes.Clear();
			this.chartIDs.Clear();
			this.charts.Clear();
			this.smartArts.Clear();
			this.paragraphPPrs.Clear();
			this.pictures.Clear();
			this.mathTexts.Clear();
			this.styleCatalog.Clear();
			this.commentIdsReferencedIncommentRangeStartElements.Clear();
            this.foundCommentIds.Clear();
		}

		/// <summary>
		/// Forwards cleanup to the framework only when one exists; with no framework, nothing
		/// happens.
		/// </summary>
		public override void CleanupAfterException()
		{
            if (this.framework != null)
            {
                this.framework.CleanupAfterException();
            }
		}

		/// <summary>
		/// Replaces the base class's segment-part replacement with the framework's version, so the
		/// framework's own state handles it.
		/// </summary>
		protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
		{
			return this.framework.ReplaceCurrentSegmentPartWithID(segmentPartStringID, length, offset);
		}

		/// <summary>
		/// Public entry point that forwards to the protected override above, so callers without
		/// access to the protected member reach the same framework call.
		/// </summary>
		public SegmentPartInfo ReplaceSegmentPart(string segmentPartStringID, int length, int offset)
		{
			return ReplaceCurrentSegmentPartWithID(segmentPartStringID, length, offset);
		}

		public override string ToString()
		{
			return "DOCX Filter";
		}

		/// <summary>
		/// These hide the base properties with public ones that read and write the same base
		/// values.
		/// </summary>
		public new int MaxProgress { get { return base.MaxProgress; } set { base.MaxProgress = value; } }
		public new int ProgressN { get { return base.ProgressN; } set { base.ProgressN = value; } }

		public bool CanEmitBreakingWS { get { return base.CanEmitBreakingWS; } set { base.CanEmitBreakingWS = value; } }

		/// <summary>
		/// Builds a new array on every read: the word folder plus its _rels, charts, diagrams and
		/// drawings subfolders, joined with the platform's directory separator.
		/// </summary>
		public string[] TranslatableDirectories
		{
			get
			{
				var directories = new List<string>
				{
					"word",
					"word" + Path.DirectorySeparatorChar + "_rels",
					"word" + Path.DirectorySeparatorChar + "charts",
					"word" + Path.DirectorySeparatorChar + "diagrams",
					"word" + Path.DirectorySeparatorChar + "drawings"
				};

				return directories.ToArray();
			}
		}

		/// <summary>
		/// Returns the stored array itself, so a caller that changes its elements changes the
		/// converter's data.
		/// </summary>
		public FontSubstitutionReplacementEntity[] FontSubstitutionElementXPaths
		{
			get
			{
				return this.fontSubstitutionElementNames;
			}
		}

		/// <summary>
		/// Maps a language to the qualified name of the run-font attribute that holds its font, in
		/// the form "{namespace}localName". It throws when FontSubstitutionData has no entry for
		/// the language code, and uses the first match when there are several.
		/// </summary>
		public string GetFontAttributeNameToLanguage(Language language)
		{
			var fstLanguages = FontSubstitutionData.AllLanguagesWithScriptFamilies.Where(x => x.LanguageCode == language.LangCode);
			if (fstLanguages.Count() == 0)
			{
				throw new Exception("The given source language was not found.");
			}

			// (148's FontSubstitutionData gives the script family itself, in the names of its ScriptFamiliesEnum.)
			ScriptFamiliesEnum scriptFamily = fstLanguages.First().ScriptFamilyNameEnum;
			// Worked cases: a Latin-script language gives "{" + WordProcessingMLNSURI + "}hAnsi".
			// Japanese or Korean gives "...}eastAsia". Each script listed under the third group
			// gives "...}cs".
			switch (scriptFamily)
			{
				case ScriptFamiliesEnum.Latin:
					return "{" + WordProcessingMLNSURI + "}hAnsi";

				case ScriptFamiliesEnum.Japanese:
				case ScriptFamiliesEnum.Korean:
					return "{" + WordProcessingMLNSURI + "}eastAsia";

				case ScriptFamiliesEnum.Arabic:
				case ScriptFamiliesEnum.Bengali:
				case ScriptFamiliesEnum.Cyrillic:
				case ScriptFamiliesEnum.Devanagari:
				case ScriptFamiliesEnum.Gujarati:
				case ScriptFamiliesEnum.Gurmukhi:
				case ScriptFamiliesEnum.Hebrew:
				case ScriptFamiliesEnum.Kannada:
				case ScriptFamiliesEnum.Malayalam:
				case ScriptFamiliesEnum.Oriya:
				case ScriptFamiliesEnum.Ethiopic:
				case ScriptFamiliesEnum.Sinhala:
				case ScriptFamiliesEnum.Tamil:
				case ScriptFamiliesEnum.Telugu:
				case ScriptFamiliesEnum.Thai:
				case ScriptFamiliesEnum.Armenian:
				case ScriptFamiliesEnum.Georgian:
				case ScriptFamiliesEnum.Greek:
					return "{" + WordProcessingMLNSURI + "}cs";

				// Script families not listed above get an empty string rather than an exception.
				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// Returns true only when the current element is a w:smartTag of type CT_SmartTagRun that
		/// sits above some w:p (CT_P) in the stack. For example, [body, p, smartTag] gives true,
		/// while [body, smartTag] gives false because there is no paragraph.
		/// </summary>
		private bool StateIndicatesTagRemoval(List<OpenXMLStackEntry> stack)
		{
			int paragraphIndex = stack.Count;
			// The empty-bodied loop walks downward and stops at the nearest paragraph entry, or at
			// -1 when there is none.
			while ((--paragraphIndex >= 0) && (!(stack[paragraphIndex].Tag.TagName == "p" && stack[paragraphIndex].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[paragraphIndex].Tag.TypeName == "CT_P" && stack[paragraphIndex].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI))) ;
			if (paragraphIndex < 0)
			{
				return false;
			}
			// This requires at least one entry above the paragraph, so the paragraph itself is
			// never the element being tested.
			if (paragraphIndex + 1 < stack.Count)
			{

				OpenXMLTag currentTag = stack[stack.Count - 1].Tag;
				if (currentTag.TagName == "smartTag" && currentTag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
						currentTag.TypeName == "CT_SmartTagRun" && currentTag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Null here means the current tag must stay whole. Otherwise a copy of the attribute names
		/// collected by StateIndicatesAttributeRemovel is returned.
		/// </summary>
		public string[] ClearAttributes
		{
			get { return attsToRemove == null ? null : attsToRemove.ToArray(); }
		}

		/// <summary>
		/// Fills attsToRemove for the current element and returns whether the framework should act
		/// on it. The list is recreated if null and emptied on every call, so names never carry
		/// over from the previous element.
		/// </summary>
		private bool StateIndicatesAttributeRemovel(List<OpenXMLStackEntry> stack)
		{
			if (attsToRemove == null)
			{
				attsToRemove = new List<string>();
			}
			attsToRemove.Clear();

			if (stack.Count == 0)
				return false;
			OpenXMLTag currentTag = stack[stack.Count - 1].Tag;
			// A run (CT_R) returns true with the list set to null. ClearAttributes then reports
			// null, and the next call creates a new list.
			if (currentTag.TypeName == "CT_R" && currentTag.TypeNamespace == WordProcessingMLNSURI)
			{
				attsToRemove = null; // tell the caller this tag should be left intact!

				return true;
			}
			// With IgnoreFontHints on, a CT_Fonts element asks for only its w:hint attribute to be
			// dropped; the other attributes stay.
			if (this.configuration.IgnoreFontHints)
			{
				if (currentTag.TypeName == "CT_Fonts" && currentTag.TypeNamespace == WordProcessingMLNSURI)
				{
					attsToRemove.Add("w:hint");
					return true;
				}
			}
			
			return false;
		}


		/// <summary>
		/// Returns true for elements that are dropped whole. bidiVisual is matched wherever it
		/// appears, including an empty-stack guard. Every other case applies only inside a w:p
		/// paragraph.
		/// </summary>
		private bool StateIndicatesFullTagSkip(List<OpenXMLStackEntry> stack)
		{
			if (stack.Count > 0 && stack[stack.Count - 1].Tag.TagName == "bidiVisual" && stack[stack.Count - 1].Tag.TagNamespace == WordProcessingMLNSURI && stack[stack.Count - 1].Tag.TypeName == "CT_OnOff" && stack[stack.Count - 1].Tag.TypeNamespace == WordProcessingMLNSURI)
				return true;

			int paragraphIndex = stack.Count;
			while ((--paragraphIndex >= 0) && (!(stack[paragraphIndex].Tag.TagName == "p" && stack[paragraphIndex].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[paragraphIndex].Tag.TypeName == "CT_P" && stack[paragraphIndex].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI))) ;
			if (paragraphIndex < 0)
			{
				return false;
			}

			// Each check below matches the top element on both its tag name and its schema type,
			// in the WordprocessingML namespace. A tag with the right name but another type is not
			// skipped.
			if (stack[stack.Count - 1].Tag.TagName == "rPrChange" && stack[stack.Count - 1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
					stack[stack.Count - 1].Tag.TypeName == "CT_RPrChange" && stack[stack.Count - 1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
			{
				return true;
			}
			if (stack[stack.Count - 1].Tag.TagName == "lang" && stack[stack.Count - 1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
					stack[stack.Count - 1].Tag.TypeName == "CT_Language" && stack[stack.Count - 1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
			{
				return true;
			}
			if (stack[stack.Count - 1].Tag.TagName == "smartTagPr" && stack[stack.Count - 1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 1].Tag.TypeName == "CT_SmartTagPr" && stack[stack.Count - 1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
			{
				return true;
			}
			if (stack[stack.Count - 1].Tag.TagName == "proofErr" && stack[stack.Count - 1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 1].Tag.TypeName == "CT_ProofErr" && stack[stack.Count - 1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
			{
				return true;
			}
			if (stack[stack.Count - 1].Tag.TagName == "lastRenderedPageBreak" && stack[stack.Count - 1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 1].Tag.TypeName == "CT_Empty" && stack[stack.Count - 1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
			{
				return true;
			}
			if (stack[stack.Count - 1].Tag.TagName == "softHyphen" && stack[stack.Count - 1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 1].Tag.TypeName == "CT_Empty" && stack[stack.Count - 1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
			{
				return true;
			}
			if (stack[stack.Count - 1].Tag.TagName == "annotationRef" && stack[stack.Count - 1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 1].Tag.TypeName == "CT_Empty" && stack[stack.Count - 1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
			{
				return true;
			}
			if (stack[stack.Count - 1].Tag.TagName == "commentReference" && stack[stack.Count - 1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 1].Tag.TypeName == "CT_Markup" && stack[stack.Count - 1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
			{
				return true;
			}

			// The run-property checks look at three levels (r, then rPr, then the current
			// element), so a stack shorter than three cannot match them.
			if (stack.Count >= 3)
			{
				if (stack[stack.Count - 3].Tag.TagName == "r" && stack[stack.Count - 3].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 3].Tag.TypeName == "CT_R" && stack[stack.Count - 3].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 2].Tag.TagName == "rPr" && stack[stack.Count - 2].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI &&
				stack[stack.Count - 2].Tag.TypeName == "CT_RPr" && stack[stack.Count - 2].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				)
				{
					// When MaintainLocalFormatting is off, spacing, w and position under a run's
					// rPr are skipped. These are matched by local name only, without checking
					// namespace or type.
					if (!this.configuration.MaintainLocalFormatting &&
						stack[stack.Count - 1].Tag.TagName == "spacing")
						return true;
					if (!this.configuration.MaintainLocalFormatting &&
						stack[stack.Count - 1].Tag.TagName == "w")
						return true;
					if (!this.configuration.MaintainLocalFormatting &&
						stack[stack.Count - 1].Tag.TagName == "position")
						return true;
					// An rFonts is skipped only when its single attribute is a local name of hint,
					// in any namespace. An rFonts with more attributes falls through to false
					// here.
					if (this.configuration.IgnoreFontHints
						&& (stack[stack.Count - 1].Tag.TagName == "rFonts")
						&& (stack[stack.Count - 1].Tag.Attributes.Length == 1)
						&& (stack[stack.Count - 1].Tag.Attributes[0].LocalName == "hint"))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
