/*
 * Handles one XML token of a DOCX part at a time and returns an XmlResponse that tells the OpenXML
 * framework whether to keep the token, ignore it, drop it or replace it with substituted elements.
 * The work done depends on the processingPhase field. Import-side phases mark TOC, index and
 * alternate-content skip ranges, rewrite tracked changes, clean files, build the numbering and
 * style catalogs, and move notes, comments, pictures, charts and SmartArt out into reference
 * blocks. Export-side phases collect those referenced items, put them back by placeholder id,
 * restore relationships, add bidi flags, rework tracked changes and strip mmq markers.
 * Collections, counters and catalogs are fields shared across calls and across phases, so later
 * passes rely on data stored by earlier ones. Many branches copy the framework stack and add the
 * current token with AddEmptyTagToStackList before testing any state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.Activator.Common;
using RentaZo.Common;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.DocConverters.DOCX
{
	public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
		#region IOpenXMLConverter Members

		/// <summary>
		/// Entry point for each token. Progress is refreshed first, skip-range indicators are dealt
		/// with next, and only then does the phase switch run; a phase with no branch throws.
		/// </summary>
		public XmlResponse ReactOnXmlToken(XmlTextReader orig, OpenXMLStack stack)
		{
			#region progress

			// The converter's progress follows the handler, except while a preview is being
			// created.
			if (progressHandler != null && !InPreviewCreation)
				ProgressN = progressHandler.Progress;

			#endregion progress

			// Skip-range indicator tags are intercepted before the phase switch in every phase
			// except the paragraph-position and bidi export phases, which let them fall through to
			// their own branches.
			if (SkipRangeHelper.IsSkipRangeIndicator(orig.Name) && processingPhase != ProcessingPhase.Export_CollectParagraphPositions
				&& processingPhase != ProcessingPhase.Export_InsertBidiFlags)
			{
				// In the final export cleanup the indicators are dropped from the output. In the
				// other phases they stay in the file so that later passes can still find the
				// ranges.
				if (processingPhase == ProcessingPhase.Export_Clean)
				{
					return XmlResponse.RemoveElement;
				}

				// The counter has to be stepped for each indicator, opening or closing, so that
				// IsInsideSkipRange stays in step with the nesting.
				skipRangeHelper.StepSkipRangeCounter(orig);
				return XmlResponse.Unhandled;
			}

			// Tokens inside a skip range are passed through untouched in every phase except
			// CleaningFiles. During import, a pending tu is closed first: its last object is taken
			// off, the rest is finished, and the taken object is written back as a plain
			// substitution so that it stays in the output instead of in the finished unit.
			if (skipRangeHelper.IsInsideSkipRange && processingPhase != ProcessingPhase.CleaningFiles)
			{
				if (tu != null && processingPhase == ProcessingPhase.ImportingFiles)
				{
					var transUnitObject = tu.Objects[tu.Objects.Count - 1];
					tu.Objects.RemoveAt(tu.Objects.Count - 1);
					HandleTransUnitFinished();
					framework.WriteSubstitutionElement(transUnitObject, null);
				}

				// During import, paragraph and paragraph-properties tokens still reach the switch
				// inside a skip range, so the paragraphPPrs push and pop in the ImportingFiles
				// branch stays balanced.
				if (processingPhase != ProcessingPhase.ImportingFiles || (
					orig.LocalName != OpenXMLNames.ParagraphLocalName &&
					orig.LocalName != OpenXMLNames.ParagraphPropertiesLocalName))
					return XmlResponse.Unhandled;
			}

			switch (processingPhase)
			{
				// Detects the start of a TOC field and wraps it in skip-range indicators.
				// insideTOC and fldCharDepthCounter persist across calls, so this pass works as a
				// small state machine over the token sequence.
				case ProcessingPhase.IndicatingToc:
					{
						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						// The copy lets the current token be appended without changing the
						// framework's stack. The predicates that follow look at this extended
						// list.
						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						if (!insideTOC)
						{
							if (StateIndicatesTOCBegin(l_EntriesCopy, orig))
							{
								// Writes an opening indicator just before the token that starts
								// the TOC. The depth starts at 1 to account for that field.
								skipRangeHelper.WriteSkipRangeIndicator(framework, true);
								insideTOC = true;
								fldCharDepthCounter = 1;
							}
						}
						else
						{
							// Each later token adds FieldCharIncrement's value to the depth. For
							// example, if a nested field start adds 1 and its end subtracts 1, the
							// counter goes 1, 2, 1, and the range closes only when the outer
							// field's end brings it to 0.
							fldCharDepthCounter += FieldCharIncrement(orig);
							if (fldCharDepthCounter == 0)
							{
								insideTOC = false;
								skipRangeHelper.WriteSkipRangeIndicator(framework, false);
							}
						}

						return XmlResponse.Unhandled;
					}
				// Same scheme as the TOC branch, applied to index fields. It reuses
				// fldCharDepthCounter, which causes no clash because the two branches run in
				// separate phases.
				case ProcessingPhase.IndicatingIndex:
					{
						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						if (!insideIndex)
						{
							if (StateIndicatesIndexBegin(l_EntriesCopy, orig))
							{
								skipRangeHelper.WriteSkipRangeIndicator(framework, true);
								insideIndex = true;
								fldCharDepthCounter = 1;
							}
						}
						else
						{
							fldCharDepthCounter += FieldCharIncrement(orig);
							if (fldCharDepthCounter == 0)
							{
								insideIndex = false;
								skipRangeHelper.WriteSkipRangeIndicator(framework, false);
							}
						}

						return XmlResponse.Unhandled;
					}
				// Alternate content that is not to be imported is marked by the skip-range helper
				// itself, which decides from the extended stack which indicator to write.
				case ProcessingPhase.IndicatingNotImportedAltContent:
					{
						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);
						skipRangeHelper.HandleTag(framework, l_EntriesCopy, orig);
						return XmlResponse.Unhandled;
					}
				// Only start tags are handled here. Each match reads the whole element through the
				// framework and writes replacements, and ElementRemovalHandled tells the framework
				// that the original is gone.
				case ProcessingPhase.PreTrackChanges:
					{
						if (stack.LastEntry == null || orig.NodeType == XmlNodeType.EndElement)
							return XmlResponse.Unhandled;

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						var l_Name = stack.LastEntry.Tag.TagName;
						// A w:ins or w:del in the WordprocessingML namespace is replaced by the
						// list of objects that the track-changes helper builds for its name.
						if (l_Name == WordProcessingTags.Tag_ins || l_Name == WordProcessingTags.Tag_del)
						{
							if (stack.LastEntry.Tag.TagNamespace == WordProcessingMLNSURI)
							{
								var l_TU = framework.ReadXMLNodeIntoElement();

								var l_AllTransUnitTypeObjects = DOCXTrackChangesHelper.ReturnChangeTrackedTagPreImportReplacement(l_TU, l_Name);
								framework.WriteSubstitutionElements(l_AllTransUnitTypeObjects);
								return XmlResponse.ElementRemovalHandled;
							}
						}

						// moveFrom and moveTo elements are read and written straight back as a
						// single substitution, without changes.
						if (l_Name == OpenXMLNames.WordProcessing_TrackChangesMoveFromName
							|| l_Name == OpenXMLNames.WordProcessing_TrackChangesMoveToName)
						{
							if (stack.LastEntry.Tag.TagNamespace == WordProcessingMLNSURI)
							{
								var l_TU = framework.ReadXMLNodeIntoElement();

								framework.WriteSubstitutionElements(
									new List<ITransUnitObject> { l_TU });

								return XmlResponse.ElementRemovalHandled;
							}
						}

						// A run is rewritten only when both its tag and its schema type are the
						// WordprocessingML CT_R run. The helper may return several objects for it.
						if (stack.LastEntry.Tag.TagName == WordProcessingTags.Tag_r
							&& stack.LastEntry.Tag.TagNamespace == WordProcessingMLNSURI
							&& stack.LastEntry.Tag.TypeName == OpenXMLNames.WordProcessing_CT_RType
							&& stack.LastEntry.Tag.TypeNamespace == WordProcessingMLNSURI)
						{
							var l_TU = framework.ReadXMLNodeIntoElement();

							var l_AdjustedTus = DOCXTrackChangesHelper.CreateRTagPreImportReplacement(l_TU);
							framework.WriteSubstitutionElements(l_AdjustedTus);
							return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				// The second track-changes import pass replaces each w:ins or w:del with a single
				// adjusted element.
				case ProcessingPhase.TrackChanges:
					{
						if (stack.LastEntry == null || orig.NodeType == XmlNodeType.EndElement)
							return XmlResponse.Unhandled;

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						var l_Name = stack.LastEntry.Tag.TagName;
						if (l_Name == WordProcessingTags.Tag_ins || l_Name == WordProcessingTags.Tag_del)
						{
							if (stack.LastEntry.Tag.TagNamespace == WordProcessingMLNSURI)
							{
								var l_TU = framework.ReadXMLNodeIntoElement();

								var l_AdjustedTU = DOCXTrackChangesHelper.CreateTrackChangesTagImportReplacement(l_TU);
								framework.WriteSubstitutionElement(l_AdjustedTU, null);
								return XmlResponse.ElementRemovalHandled;
							}
						}

						// Moves of a paragraph mark or of formatting are updated in place by the
						// move helper and written back. Any other move is swapped for the helper's
						// import replacement.
						if (orig.LocalName == OpenXMLNames.WordProcessing_TrackChangesMoveFromName
							|| orig.LocalName == OpenXMLNames.WordProcessing_TrackChangesMoveToName)
						{
							if (stack.LastEntry.Tag.TagNamespace == WordProcessingMLNSURI)
							{
								var transUnitElement = this.framework.ReadXMLNodeIntoElement();
								if (moveTrackChangeHelper.IsParagraphMoveTrackChangesTag(stack.Stack, transUnitElement) 
									|| moveTrackChangeHelper.IsFormatChangeMoveTrackChangesTag(stack.Stack, transUnitElement) )
								{
									moveTrackChangeHelper.HandleParagraphMoveTrackChangesTag(transUnitElement);
									framework.WriteSubstitutionElement(transUnitElement, null);
								}
								else
								{
									var transUnitElementReplacement = moveTrackChangeHelper.CreateMoveTrackChangesTagImportReplacement(transUnitElement);
									framework.WriteSubstitutionElement(transUnitElementReplacement, null);
								}
								return XmlResponse.ElementRemovalHandled;
							}
						}

						// The four move range markers (moveFrom and moveTo, each with a start and
						// an end) are each replaced by one element built by the move helper.
						if(orig.LocalName == OpenXMLNames.WordProcessing_TrackChangesMoveFromRangeStartName
							|| orig.LocalName == OpenXMLNames.WordProcessing_TrackChangesMoveFromRangeEndName
							|| orig.LocalName == OpenXMLNames.WordProcessing_TrackChangesMoveToRangeStartName
							|| orig.LocalName == OpenXMLNames.WordProcessing_TrackChangesMoveToRangeEndName
							)
						{
							if (stack.LastEntry.Tag.TagNamespace == WordProcessingMLNSURI)
							{
								var transUnitElement = this.framework.ReadXMLNodeIntoElement();

								var transUnitElementReplacement = moveTrackChangeHelper.CreateMoveTrackChangesRangeTagImportReplacement(transUnitElement);
								framework.WriteSubstitutionElement(transUnitElementReplacement, null);

								return XmlResponse.ElementRemovalHandled;
							}
						}

						return XmlResponse.Unhandled;
					}
				// Cleans source parts before import. This covers ruby flattening, tag and
				// attribute removal, marking linearizable content and hidden runs, and repairing
				// comment references that lack a range.
				case ProcessingPhase.CleaningFiles:
					{
						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						// Comment range start ids are recorded for start and end tokens alike,
						// because this check runs before the end-tag test. The ids are used below
						// to decide whether a comment reference needs a range of its own.
						if (l_EntriesCopy[l_EntriesCopy.Count -1].Tag.TagName == OpenXMLNames.CommentRangeStartLocalName)
						{
							commentIdsReferencedIncommentRangeStartElements.Add(l_EntriesCopy[l_EntriesCopy.Count - 1].Tag.GetAttribute(OpenXMLNames.AttributeName_ID));
						}

						if (orig.NodeType != XmlNodeType.EndElement)
						{
							// A ruby element is replaced by the w:t elements of its base runs,
							// written in document order. The annotation text and the run wrappers
							// are not written back.
							if (l_EntriesCopy[l_EntriesCopy.Count - 1].Tag.TagName == OpenXMLNames.RubyTagLocalName)
							{
								TransUnitElement l_RubyTag = framework.ReadXMLNodeIntoElement();
								var l_RubyBaseTag = l_RubyTag.GetChildReference(OpenXMLNames.WordProcessing_RubyBaseTagName);
								if (l_RubyBaseTag != null)
								{
									// Each pass takes the first matching child and removes it
									// after use, so the next lookup reaches the following child
									// until none are left.
									while (l_RubyBaseTag.GetChildReference(OpenXMLNames.WordProcessing_RTag) != null)
									{
										var l_RTag = l_RubyBaseTag.GetChildReference(OpenXMLNames.WordProcessing_RTag);
										while (l_RTag.GetChildReference(OpenXMLNames.Text_TagName) != null)
										{
											var l_TTag = l_RTag.GetChildReference(OpenXMLNames.Text_TagName);
											framework.WriteSubstitutionElement(l_TTag, null);
											l_RTag.RemoveChildReference(l_TTag);
										}
										l_RubyBaseTag.RemoveChildReference(l_RTag);
									}
								}
								return XmlResponse.ElementRemovalHandled;
							}

							// Tags that StateIndicatesFullTagSkip selects are left out of the
							// import. A comment reference whose id was never seen on a
							// commentRangeStart gets a commentRangeStart and commentRangeEnd pair
							// with that id written in front of it. For example, a reference with
							// w:id 3 and no earlier range 3 produces a start and an end both
							// carrying w:id 3.
							if (StateIndicatesFullTagSkip(l_EntriesCopy))
							{
								if (l_EntriesCopy[l_EntriesCopy.Count - 1].Tag.TagName == OpenXMLNames.CommentReferenceLocalName									
									&& !commentIdsReferencedIncommentRangeStartElements.Contains(l_EntriesCopy[l_EntriesCopy.Count - 1].Tag.GetAttribute(OpenXMLNames.AttributeName_ID))					
								)
								{
									var commentRangeStart = new TransUnitElement("w:commentRangeStart", null, true, false, true, null);
									commentRangeStart.Attributes.Add(new TransUnitAttribute("w:id", null, l_EntriesCopy[l_EntriesCopy.Count - 1].Tag.GetAttribute(OpenXMLNames.AttributeName_ID)));
									var commentRangeEnd = new TransUnitElement("w:commentRangeEnd", null, true, false, true, null);
									commentRangeEnd.Attributes.Add(new TransUnitAttribute("w:id", null, l_EntriesCopy[l_EntriesCopy.Count - 1].Tag.GetAttribute(OpenXMLNames.AttributeName_ID)));

									this.framework.WriteSubstitutionElement(commentRangeStart, null);
									this.framework.WriteSubstitutionElement(commentRangeEnd, null);
								}

								return XmlResponse.Ignored;
							}

							// The tag is removed. For a non-empty element its name is pushed onto
							// tagnamesOfRemoveTokenedTags, so that the matching end tag can be
							// removed later in the end-tag branch.
							if (StateIndicatesTagRemoval(l_EntriesCopy))
							{
								if (!orig.IsEmptyElement)
								{
									tagnamesOfRemoveTokenedTags.Add(l_EntriesCopy[l_EntriesCopy.Count - 1].Tag.TagName);
								}

								return XmlResponse.ElementRemovalHandled;
							}

							if (StateIndicatesAttributeRemovel(l_EntriesCopy))
							{
								return XmlResponse.RemovedAttribuites;
							}

							OpenXMLTag l_LastEnrtyTag = l_EntriesCopy[l_EntriesCopy.Count - 1].Tag;
							// Sets the IsLinearizable flag on the current tag. The hidden-run
							// check below reads this flag through Any over the copied stack.
							l_LastEnrtyTag.IsLinearizable = !(StateIndicatesLinearizableContent(l_EntriesCopy) == LinearizableContentType.None);

							// A w:vanish counts only when it sits in an rPr that sits in a run,
							// both checked by tag name, type and namespace at the two entries
							// below it. That run's frame is then flagged IsHiddenRun.
							if (l_LastEnrtyTag.TagName == OpenXMLNames.VanishLocalName && l_LastEnrtyTag.TagNamespace == WordProcessingMLNSURI)
							{
								var runPropertiesFrame = l_EntriesCopy.Count > 1 ? l_EntriesCopy[l_EntriesCopy.Count - 2] : null;
								var runFrame = l_EntriesCopy.Count > 2 ? l_EntriesCopy[l_EntriesCopy.Count - 3] : null;
								if (runPropertiesFrame != null && runPropertiesFrame.Tag.TagName == OpenXMLNames.RPrLocalName
									&& runPropertiesFrame.Tag.TypeName == OpenXMLNames.RPrTypeLocalName
									&& runPropertiesFrame.Tag.TypeNamespace == OpenXMLNames.WordProcessingMLNSURI
									&& runPropertiesFrame.Tag.TagNamespace == OpenXMLNames.WordProcessingMLNSURI
									&& runFrame != null && runFrame.Tag.TagName == OpenXMLNames.RunLocalName
									&& runFrame.Tag.TypeName == OpenXMLNames.RunTypeLocalName
									&& runFrame.Tag.TypeNamespace == OpenXMLNames.WordProcessingMLNSURI
									&& runFrame.Tag.TagNamespace == OpenXMLNames.WordProcessingMLNSURI)
								{
									runFrame.IsHiddenRun = true;
								}
							}

							// When hidden text is not imported, run properties inside linearizable
							// content and under an entry flagged IsHiddenRun get mmq-vanish="1".
							// Any existing value is removed first, so the attribute appears only
							// once. Import_Clean removes this marker again.
							if (!this.configuration.ImportHiddenText && l_LastEnrtyTag.TagName == OpenXMLNames.RunPropertiesLocalName
								&& l_LastEnrtyTag.TypeName == OpenXMLNames.RPrTypeLocalName
								&& l_LastEnrtyTag.TypeNamespace == OpenXMLNames.WordProcessingMLNSURI
								&& l_LastEnrtyTag.TagNamespace == OpenXMLNames.WordProcessingMLNSURI
								&& l_EntriesCopy.Any(t => t.IsHiddenRun))
							{
								if (l_EntriesCopy.Any(t => t.Tag.IsLinearizable))
								{
									var runProperties = this.framework.ReadXMLNodeIntoElement();
									if (runProperties.HasAttribute("mmq-vanish", false))
									{
										runProperties.RemoveAttribute("mmq-vanish", true);
									}
									runProperties.AddAttribute(new TransUnitAttribute("mmq-vanish", null, "1"));
									this.framework.WriteSubstitutionElement(runProperties, null);
									return XmlResponse.ElementRemovalHandled;
								}
							}

							return XmlResponse.Unhandled;
						}
						else
						{
							// End tags are matched last-in, first-out against the names pushed
							// above. With nested removed elements a and b, the end of b pops b and
							// the end of a pops a, so only those end tags are removed.
							if (tagnamesOfRemoveTokenedTags.Count > 0 && tagnamesOfRemoveTokenedTags[tagnamesOfRemoveTokenedTags.Count - 1] == orig.LocalName)
							{
								tagnamesOfRemoveTokenedTags.RemoveAt(tagnamesOfRemoveTokenedTags.Count - 1);
								return XmlResponse.ElementRemovalHandled;
							}
						}

						return XmlResponse.Unhandled;
					}
				// Builds numberingCatalog from the numbering part.
				// numberingCatalog.NumberingFormat and NumberingLevel hold the element currently
				// open between tokens.
				case ProcessingPhase.BuildingNumberingCatalog:
					{
						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						if (orig.NodeType == XmlNodeType.EndElement)
						{
							// A level is added to its format only if the level has an id and a
							// text and a format is open. The pending level is cleared in either
							// case, so an incomplete level is dropped.
							if (orig.LocalName == OpenXMLNames.NumberingLevelLocalName)
							{
								if (this.numberingCatalog.NumberingLevel != null &&
									this.numberingCatalog.NumberingLevel.Id != null &&
									this.numberingCatalog.NumberingLevel.Text != null &&
									this.numberingCatalog.NumberingFormat != null)
								{
									this.numberingCatalog.NumberingFormat.Levels.Add(this.numberingCatalog.NumberingLevel);
								}
								this.numberingCatalog.NumberingLevel = null;
							}

							// When a w:num or w:abstractNum in the WordprocessingML namespace
							// closes, the open format is added to the catalog and cleared.
							if (this.numberingCatalog.NumberingFormat != null)
							{
								if (orig.LocalName == OpenXMLNames.NumberingLocalName || orig.LocalName == OpenXMLNames.AbstractNumberingLocalName)
								{
									if (orig.NamespaceURI == OpenXMLNames.WordProcessingMLNSURI)
									{
										this.numberingCatalog.AddNumbering(this.numberingCatalog.NumberingFormat);
										this.numberingCatalog.NumberingFormat = null;
									}
								}
							}

							return XmlResponse.Unhandled;
						}

						// A new num or abstractNum starts a format keyed by its id attribute. If
						// the id is missing, the format is null, and the child handling below
						// stays off until the next start.
						if (NumberingBuildingStarts(l_EntriesCopy))
						{
							var idAttribute = stack.LastEntry.Tag.Attributes.FirstOrDefault(a => a.LocalName == OpenXMLNames.NumberingIdLocalName);
							this.numberingCatalog.NumberingFormat = idAttribute != null ? new Numbering(idAttribute.Value) : null;
						}
						else if (AbstractNumberingBuildingStarts(l_EntriesCopy))
						{
							var idAttribute = stack.LastEntry.Tag.Attributes.FirstOrDefault(a => a.LocalName == OpenXMLNames.AbstractNumberingIdLocalName);
							this.numberingCatalog.NumberingFormat = idAttribute != null ? new AbstractNumbering(idAttribute.Value) : null;
						}

						if (this.numberingCatalog.NumberingFormat != null)
						{
							// The referenced abstract id and the style values are read from the
							// val attribute only on empty elements, since these values are carried
							// as attributes.
							if (AbstractNumberingReferencingStarts(l_EntriesCopy) && orig.IsEmptyElement)
							{
								(this.numberingCatalog.NumberingFormat as Numbering).AbstractNumberingId =
									l_EntriesCopy.Last().Tag.Attributes.FirstOrDefault(a => a.LocalName == OpenXMLNames.ValueLocalName)?.Value;
							}
							if (AbstractNumberingStyleBuildingStarts(l_EntriesCopy) && orig.IsEmptyElement)
							{
								(this.numberingCatalog.NumberingFormat as AbstractNumbering).AbstractNumberingStyle =
									l_EntriesCopy.Last().Tag.Attributes.FirstOrDefault(a => a.LocalName == OpenXMLNames.ValueLocalName)?.Value;
							}
							if (AbstractNumberingStyleReferencingStarts(l_EntriesCopy) && orig.IsEmptyElement)
							{
								(this.numberingCatalog.NumberingFormat as AbstractNumbering).AbstractNumberingStyleReferenced =
									l_EntriesCopy.Last().Tag.Attributes.FirstOrDefault(a => a.LocalName == OpenXMLNames.ValueLocalName)?.Value;
							}
							// Starts a level under the open format. The format id goes into the
							// first constructor argument when isReferencingLevel is set and into
							// the second otherwise. The text stays null until a lvlText element
							// supplies it.
							if (NumberingLevelBuildingStarts(l_EntriesCopy, out bool isReferencingLevel))
							{
								var levelVal = stack.LastEntry.Tag.Attributes.FirstOrDefault(a => a.LocalName == OpenXMLNames.NumberingLevelLocalAttributeName)?.Value;
								if (isReferencingLevel)
								{
									this.numberingCatalog.NumberingLevel = new NumberingLevel(this.numberingCatalog.NumberingFormat.Id, null, levelVal, null);
								}
								else
								{
									this.numberingCatalog.NumberingLevel = new NumberingLevel(null, this.numberingCatalog.NumberingFormat.Id, levelVal, null);
								}
							}
						}

						if (NumberingLevelTextBuildingStarts(l_EntriesCopy))
						{
							// The level text is taken from val only while a level is open. Without
							// one, the value is discarded.
							if (orig.IsEmptyElement && this.numberingCatalog.NumberingLevel != null)
							{
								this.numberingCatalog.NumberingLevel.Text =
									l_EntriesCopy.Last().Tag.Attributes.FirstOrDefault(a => a.LocalName == OpenXMLNames.ValueLocalName)?.Value;
							}
						}

						return XmlResponse.Unhandled;
					}
				// Builds styleCatalog from the styles part. The fields defaultRPr, defaultPPr,
				// style, styleRPr, stylePPr and styleTblStylePr keep the objects being filled
				// between tokens.
				case ProcessingPhase.BuildingStyleCatalog:
					{
						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						if (orig.NodeType == XmlNodeType.EndElement)
						{
							switch (orig.LocalName)
							{
								// When an rPr or pPr closes, whichever pending object is non-null
								// is committed: a default goes to the catalog and a style part
								// goes onto the current style. The pending field is then cleared
								// for the next element.
								case OpenXMLNames.RunPropertiesLocalName:
									if (defaultRPr != null)
									{
										this.styleCatalog.DefaultRPr = defaultRPr;
										defaultRPr = null;
									}
									if (styleRPr != null)
									{
										style.RPr = styleRPr;
										styleRPr = null;
									}
									break;
								case OpenXMLNames.ParagraphPropertiesLocalName:
									if (defaultPPr != null)
									{
										this.styleCatalog.DefaultPPr = defaultPPr;
										defaultPPr = null;
									}
									if (stylePPr != null)
									{
										style.PPr = stylePPr;
										stylePPr = null;
									}
									break;
								// The finished style is added to the catalog, and its table-style
								// part is reset together with it.
								case OpenXMLNames.StyleLocalName:
									if (style != null)
									{
										this.styleCatalog.AddStyle(style);
										style = null;
										styleTblStylePr = null;
									}
									break;
							}
							return XmlResponse.Unhandled;
						}

						if (RPrDefaultBuildingStarts(l_EntriesCopy))
						{
							// RUN PROPERTIES DEFAULT
							defaultRPr = new RPr();
						}

						if (PPrDefaultBuildingStarts(l_EntriesCopy))
						{
							// PARAGRAPH PROPERTIES DEFAULT
							defaultPPr = new PPr();
						}

						if (StyleBuildingStarts(l_EntriesCopy))
						{
							// STYLE
							style = new Style();
							// Reads the type, styleId and default attributes of the style start
							// tag through the ST value converters. Other attributes are ignored.
							foreach (var attr in l_EntriesCopy[l_EntriesCopy.Count - 1].Tag.Attributes)
							{
								switch (attr.LocalName)
								{
									case OpenXMLNames.TypeLocalAttrName:
									{
										style.Type = GetST_StyleTypeValue(attr.Value);
										break;
									}
									case OpenXMLNames.StyleIdLocalAttrName:
									{
										style.StyleID = attr.Value;
										break;
									}
									case OpenXMLNames.DefaultLocalAttrName:
									{
										style.DefaultsOn = GetST_OnOffValue(attr.Value);
										break;
									}
								}
							}
						}

						// Runs for every start token so that the properties currently open are
						// filled from the token just read.
						UpdateBuildingStyleObjects(l_EntriesCopy);
						return XmlResponse.Unhandled;
					}
				// Moves linearizable content (notes, comments, alternate content, charts,
				// SmartArt, pictures, numbering levels) into the matching collections.
				// ElementRemovalHandled is returned so that the original node leaves the stream.
				case ProcessingPhase.ContentLinearization_Collecting:
					{
						#region content linearization -- collecting

						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						var l_Content = StateIndicatesLinearizableContent(l_EntriesCopy);
						if (l_Content == LinearizableContentType.None)
							return XmlResponse.Unhandled;

						// Only comments, footnotes and endnotes are keyed by a w:id here. The
						// other kinds pass an empty id, and a missing w:id on the keyed kinds
						// throws.
						var l_ID = string.Empty;
						if (l_Content != LinearizableContentType.AlternateContent
							&& l_Content != LinearizableContentType.Picture
							&& l_Content != LinearizableContentType.Chart
							&& l_Content != LinearizableContentType.Smartart
							&& l_Content != LinearizableContentType.NumberingLevel)
						{
							if (!orig.MoveToAttribute("id", WordProcessingMLNSURI))
								throw new Exception("Id missing from linearizable content.");
							l_ID = orig.Value;
							// Returns the reader from the attribute to the element, so that the
							// read below takes the whole element.
							orig.MoveToElement();
						}

						//reading the content spaces
						var l_Scope = framework.ReadXMLNodeIntoLinearizionScope();
						switch (l_Content)
						{
							case LinearizableContentType.Comment:
								DOCXLinearizationHelper.LinearizeElement(framework, comments, l_Scope, l_Content, l_ID);
								break;
							case LinearizableContentType.Endnote:
								DOCXLinearizationHelper.LinearizeElement(framework, endnotes, l_Scope, l_Content, l_ID);
								break;
							case LinearizableContentType.Footnote:
								DOCXLinearizationHelper.LinearizeElement(framework, footnotes, l_Scope, l_Content, l_ID);
								break;
							case LinearizableContentType.AlternateContent:
								LinearizationHelper.LinearizeAltContent(this.framework, alternateContents, l_Scope);
								break;
							case LinearizableContentType.Chart:
								DOCXLinearizationHelper.LinearizeChart(framework, charts, l_Scope, relationshipContainer);
								break;
							case LinearizableContentType.Smartart:
								// For SmartArt, the helper gets the list of transfiles whose paths
								// point at the main document part, a header part or a footer part,
								// joined with the platform's directory separator.
								var transFiles = transfiles.Where(f => f.Contains(ChangeDocumentName("word" + Path.DirectorySeparatorChar + "document.xml")) ||
																f.Contains("word" + Path.DirectorySeparatorChar + "header") ||
																f.Contains("word" + Path.DirectorySeparatorChar + "footer")).ToList();
								DOCXLinearizationHelper.LinearizeSmartArt(framework, smartArts, l_Scope, relationshipContainer, transFiles);
								break;
							case LinearizableContentType.Picture:
								DOCXLinearizationHelper.LinearizePicture(framework, pictures, l_Scope);
								break;
							case LinearizableContentType.NumberingLevel:
								// The numbering level is looked up from the stack. If no level is
								// found, nothing is linearized, yet the element is still reported
								// as removed.
								NumberingLevel l_NumberingLevel = numberingCatalog.GetNumberingLevel(l_EntriesCopy);
								if (l_NumberingLevel != null)
								{
									DOCXLinearizationHelper.LinearizeNumberingLevel(framework, l_NumberingLevel);
								}
								break;
							default:
								throw new Exception("Unexpected content.");
						}
						return XmlResponse.ElementRemovalHandled;
						#endregion content linearization -- collecting
					}
				// Tracks how deep the reader is in paragraphs that should carry a reference block.
				// It records the ids of referenced items while inside such a paragraph and writes
				// the mmq references element when that paragraph closes.
				case ProcessingPhase.ContentLinearization_Linearizing:
					#region content linearization -- linearizing

					if (stack.LastEntry == null)
						return XmlResponse.Unhandled;

					List<OpenXMLStackEntry> l_Copy = new List<OpenXMLStackEntry>(stack.Stack);
					this.AddEmptyTagToStackList(l_Copy, orig, stack);

					#region opening tags

					if (orig.NodeType != XmlNodeType.EndElement) //not an ending tag
					{
						OpenXMLTag l_LastEnrtyTag = l_Copy[l_Copy.Count - 1].Tag;
						switch (linearizationState)
						{
							case LinearizationState.OutsideLinearizableTag:
								// Because && binds tighter than ||, this reads as (a non-empty
								// WordprocessingML paragraph) or (any tag carrying the
								// mmq-linearized marker).
								if (l_LastEnrtyTag.TypeName == ParagraphTypeName && l_LastEnrtyTag.TypeNamespace == WordProcessingMLNSURI &&
									l_LastEnrtyTag.TagName == ParagraphName && l_LastEnrtyTag.TagNamespace == WordProcessingMLNSURI
									&& !orig.IsEmptyElement || l_LastEnrtyTag.HasAttribute(OpenXMLNames.Mmq_linearized))
								{
									// The level rises only for marked tags or for tags that
									// IsLinearizableTag accepts at this depth. For example, with
									// linearizationDepth 1 and level 0, the first qualifying
									// paragraph raises the level to 1 and switches the state to
									// inside.
									if (l_LastEnrtyTag.HasAttribute(OpenXMLNames.Mmq_linearized) || IsLinearizableTag(l_Copy, linearizationDepth))
									{
										currentLinearizationLevel++;
									}

									if (currentLinearizationLevel == linearizationDepth)
										linearizationState = LinearizationState.InsideLinearizableTag;
								}

								return XmlResponse.Unhandled;
							case LinearizationState.InsideLinearizableTag:
								// Nested paragraphs, or the tokens that follow removal of a marked
								// entry, raise the level, so that the end-tag branch can tell a
								// nested close from the outer one.
								if (orig.LocalName == ParagraphName && orig.NamespaceURI == WordProcessingMLNSURI && !orig.IsEmptyElement
								|| stack.LastRemovedEntry != null && stack.LastRemovedEntry.Tag.HasAttribute(OpenXMLNames.Mmq_linearized))
								{
									currentLinearizationLevel++;
								}
								else if (orig.LocalName == OpenXMLNames.ParagraphPropertiesLocalName && orig.NamespaceURI == WordProcessingMLNSURI
									&& !orig.IsEmptyElement && configuration.NumberingFormatImportType == DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline)
								{
									// With inline numbering import, paragraph properties are
									// written back unchanged. If their numbering level is not yet
									// used, an mmq references element with a numbering reference
									// is written right after them.
									var l_ParagraphPropertiesElement = framework.ReadXMLNodeIntoElement();

									var l_NumberingLevel = GetParagraphNumberingLevel(l_ParagraphPropertiesElement);

									this.framework.WriteSubstitutionElement(l_ParagraphPropertiesElement, null);

									if (l_NumberingLevel != null && !l_NumberingLevel.IsUsed)
									{
										// The required server version is raised only once, on the
										// first inline numbering.
										if (!this.isAnyInlineNumberingImported)
										{
											this.MinRequiredVersion = ServerMinVersions.DOCXInlineNumbering_MinReqVersion;
											this.isAnyInlineNumberingImported = true;
										}

										var l_AdditionalBaggage = new TransUnitElement(OpenXMLNames.Mmq_References_Tag, null, false, null);

										var l_NumberingReplacement = DOCXLinearizationHelper.CreateNumberingReference(l_NumberingLevel);
										l_AdditionalBaggage.Childs.Add(l_NumberingReplacement);
										this.framework.WriteSubstitutionElement(l_AdditionalBaggage, null);
									}

									return XmlResponse.ElementRemovalHandled;
								}

								string l_ID;
								switch (l_LastEnrtyTag.TagName)
								{
									// Records the ids of items referenced inside the paragraph.
									// Footnote and endnote ids are added only if not already
									// present, while alternate content, chart, SmartArt and
									// comment ids are added each time they appear.
									case OpenXMLNames.VanishLocalName:
										if (stack.ContainsTagWithName(OpenXMLNames.RunLocalName, OpenXMLNames.MathMlNSURI))
											stack.SetHiddenMathText(true);
										break;
									case OpenXMLNames.FootnoteReference:
										l_ID = l_LastEnrtyTag.GetAttribute(OpenXMLNames.AttributeName_ID);
										if (!footnotes.ElementIDs.Contains(l_ID))
											footnotes.ElementIDs.Add(l_ID);
										break;
									case OpenXMLNames.EndnoteReference:
										l_ID = l_LastEnrtyTag.GetAttribute(OpenXMLNames.AttributeName_ID);
										if (!endnotes.ElementIDs.Contains(l_ID))
											endnotes.ElementIDs.Add(l_ID);
										break;
									case "mmq-altcontent":
										alternateContents.ElementIDs.Add(l_LastEnrtyTag.GetAttribute(OpenXMLNames.AttributeName_ID));
										break;
									case OpenXMLNames.PictureMmqTagLocalName:
										// A picture already carrying mmq-linearizedrepl has been
										// handled, so it is not recorded or rewritten again when
										// the token is seen a second time.
										if (l_LastEnrtyTag.HasAttribute("mmq-linearizedrepl"))
										{
											break;
										}

										var pictureIdAttribute = l_LastEnrtyTag.GetAttribute(OpenXMLNames.AttributeName_ID);
										pictures.ElementIDs.Add(pictureIdAttribute);

										var transUnitElement = this.framework.ReadXMLNodeIntoElement();
										// The picture's text paths are linearized against the
										// element stored under its id. The picture is then written
										// back with the mmq-linearizedrepl="true" marker.
										DOCXLinearizationHelper.LinearizePictTextPaths(transUnitElement, pictures.Elements[pictureIdAttribute].Element);
										transUnitElement.AddAttribute(new TransUnitAttribute("mmq-linearizedrepl", null, "true"));
										this.framework.WriteSubstitutionElement(transUnitElement, null);
										return XmlResponse.ElementRemovalHandled;

									case OpenXMLNames.TextTagLocalName:
										// MathML text is linearized when hidden text is imported
										// or when the current entry holds no hidden math text.
										if ((l_LastEnrtyTag.TypeName == OpenXMLNames.CT_TextType)
											&& (l_LastEnrtyTag.TypeNamespace == OpenXMLNames.MathMlNSURI)
											&& (this.configuration.ImportHiddenText || !l_Copy[l_Copy.Count - 1].ContainsHiddenMathText))
										{
											LinearizationHelper.LinearizeMathText(this.framework, this.mathTexts);
											return XmlResponse.ElementRemovalHandled;
										}

										break;

									case OpenXMLNames.ChartTagLocalName:
										if (l_LastEnrtyTag.HasAttribute(OpenXMLNames.Mmq_linearized))
											break;

										// Each chart id is stored with a flag that is true when
										// the tag's namespace equals GetChartNSURI(true).
										var ns = l_LastEnrtyTag.TagNamespace == GetChartNSURI(true);

										chartIDs.Add(l_LastEnrtyTag.GetAttribute(OpenXMLNames.AttributeName_ID), ns);
										break;
									case "relIds":
										// SmartArt ids combine the current file name and the dm
										// attribute, for example "document.xml:rId5".
										smartArts.ElementIDs.Add(Path.GetFileName(framework.ProcessedFileStack.CurrentProcessedFile)
											+ ":" + l_LastEnrtyTag.GetAttribute("dm"));
										break;
									case OpenXMLNames.CommentRangeStart:
										comments.ElementIDs.Add(l_LastEnrtyTag.GetAttribute(OpenXMLNames.AttributeName_ID));
										// With comments imported using the RenraTorment type, the
										// comment range start is ignored after its id has been
										// recorded.
										if (this.configuration.ImportComments && this.configuration.CommentImportType == DOCXCommentImportType.RenraTorment)
										{
											return XmlResponse.Ignored;
										}
										break;
								}

								return XmlResponse.Unhandled;
							default:
								throw new Exception("This should be inaccessable code.");
						}
					}

					#endregion opening tags

					else // end element
					{

						// On a paragraph end, or after removal of a marked entry, a nested level
						// is only decremented. For example, with depth 1, an inner paragraph
						// raises the level to 2 and its close brings it back to 1 without writing
						// anything. The outer close at level 1 writes the references and lowers
						// the level to 0.
						if (orig.LocalName == ParagraphName && orig.NamespaceURI == WordProcessingMLNSURI
						|| stack.LastRemovedEntry != null && stack.LastRemovedEntry.Tag.HasAttribute(OpenXMLNames.Mmq_linearized))
						{
							if (currentLinearizationLevel > linearizationDepth)
							{
								currentLinearizationLevel--;
								return XmlResponse.Unhandled;
							}
							// One reference block is built for all item kinds. Kinds with no
							// recorded ids add empty children.
							var references = new TransUnitElement(OpenXMLNames.Mmq_References_Tag, null, false, null);

							var footnoteReferences = DOCXLinearizationHelper.CreateElementReferences(footnotes, LinearizableContentType.Footnote);
							references.Childs.Add(footnoteReferences);

							var endnoteReferences = DOCXLinearizationHelper.CreateElementReferences(endnotes, LinearizableContentType.Endnote);
							references.Childs.Add(endnoteReferences);

							var commentReferences = DOCXLinearizationHelper.CreateCommentReferences(comments, foundCommentIds);
							// The found comment ids are serialized as a list of strings to a file
							// in the working directory. FileMode.Create overwrites the file each
							// time a block is built.
							using (var stream = this.FileSystem.FileStream.New(Path.Combine(workingDirectory, foundCommentIdsSerializationFileName), FileMode.Create))
							{
								XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
								serializer.Serialize(stream, foundCommentIds);
							}
							references.Childs.Add(commentReferences);

							var pictureRefernces = DOCXLinearizationHelper.CreatePictureReferences(pictures);
							references.Childs.Add(pictureRefernces);

							var mathTextReference = LinearizationHelper.CreateMathTextReferences(this.mathTexts);
							references.Childs.Add(mathTextReference);

							var altReferences = LinearizationHelper.CreateAltContentReferences(alternateContents);
							references.Childs.Add(altReferences);

							var chartReferences = DOCXLinearizationHelper.CreateChartReferences(charts, chartIDs);
							references.Childs.Add(chartReferences);

							var smartartReferencesCDATA = DOCXLinearizationHelper.CreateSmartartReferences(smartArts);
							references.Childs.Add(smartartReferencesCDATA);

							bool writeReferences = false;
							// The block is written only if at least one child element has children
							// of its own, so paragraphs with no references get no block.
							foreach (ITransUnitObject childObj in references.Childs)
							{
								TransUnitElement element = childObj as TransUnitElement;
								if (element != null && element.Childs.Count > 0)
								{
									writeReferences = true;
									break;
								}
							}

							if (writeReferences)
							{
								framework.WriteSubstitutionElement(references, null);
							}

							linearizationState = LinearizationState.OutsideLinearizableTag;
							if (currentLinearizationLevel > 0)
							{
								currentLinearizationLevel--;
							}
						}
						return XmlResponse.Unhandled;
					}

					#endregion content linearization -- linearizing
				// Swaps each mmq placeholder back for the element stored under its id attribute.
				// The stored element is removed from its collection as it is taken, and a
				// placeholder without an id throws.
				case ProcessingPhase.ContentLinearization_Replacement:
					#region content linearization -- adding back content
					{
						switch (orig.Name)
						{
							case "mmq-footnote":
							case "mmq-endnote":
							case "mmq-comment":
							case "mmq-altcontent":
							case "mmq-chart":
							case "mmq-smartart":
							case "mmq-pict":
							case "mmq-numbering":
								{
									if (!orig.MoveToAttribute("id"))
										throw new Exception("Reference ID missing.");
									string l_ID = orig.Value;
									orig.MoveToElement();

									LinearizedElementCollection.ElementScope l_Element = null;
									switch (orig.Name)
									{
										case "mmq-footnote":
											l_Element = DOCXLinearizationHelper.GetAndRemoveElement(footnotes, l_ID);
											break;
										case "mmq-endnote":
											l_Element = DOCXLinearizationHelper.GetAndRemoveElement(endnotes, l_ID);
											break;
										case "mmq-comment":
											l_Element = DOCXLinearizationHelper.GetAndRemoveElement(comments, l_ID);
											break;
										case "mmq-altcontent":
											l_Element = DOCXLinearizationHelper.GetAndRemoveElement(alternateContents, l_ID);
											break;
										case "mmq-chart":
											l_Element = DOCXLinearizationHelper.GetAndRemoveElement(charts, l_ID);
											break;
										case "mmq-smartart":
											l_Element = DOCXLinearizationHelper.GetAndRemoveElement(smartArts, l_ID);
											break;
										case "mmq-pict":
											l_Element = DOCXLinearizationHelper.GetAndRemoveElement(pictures, l_ID);

											// A picture placeholder with no stored element is read
											// from the stream and written back without its
											// mmq-linearizedrepl marker.
											if (l_Element == null)
											{
												l_Element = this.framework.ReadXMLNodeIntoLinearizionScope();
												l_Element.Element.RemoveAttribute("mmq-linearizedrepl", false);
												this.framework.WriteSubstitutionElement(l_Element.Element, l_Element.OriginalNamespacesScope);
												return XmlResponse.ElementRemovalHandled;
											}
											break;
										case "mmq-numbering":
											// A numbering placeholder is not taken from a
											// collection. It is rebuilt from the catalog by id,
											// with no namespace scope.
											l_Element = new LinearizedElementCollection.ElementScope()
											{
												Element = DOCXLinearizationHelper.GetNonUsedNumberingReplacement(numberingCatalog, l_ID),
												OriginalNamespacesScope = null
											};
											break;
									}

									// When nothing is found, the placeholder stays in place as
									// Unhandled.
									if (l_Element != null && l_Element.Element != null)
									{
										this.framework.WriteSubstitutionElement(l_Element.Element, l_Element.OriginalNamespacesScope);
										return XmlResponse.ElementRemovalHandled;
									}

									break;
								}
						}

						return XmlResponse.Unhandled;
					}
					#endregion content linearization -- adding back content
				// The main import pass. It manages tu for DrawingML, math and numbering text,
				// closes it at breaking tags, passes tokens to the table-style manager, and tracks
				// the current part and the first pPr of each paragraph.
				case ProcessingPhase.ImportingFiles:
					#region importing phase
					{
						if (stack.LastEntry == null && tu == null)
							return XmlResponse.Unhandled;


						List<OpenXMLStackEntry> l_EntriesCopy1 = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy1, orig, stack);

						// DrawingML tokens are handed to drawingMLHelper with tu created on
						// demand. tu is discarded again when the helper leaves it clear.
						if (DrawingMLNSURIs.Contains(framework.TagNamespaceForLastStackEnrty))
						{
							if (tu == null)
								tu = new TransUnit();
							var xmlResponseForDrawingML = this.drawingMLHelper.ReactOnImportDocument(orig, stack, true, this.framework, this.tu, configuration.ImportAltTexts);
							if (tu != null && tu.IsClear)
								tu = null;
							return xmlResponseForDrawingML;
						}

						if (orig.NodeType == XmlNodeType.Text
							|| orig.NodeType == XmlNodeType.Whitespace
							|| orig.NodeType == XmlNodeType.SignificantWhitespace)
						{
							// Text inside mmq-num replaces tu with a numbering unit built from
							// that text. If that unit is null, the token is left unhandled. Text
							// inside mmq-mt is appended to tu.
							if (stack.ContainsTagWithName("mmq-mt", null) ||
								stack.ContainsTagWithName("mmq-num", null))
							{
								if (stack.ContainsTagWithName("mmq-num", null))
								{
									this.tu = NumberingCatalog.CreateNumberingTransUnit(orig.Value);
									if (tu == null)
										return XmlResponse.Unhandled;
								}
								else
								{
									this.tu.AddObject(new TransUnitText(orig.Value));
								}
								return XmlResponse.ElementRemovalHandled;
							}
						}

						// A breaking tag finishes the open tu before the tag itself is looked at.
						// SdtAllowedAsTransUnitpart decides whether sdt content may stay inside
						// it.
						if (tu != null && IsTransUnitBreakingLocalName(orig.LocalName, SdtAllowedAsTransUnitpart(stack)))
						{
							HandleTransUnitFinished();
						}

						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						OpenXMLTag l_Tag = l_EntriesCopy1[l_EntriesCopy1.Count - 1].Tag;

						// The table-style manager gets the token before the remaining rules and
						// can decide the response on its own.
						if (tableStyleManager.ProcessTag(orig, this.framework, out XmlResponse response, l_EntriesCopy1))
						{
							return response;
						}

						if (orig.NodeType != XmlNodeType.EndElement)
						{
							// The comments wrapper is removed when comments are not imported, or
							// when they are imported using the RenraTorment type.
							if (!this.configuration.ImportComments || this.configuration.CommentImportType == DOCXCommentImportType.RenraTorment)
							{
								if (l_Tag.TagName == DOCXLinearizationHelper.CommentsWrapperTag)
								{
									return XmlResponse.RemovedTag;
								}
							}

							// Entering a comments, footnotes or endnotes wrapper tells the
							// processed-file stack which part the content belongs to. The end-tag
							// branch closes the matching entry.
							if (orig.Name == DOCXLinearizationHelper.CommentsWrapperTag)
							{
								this.framework.ProcessedFileStack.FileProcessingStarted("word" + Path.DirectorySeparatorChar + "comments.xml");
							}
							else if (orig.Name == DOCXLinearizationHelper.FootnotesWrapperTag)
							{
								this.framework.ProcessedFileStack.FileProcessingStarted("word" + Path.DirectorySeparatorChar + "footnotes.xml");
							}
							else if (orig.Name == "mmq-endnotes")
							{
								this.framework.ProcessedFileStack.FileProcessingStarted("word" + Path.DirectorySeparatorChar + "endnotes.xml");
							}

							// A new tu is opened for mmq-mt or mmq-num. An already open tu throws,
							// so these elements cannot be nested.
							if (l_Tag.TagName == "mmq-mt" || l_Tag.TagName == "mmq-num")
							{
								if (tu != null)
									throw new ApplicationException("Transunit should be null.");

								tu = new TransUnit();
								return XmlResponse.Unhandled;
							}
							else if (l_Tag.TagName == ParagraphName && l_Tag.TagNamespace == WordProcessingMLNSURI
								&& l_Tag.TypeName == ParagraphTypeName && l_Tag.TypeNamespace == WordProcessingMLNSURI)
							{
								// Each paragraph pushes a null slot. The first WordprocessingML
								// pPr in the paragraph fills the slot and is written back. Later
								// pPr elements see a non-null slot and skip this rule.
								this.paragraphPPrs.Add(null);
								return XmlResponse.Unhandled;
							}
							else if (l_Tag.TagName == OpenXMLNames.WordProcessing_R_Tag && l_Tag.TagNamespace == WordProcessingMLNSURI
								&& l_Tag.TypeName == OpenXMLNames.WordProcessing_CT_RType && l_Tag.TypeNamespace == WordProcessingMLNSURI
								|| !IsTransUnitBreakingLocalName(orig.LocalName, SdtAllowedAsTransUnitpart(stack)))
							{
								return XmlResponse.Ignored;
							}
							else if (this.paragraphPPrs.Count > 0 && this.paragraphPPrs[this.paragraphPPrs.Count - 1] == null &&
								l_Tag.TagName == OpenXMLNames.WordProcessing_PPrTagName && l_Tag.TagNamespace == WordProcessingMLNSURI
								&& l_Tag.TypeName == OpenXMLNames.WordProcessing_PPrTypeName && l_Tag.TypeNamespace == WordProcessingMLNSURI)
							{
								var pPr = this.framework.ReadXMLNodeIntoElement();
								this.framework.WriteSubstitutionElement(pPr, null);

								this.paragraphPPrs[this.paragraphPPrs.Count - 1] = pPr;
								return XmlResponse.ElementRemovalHandled;
							}

								else if (orig.Name == "wps:cNvPr" &&
									orig.NamespaceURI == WordProcessingShapeMLNSURI &&
									(orig.GetAttribute("title") != null
									|| orig.GetAttribute("descr") != null) &&
									this.configuration.ImportAltTexts)
							{
								return XmlResponse.Ignored;
							}
						}
						else //end tag
						{
							if (orig.Name == DOCXLinearizationHelper.CommentsWrapperTag)
							{
								this.framework.ProcessedFileStack.FileProcessingEnded("word" + Path.DirectorySeparatorChar + "comments.xml");
							}
							else if (orig.Name == DOCXLinearizationHelper.FootnotesWrapperTag)
							{
								this.framework.ProcessedFileStack.FileProcessingEnded("word" + Path.DirectorySeparatorChar + "footnotes.xml");
							}
							else if (orig.Name == "mmq-endnotes")
							{
								this.framework.ProcessedFileStack.FileProcessingEnded("word" + Path.DirectorySeparatorChar + "endnotes.xml");
							}

							// The paragraph's pPr slot is popped when the paragraph ends.
							if (this.paragraphPPrs.Count > 0 && orig.LocalName == OpenXMLNames.ParagraphLocalName)
							{
								this.paragraphPPrs.RemoveAt(this.paragraphPPrs.Count - 1);
								return XmlResponse.Unhandled;
							}
						}

						return XmlResponse.Unhandled;
					}
				#endregion importing phase
				case ProcessingPhase.ImportNumberingFormats:
					#region importing phase -- numbering formats
					{

						if (stack.LastEntry == null)
						{
							return XmlResponse.Unhandled;
						}

						List<OpenXMLStackEntry> l_EntriesCopy = new List<OpenXMLStackEntry>(stack.Stack);
						this.AddEmptyTagToStackList(l_EntriesCopy, orig, stack);

						// A lvlText start tag is ignored, and so kept for import, when all
						// numbering formats are imported, or when only used formats are imported
						// and the catalog marks this level as used. It must also have w:val. The
						// end tag of lvlText is always reported as removal-handled.
						if (orig.LocalName == OpenXMLNames.LevelTextLocalName && orig.NamespaceURI == OpenXMLNames.WordProcessingMLNSURI)
						{
							if (orig.NodeType == XmlNodeType.Element)
							{
								bool importNumberingLevel = false;

								if (this.configuration.NumberingFormatImportType == DOCXNumberingFormatImportType.ImportAllNumberingFormat)
								{
									importNumberingLevel = true;
								}
								else if (this.configuration.NumberingFormatImportType == DOCXNumberingFormatImportType.ImportUsedNumberingFormats)
								{
									var numberingLevel = numberingCatalog.GetNumberingLevel(l_EntriesCopy);
									importNumberingLevel = numberingLevel != null && numberingLevel.IsUsed;
								}

								if (importNumberingLevel && orig.MoveToAttribute("w:val"))
								{
									orig.MoveToElement();
									return XmlResponse.Ignored;
								}
								else
								{
									return XmlResponse.Unhandled;
								}
							}
							else
							{
								return XmlResponse.ElementRemovalHandled;
							}
						}

						return XmlResponse.Unhandled;
					}
				#endregion importing phase -- numbering formats
				case ProcessingPhase.Import_Clean:
					#region importing phase -- cleanup
					{
						// Removes the mmq-vanish marker that CleaningFiles put on run properties.
						// The element is read from its start tag and written back without the
						// attribute.
						if (orig.LocalName == OpenXMLNames.RPrLocalName && orig.NamespaceURI == OpenXMLNames.WordProcessingMLNSURI
							&& orig.NodeType == XmlNodeType.Element && orig.MoveToAttribute(OpenXMLNames.Mmq_vanish))
						{
							orig.MoveToElement();

							var runPropertiesElement = this.framework.ReadXMLNodeIntoElement();
							runPropertiesElement.RemoveAttribute(OpenXMLNames.Mmq_vanish, true);
							this.framework.WriteSubstitutionElement(runPropertiesElement, null);
							return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion importing phase -- cleanup
				// First export pass. It takes the stored items out of the references wrappers and
				// moves a comment range end that sits directly under the body into a comment
				// reference in the next paragraph.
				case ProcessingPhase.Export_CollectingReferencedItems:
					#region exporting phase 1: collecting referenced items
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 10;

						// Comment range end related comment references are moved into last p with comment ref.
						if (stack.LastEntry != null && this.linearizationDepth == 0)
						{
							// Ids of commentRangeEnd elements whose parent is the body are queued.
							// This runs only when linearizationDepth is 0.
							if (stack.LastEntry.Tag.TagName == "body" && orig.Name == "w:commentRangeEnd" && orig.GetAttribute("w:id") != null)
							{
								this.commentRangeEndIdsToBeMovedIntoParagraph.Add(orig.GetAttribute("w:id"));
							}
							// The next token whose parent entry is a p gets a commentReference
							// written before it, carrying the first queued id. The queue is then
							// cleared.
							if (this.commentRangeEndIdsToBeMovedIntoParagraph.Count > 0 &&
								stack.Stack[stack.Stack.Count() - 2].Tag.TagName == "p")
							{
								var commentReference = new TransUnitElement("w:commentReference", null, true, false, true, null);
								commentReference.Attributes.Add(new TransUnitAttribute("w:id", null, this.commentRangeEndIdsToBeMovedIntoParagraph.ElementAt(0)));
								this.framework.WriteSubstitutionElement(commentReference, null);
								this.commentRangeEndIdsToBeMovedIntoParagraph.Clear();
							}
						}

						if (orig.Name == WordProcessingTags.Tag_ReferencesWrapper)
						{
							// insideReferences is true between the start and end of the references
							// wrapper and false after its end.
							insideReferences = orig.NodeType == XmlNodeType.Element;
							return XmlResponse.Unhandled;
						}

						if (insideReferences)
						{
							// Each item type inside the wrapper is collected into its collection
							// or catalog and removed from the stream. The later insert phases use
							// these collections to fill in the placeholders.
							switch (orig.LocalName)
							{
								case "comment":
									DOCXLinearizationHelper.CollectElement(this.framework, orig, comments);
									return XmlResponse.ElementRemovalHandled;

								case "endnote":
									DOCXLinearizationHelper.CollectElement(this.framework, orig, endnotes);
									return XmlResponse.ElementRemovalHandled;

								case "footnote":
									DOCXLinearizationHelper.CollectElement(this.framework, orig, footnotes);
									return XmlResponse.ElementRemovalHandled;

								case "mmq-pic":
									DOCXLinearizationHelper.CollectPicture(this.framework, orig, pictures);
									return XmlResponse.ElementRemovalHandled;

								case "mmq-num":
									DOCXLinearizationHelper.CollectNumbering(this.framework, orig, numberingCatalog);
									return XmlResponse.ElementRemovalHandled;

								case "mmq-ac":
									LinearizationHelper.CollectAltContent(this.framework, orig, alternateContents);
									return XmlResponse.ElementRemovalHandled;

								case "mmq-mt":
									// Hidden math text is collected only when the configuration
									// exports change-tracked changes and the document export info
									// also asks for track-changes export.
									bool collectHiddenMathText = this.configuration.TrackChangesExportType == OpenXMLTrackChangesExportType.ChangeTracked
									&& this.docExportInfo.ExportExtraInfo.TrackChangesExportType == DocumentExportInfo.TrackChangesExport.Export;

									LinearizationHelper.CollectMathText(this.framework, orig, mathTexts, collectHiddenMathText);
									return XmlResponse.ElementRemovalHandled;

								case "chartSpace":
									DOCXLinearizationHelper.CollectChart(this.framework, orig, charts);
									return XmlResponse.ElementRemovalHandled;
								case "ptLst":
									DOCXLinearizationHelper.CollectSmartart(this.framework, orig, smartArts);
									return XmlResponse.ElementRemovalHandled;
							}

						}

						return XmlResponse.Unhandled;
					}
				#endregion exporting phase 1: collecting referenced items
				case ProcessingPhase.Export_InsertPicts:
					#region export phase 2: pictures
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 20;

						// Each picture placeholder is replaced through the helper, which also gets
						// the stack and the progress listener.
						if (orig.Name == "mmq-pict")
						{
							DOCXLinearizationHelper.ReplaceBackPicture(this.framework, orig, this.pictures, stack, progressListener);
							return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: pictures
				#region export phase 2: math texts
				case ProcessingPhase.Export_InsertMathTexts:
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 25;

						if (orig.Name == "mmq-mathtext")
						{
							// For math text, alternate content, charts, SmartArt and numbering, a
							// false result from the helper leaves the placeholder unhandled.
							if (LinearizationHelper.ReplaceBackMathText(this.framework, orig, this.mathTexts))
								return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: math texts
				case ProcessingPhase.Export_InsertComments:
					#region export phase 2: comments
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 30;

						// Comment, footnote and endnote placeholders are always reported as
						// removed after ReplaceBackElement.
						if (orig.Name == "mmq-comment")
						{
							DOCXLinearizationHelper.ReplaceBackElement(this.framework, orig, comments);
							return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: comments
				case ProcessingPhase.Export_InsertAlternateContents:
					#region export phase 2: alt content
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 35;

						if (orig.Name == "mmq-altcontent")
						{
							if (LinearizationHelper.ReplaceBackAlternateContent(this.framework, orig, this.alternateContents, stack))
								return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: alt content
				#region export phase 2: footnotes
				case ProcessingPhase.Export_InsertFootnotes:
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 40;

						if (orig.Name == "mmq-footnote")
						{
							DOCXLinearizationHelper.ReplaceBackElement(this.framework, orig, footnotes);
							return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: footnotes
				#region export phase 2: endnotes
				case ProcessingPhase.Export_InsertEndnotes:
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 44;

						if (orig.Name == "mmq-endnote")
						{
							DOCXLinearizationHelper.ReplaceBackElement(this.framework, orig, endnotes);
							return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: endnotes
				#region export phase 2: charts
				case ProcessingPhase.Export_InsertCharts:
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 48;

						if (orig.Name == "mmq-chart")
						{
							if (DOCXLinearizationHelper.ReplaceBackChart(this.framework, orig, this.charts))
								return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: charts
				#region export phase 2: smartart
				case ProcessingPhase.Export_InsertSmartArt:
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 52;

						if (orig.Name == "mmq-smartart")
						{
							if (DOCXLinearizationHelper.ReplaceBackSmartart(this.framework, orig, this.smartArts))
								return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: smartart
				#region export phase 2: numberings
				case ProcessingPhase.Export_InsertNumberings:
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 56;

						if (orig.Name == "mmq-numbering")
						{
							if (DOCXLinearizationHelper.ReplaceBackNumbering(this.framework, orig, this.numberingCatalog))
								return XmlResponse.ElementRemovalHandled;
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 2: numberings
				case ProcessingPhase.Export_InsertRelationships:

					#region export phase 2: relationships


					if (!this.InPreviewCreation)
						this.ProgressN = 60;

					// A Relationship needs an Id, and a missing Id throws. The stored relationship
					// is looked up for the current part under its changed document name.
					if (orig.LocalName == OpenXMLNames.Relationship && orig.NodeType == XmlNodeType.Element)
					{
						if (!orig.MoveToAttribute(OpenXMLNames.RelationshipId))
							throw new Exception("RelationshipID missing.");
						string l_ID = orig.Value;
						orig.MoveToElement();

						Relationship l_RelationshipItem = relationshipContainer.GetRelationship(ChangeDocumentName(this.framework.ProcessedFileStack.CurrentProcessedFile), l_ID);

						if (l_RelationshipItem != null)
						{
							// When a stored relationship is found, the Target attribute is
							// replaced with its stored path. When none is found, the element and
							// its children are ignored.
							TransUnitElement l_Relationship = this.framework.ReadXMLNodeIntoElement();
							l_Relationship.RemoveAttribute(OpenXMLNames.RelationshipTarget, true);
							l_Relationship.AddAttribute(new TransUnitAttribute(OpenXMLNames.RelationshipTarget,
								OpenXMLNames.RelationshipsNSURI, l_RelationshipItem.Path));

							this.framework.WriteSubstitutionElement(l_Relationship, null);
							return XmlResponse.ElementRemovalHandled;
						}
						else
						{
							return XmlResponse.IgnoredWithChildren;
						}
					}

					return XmlResponse.Unhandled;
				#endregion export phase 2: relationships

				// Records where each non-empty paragraph starts, and notes its bidi indicators and
				// pPr, in ppLogger. Export_InsertBidiFlags later queries ppLogger by the reader's
				// line number and line position.
				case ProcessingPhase.Export_CollectParagraphPositions:
					#region export phase 3: collect paragraph positions
					{
						if (!this.InPreviewCreation)
							this.ProgressN = 64;

						if (stack.LastEntry == null)
						{
							return XmlResponse.Unhandled;
						}

						OpenXMLTag l_Tag = stack.Stack[stack.Stack.Length - 1].Tag;
						if (orig.NodeType == XmlNodeType.Element && !orig.IsEmptyElement)
						{
							// The recorded position is the reader's line and column at the
							// paragraph start tag.
							if (l_Tag.TagName == OpenXMLNames.ParagraphLocalName && l_Tag.TagNamespace == WordProcessingMLNSURI)
							{
								this.ppLogger.AddParagraphPosition(orig.LineNumber, orig.LinePosition);
							}
						}

						if (orig.NodeType == XmlNodeType.EndElement)
						{
							if (orig.Name == OpenXMLNames.ParagraphFullName)
							{
								this.ppLogger.CloseParagraphMonitoring();
							}
						}


						if (orig.Name == "mmq-bidiindicator")
						{
							this.ppLogger.BidiIndicatorFound();
						}

						if (orig.NodeType == XmlNodeType.Element && l_Tag.TagName == OpenXMLNames.ParagraphPropertiesLocalName
							&& l_Tag.TagNamespace == WordProcessingMLNSURI && l_Tag.TypeName == OpenXMLNames.ParagraphPropertiesTypeLocalName
							&& l_Tag.TypeNamespace == WordProcessingMLNSURI)
						{
							this.ppLogger.PPrFound();
						}

						return XmlResponse.Unhandled;
					}
				#endregion export phase 3: collect paragraph positions
				case ProcessingPhase.Export_InsertBidiFlags:
					#region export phase 4: mirrored text for rtl languages
					{
						if (!InPreviewCreation)
							ProgressN = 68;
						if (stack.LastEntry == null)
							return XmlResponse.Unhandled;

						// Right after a WordprocessingML tblPr has been removed from the stack, a
						// bidiVisual element is written when the target language is right-to-left.
						if (stack.LastRemovedEntry != null && stack.LastRemovedEntry.Tag.TagName == "tblPr" &&
							stack.LastRemovedEntry.Tag.TagNamespace == WordProcessingMLNSURI &&
							stack.LastRemovedEntry.Tag.TypeName == "CT_TblPr" &&
							stack.LastRemovedEntry.Tag.TypeNamespace == WordProcessingMLNSURI)
						{
							bool l_IsTargetMirrored = Languages.LanguageData.IsRTL(docExportInfo.LanguagePair.Target);

							if (l_IsTargetMirrored)
							{
								TransUnitElement l_BidiVisual = new TransUnitElement(OpenXMLNames.WordProcessing_BidiVisualTagName, null, true, false, true, null);
								this.framework.WriteSubstitutionElement(l_BidiVisual, null);
							}
						}

						OpenXMLTag l_Tag = stack.Stack[stack.Stack.Length - 1].Tag;

						if (orig.Name == OpenXMLNames.ParagraphFullName && orig.NodeType == XmlNodeType.Element && !orig.IsEmptyElement)
						{
							bool isParagraphLocationKnown = false;
							bool l_IsParagraphRTL = false;
							// The logger reports whether the paragraph's position is known and
							// whether it is RTL. The known flag is pushed so that the pPr rule
							// below can check the innermost paragraph.
							ppLogger.GetCurrentIndication(orig.LineNumber, orig.LinePosition, ref isParagraphLocationKnown, ref l_IsParagraphRTL);

							currentParagraphIndicatedStack.Add(isParagraphLocationKnown);

							// A paragraph that is not RTL is ignored along with its children.
							if (!l_IsParagraphRTL)
								return XmlResponse.IgnoredWithChildren;
						}
						else if (orig.Name == OpenXMLNames.ParagraphFullName && orig.NodeType == XmlNodeType.EndElement)
						{
							currentParagraphIndicatedStack.RemoveAt(currentParagraphIndicatedStack.Count - 1);
							return XmlResponse.Unhandled;
						}

						if (orig.NodeType == XmlNodeType.Element && !orig.IsEmptyElement && l_Tag.TagName == OpenXMLNames.ParagraphPropertiesLocalName
							&& l_Tag.TagNamespace == WordProcessingMLNSURI && l_Tag.TypeName == OpenXMLNames.ParagraphPropertiesTypeLocalName
							&& l_Tag.TypeNamespace == WordProcessingMLNSURI)
						{
							// Only paragraphs whose location was recorded get their pPr rewritten.
							// The other paragraphs pass through unchanged.
							if (currentParagraphIndicatedStack[currentParagraphIndicatedStack.Count - 1])
							{
								TransUnitElement pPr = this.framework.ReadXMLNodeIntoElement();

								bool l_IsTargetMirrored = Languages.LanguageData.IsRTL(docExportInfo.LanguagePair.Target);

								TransUnitElement bidiTransUnitElement = null;
								foreach (var child in pPr.Childs)
								{
									if (child is TransUnitElement)
									{
										var element = child as TransUnitElement;
										if (element.LocalName == "bidi")
										{
											bidiTransUnitElement = element;
											break;
										}
									}
								}

								// The first bidi child of pPr is found or created, and its val is
								// set to "1" for a right-to-left target or "0" otherwise. Any
								// existing attributes are cleared, so only val remains.
								if (bidiTransUnitElement == null)
								{
									bidiTransUnitElement = new TransUnitElement("w:bidi", null, true, false, true, null);
                                    bidiTransUnitElement.Attributes.Add(new TransUnitAttribute(OpenXMLNames.Generic_ValAttribute, null, l_IsTargetMirrored ? "1" : "0"));
                                    pPr.Childs.Add(bidiTransUnitElement);

                                }
								else
								{
									if (bidiTransUnitElement.Attributes.Count > 0)
									{
										bidiTransUnitElement.Attributes.Clear();
									}

									bidiTransUnitElement.Attributes.Add(new TransUnitAttribute(OpenXMLNames.Generic_ValAttribute, null, l_IsTargetMirrored ? "1" : "0"));
								}

								this.framework.WriteSubstitutionElement(pPr, null);
								return XmlResponse.ElementRemovalHandled;
							}

							return XmlResponse.Unhandled;
						}
						else
						{
							return XmlResponse.Unhandled;
						}
					}
				#endregion export phase 4: mirrored text for rtl languages

				// Finds the largest numeric w:id on WordprocessingML tags so that the next phase
				// can continue numbering from it.
				case ProcessingPhase.Export_PreTrackChanges:
					#region export phase 5: tracked changes pre replace

					if (!this.InPreviewCreation)
						this.ProgressN = 72;

					if (stack.LastEntry == null)
						return XmlResponse.Unhandled;

					List<OpenXMLStackEntry> l_EntriesCopyForPreTrackChanges = new List<OpenXMLStackEntry>(stack.Stack);
					this.AddEmptyTagToStackList(l_EntriesCopyForPreTrackChanges, orig, stack);

					OpenXMLTag l_LastEntryForPreTrackChanges = stack.LastEntry.Tag;
					if (l_LastEntryForPreTrackChanges.HasAttribute(OpenXMLNames.AttributeName_ID) &&
						l_LastEntryForPreTrackChanges.TagNamespace == OpenXMLNames.WordProcessingMLNSURI)
					{
						int l_ID;
						// If an id does not parse, l_ID ends as 0 and cannot raise the counter
						// unless the counter is negative. For example, ids 3, 12 and 7 leave the
						// counter at 12.
						int.TryParse(l_LastEntryForPreTrackChanges.GetAttribute(OpenXMLNames.AttributeName_ID), out l_ID);

						if (l_ID > wordProcessingIdCounter)
							wordProcessingIdCounter = l_ID;
					}

					return XmlResponse.Unhandled;

				#endregion export phase 5: tracked changes pre replace

				case ProcessingPhase.Export_TrackChanges:
					#region export phase 6: tracked changes rework

					if (!this.InPreviewCreation)
						this.ProgressN = 76;

					if (stack.LastEntry == null)
						return XmlResponse.Unhandled;

					List<OpenXMLStackEntry> l_EntriesCopyForTrackChanges = new List<OpenXMLStackEntry>(stack.Stack);
					this.AddEmptyTagToStackList(l_EntriesCopyForTrackChanges, orig, stack);

					var l_NameForTrackChanges = stack.LastEntry.Tag.TagName;
					if (l_NameForTrackChanges == OpenXMLNames.Mmq_InsTag || l_NameForTrackChanges == OpenXMLNames.Mmq_DelTag)
					{
						TransUnitElement l_TU = this.framework.ReadXMLNodeIntoElement();

						// mmq ins and del tags become tracked-change elements. The counter is
						// passed by ref so that the helper can advance it.
						TransUnitElement l_AdjustedTU = DOCXTrackChangesHelper.CreateTrackChangesTagExportReplacement(l_TU, ref this.wordProcessingIdCounter);
						this.framework.WriteSubstitutionElement(l_AdjustedTU, null);

						return XmlResponse.ElementRemovalHandled;
					}

					if (orig.LocalName == OpenXMLNames.Mmq_TrackChangesMoveFromName
							|| orig.LocalName == OpenXMLNames.Mmq_TrackChangesMoveToName)
					{
						var transUnitElement = this.framework.ReadXMLNodeIntoElement();

						var transUnitElementReplacements = moveTrackChangeHelper.CreateMoveTrackChangesTagExportReplacement(transUnitElement);
						framework.WriteSubstitutionElements(transUnitElementReplacements);

						return XmlResponse.ElementRemovalHandled;
					}

					if (orig.LocalName == OpenXMLNames.Mmq_TrackChangesMoveFromRangeName
						|| orig.LocalName == OpenXMLNames.Mmq_TrackChangesMoveToRangeName)
					{
						var transUnitElement = this.framework.ReadXMLNodeIntoElement();

						var transUnitElementReplacement = moveTrackChangeHelper.CreateMoveTrackChangesRangeTagExportReplacement(transUnitElement);
						// Move range markers for which the helper returns null are dropped, yet
						// are still reported as removed.
						if (transUnitElementReplacement != null)
						{
							framework.WriteSubstitutionElement(transUnitElementReplacement, null);
						}

						return XmlResponse.ElementRemovalHandled;
					}

					return XmlResponse.Unhandled;

				#endregion export phase 6: tracked changes rework

				case ProcessingPhase.Export_PostMoveTrackChanges:
					#region export phase 7: post move track changes

					if (stack.LastEntry == null || orig.NodeType == XmlNodeType.EndElement)
						return XmlResponse.Unhandled;

					List<OpenXMLStackEntry> l_EntriesCopyForMoveTrackChanges = new List<OpenXMLStackEntry>(stack.Stack);
					this.AddEmptyTagToStackList(l_EntriesCopyForMoveTrackChanges, orig, stack);
					var l_NameForMoveTrackChanges = stack.LastEntry.Tag.TagName;
					// Each WordprocessingML p start is read in full and replaced by the move
					// helper's result. When the result is null, the paragraph is dropped.
					if (l_NameForMoveTrackChanges == OpenXMLNames.WordProcessing_PTagName 
						&& stack.LastEntry.Tag.TagNamespace == OpenXMLNames.WordProcessingMLNSURI)
					{
						TransUnitElement l_TU = this.framework.ReadXMLNodeIntoElement();

						var transUnitElementReplacement = moveTrackChangeHelper.HandleParagraphTagPostMoveTrackChanges(l_TU);
						if (transUnitElementReplacement != null)
						{
							framework.WriteSubstitutionElement(transUnitElementReplacement, null);
						}

						return XmlResponse.ElementRemovalHandled;
					}

					return XmlResponse.Unhandled;
				#endregion export phase 7: post move track changes
				case ProcessingPhase.Export_Clean:
					#region export phase 8: cleanup

					if (!this.InPreviewCreation)
						this.ProgressN = 80;

					// Any token whose name contains the mmq prefix is removed from the final
					// output.
					if (orig.Name.Contains(OpenXMLNames.Mmq_Pref))
						return XmlResponse.RemoveElement;

					// MoveToAttribute leaves the reader on the attribute, so Name is the
					// attribute's name. That name is recorded once in attsToRemove before
					// RemovedAttribuites is returned.
					if (orig.MoveToAttribute(OpenXMLNames.Mmq_vanish))
					{
						if (!this.attsToRemove.Contains(orig.Name))
							this.attsToRemove.Add(orig.Name);

						return XmlResponse.RemovedAttribuites;
					}

					// Run property range end indicator tags are removed as well.
					if (orig.Name.Contains(OpenXMLNames.RunPropertyRangeEndIndicatorTagName))
						return XmlResponse.RemoveElement;

					return XmlResponse.Unhandled;
				#endregion export phase 8: cleanup
				// A processing phase without a case here throws an exception.
				default:
					throw new Exception("Unexpected phase.");
			}   // end switch
		}

		#endregion IOpenXMLConverter Members
	}
}
