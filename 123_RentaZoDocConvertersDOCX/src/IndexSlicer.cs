/*
 * Splits a field's instruction text into alternating translatable and non-translatable parts and
 * rewrites the object list to match. Each character between the field's begin and end markers is
 * classified by its position in the combined instruction text against the index text and T-flag
 * argument ranges. Each instrText element is replaced by plain text objects that keep the
 * translatable text and leave empty placeholders for middle tags. The leading and trailing
 * non-translatable text is then stored in the heading/tail catalog and replaces the begin and end
 * objects. Each middle part goes to the mid catalog and replaces its placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
	internal class IndexSlicer
	{
		private readonly List<ITransUnitObject> objectList;
		private readonly StringPart xeHeadingIdxes;
		private readonly List<FlagDetails> flagDetailsList;
		private readonly IndexTextDetails idxTextDetails;
		private readonly StructureCatalog scIndexHeadingAndTailCatalog;
		private readonly StructureCatalog scIndexMidCatalog;
		
		public IndexSlicer(List<ITransUnitObject> objectList, StringPart xeHeadingIdxes, List<FlagDetails> flagDetailsList, IndexTextDetails idxTextDetails, StructureCatalog scIndexHeadingAndTailCatalog, StructureCatalog scIndexMidCatalog)
		{
			this.objectList = objectList;
			this.xeHeadingIdxes = xeHeadingIdxes;
			this.flagDetailsList = flagDetailsList;
			this.idxTextDetails = idxTextDetails;
			this.scIndexHeadingAndTailCatalog = scIndexHeadingAndTailCatalog;
			this.scIndexMidCatalog = scIndexMidCatalog;
		}

		/// <summary>
		/// fldBegIdx and fldEndIdx are the positions of the field's begin and end objects.
		/// objectList is changed in place, fldEndIdx is shifted locally as objects are inserted,
		/// and the result is always true.
		/// </summary>
		public bool SplitIndexEntryIntoParts(int fldBegIdx, int fldEndIdx, out List<IndexEntryPart> idxEntryPartList)
		{
			idxEntryPartList = new List<IndexEntryPart>();
			// Text before the first translatable character forms the opening part; its source
			// index 0 is replaced when the first instrText is reached.
			var currentPart = new IndexEntryPart(IndexEntryPartTypes.OpeningIdxTag, string.Empty, 0);
			// Running character position across all instrText runs of the field, compared against
			// the index text and flag argument ranges.
			int idx = 0;
			for (int i = fldBegIdx + 1; i < fldEndIdx; i++)
			{
				if (objectList[i] is TransUnitElement)
				{
					var transUnitElement = objectList[i] as TransUnitElement;
					if (transUnitElement.LocalName == "instrText")
					{
						if (transUnitElement.Childs.Count != 1)
						{
							throw new Exception("Text child missing.");
						}
						if (!(transUnitElement.Childs[0] is TransUnitText))
						{
							throw new Exception("Text expected.");
						}
						string txt = (transUnitElement.Childs[0] as TransUnitText).Value;
						currentPart.InstrTextStartReached(i);
						foreach (char ch in txt)
						{
							if (ReceivedIdxIsTranslatableText(idx))
							{
								// A change of classification closes the current part and stores a
								// copy of it. A new part then starts with this character and is
								// tagged with the current run.
								if (currentPart.IndexPartType != IndexEntryPartTypes.TranslatableText)
								{
									currentPart.FinishInstrTextRecording();
									idxEntryPartList.Add(currentPart.Clone());
									currentPart = new IndexEntryPart(IndexPartThatShouldBeCreated(idxEntryPartList, true), ch.ToString(), i);
								}
								else
								{
									currentPart.AppendChar(ch);
								}
							}
							else
							{
								if (currentPart.IndexPartType == IndexEntryPartTypes.TranslatableText)
								{
									currentPart.FinishInstrTextRecording();
									idxEntryPartList.Add(currentPart.Clone());
									currentPart = new IndexEntryPart(IndexPartThatShouldBeCreated(idxEntryPartList, false), ch.ToString(), i);
								}
								else
								{
									currentPart.AppendChar(ch);
								}
							}
							idx++;
						}
						// Flushes at the end of each run so that the run's remaining text is
						// tagged with this element's index.
						currentPart.FinishInstrTextRecording();

						//Change Text into separate ones.
						objectList.RemoveAt(i);
						List<IndexEntryPart> partsWithTextComponents = idxEntryPartList.Where(x => x.GetTextsForInstrTextIdx(i).Count > 0).ToList();
						partsWithTextComponents.Add(currentPart);
						int insertCounter = 0;
						// Only translatable and middle parts get text objects: translatable text
						// is kept as it is, while a middle part gets an empty placeholder that is
						// swapped for its tag later. Opening and closing parts get none, because
						// they replace the begin and end objects.
						foreach (IndexEntryPart item in partsWithTextComponents.Where(x => x.IndexPartType == IndexEntryPartTypes.TranslatableText || x.IndexPartType == IndexEntryPartTypes.MiddleIdxTag))
						{
							foreach (string text in item.GetTextsForInstrTextIdx(i))
							{
								objectList.Insert(i + insertCounter, new TransUnitText(item.IndexPartType == IndexEntryPartTypes.TranslatableText ? text : ""));
								insertCounter++;
							}
						}
						// An instrText with no such text still leaves one empty object, so the
						// list grows by the insert count minus one. For example, three inserted
						// texts move fldEndIdx forward by 2.
						if (insertCounter == 0)
						{
							objectList.Insert(i, new TransUnitText(""));
						}
						fldEndIdx += Math.Max(insertCounter, 1) - 1;
					}
				}
			}

			// Text after the last change of classification is still held in currentPart and has
			// not been added yet.
			if (currentPart.Length > 0)
			{
				idxEntryPartList.Add(currentPart.Clone());
			}

			IronOutIndexPartEndings(idxEntryPartList);

			// The list has fewer than two parts only when the field holds no instruction
			// characters at all.
			if (idxEntryPartList.Count >= 2)
			{
				//Save the content or existance of the first part to disk.
				TransUnitText openingTransUnitText = new TransUnitText("");
				openingTransUnitText = new TransUnitText(idxEntryPartList[0].ToString());
				if (!scIndexHeadingAndTailCatalog.ContainsStructure((ITransUnitObject)openingTransUnitText))
				{
					scIndexHeadingAndTailCatalog.CatalogizeStructure(openingTransUnitText);
				}
				objectList.RemoveAt(fldBegIdx);
				TransUnitElement openingTransUnitElement = scIndexHeadingAndTailCatalog.GetReplacementTagForStructure(openingTransUnitText, true);
				openingTransUnitElement.AddAttribute(new TransUnitAttribute("transform", null, "open"));
				objectList.Insert(fldBegIdx, openingTransUnitElement);

				//Save the content or existance of the last part to disk.
				TransUnitText closeTransUnitText = new TransUnitText("");
				closeTransUnitText = new TransUnitText(idxEntryPartList.Last().ToString());
				if (!scIndexHeadingAndTailCatalog.ContainsStructure((ITransUnitObject)closeTransUnitText))
				{
					scIndexHeadingAndTailCatalog.CatalogizeStructure(closeTransUnitText);
				}
				// fldEndIdx is still correct here because it was moved along with every text
				// object added above.
				objectList.RemoveAt(fldEndIdx);
				objectList.Insert(fldEndIdx, scIndexHeadingAndTailCatalog.GetReplacementClosureForStructure(closeTransUnitText));
			}

			//Save the content or existance of the middle parts to disk.
			foreach (IndexEntryPart item in idxEntryPartList.Where(x => x.IndexPartType == IndexEntryPartTypes.MiddleIdxTag))
			{
				// Skips a part with no recorded component, which has no placeholder.
				if (item.GetFirstComponentsIdx() >= 0)
				{
					TransUnitText middleTransUnitText = new TransUnitText("");
					middleTransUnitText = new TransUnitText(item.ToString());
					if (!scIndexMidCatalog.ContainsStructure((ITransUnitObject)middleTransUnitText))
					{ 
						scIndexMidCatalog.CatalogizeStructure(middleTransUnitText);
					}
					// The middle tag replaces the empty text object left for it in its first run,
					// after the text objects of the parts before it in that run.
					int middleIdx = item.GetFirstComponentsIdx() + idxEntryPartList.TakeWhile(x => !ReferenceEquals(x, item)).Where(x => x.IndexPartType == IndexEntryPartTypes.TranslatableText || x.IndexPartType == IndexEntryPartTypes.MiddleIdxTag).Sum(x => x.GetTextsForInstrTextIdx(item.GetFirstComponentsIdx()).Count);
					objectList.RemoveAt(middleIdx);
					objectList.Insert(middleIdx, scIndexMidCatalog.GetReplacementTagForStructure(middleTransUnitText, true));
				}
			}

			return true;
		}

		/// <summary>
		/// Translatable characters always start a translatable part. Otherwise the first
		/// non-translatable part is the opening tag and any later one is a middle tag.
		/// </summary>
		private  IndexEntryPartTypes IndexPartThatShouldBeCreated(List<IndexEntryPart> alreadyCreatedParts, bool currentCharTranslatable)
		{
			if (currentCharTranslatable)
			{
				return IndexEntryPartTypes.TranslatableText;
			}
			if (alreadyCreatedParts.Where(x => x.IndexPartType == IndexEntryPartTypes.OpeningIdxTag).Count() > 0)
			{
				return IndexEntryPartTypes.MiddleIdxTag;
			}
			return IndexEntryPartTypes.OpeningIdxTag;
		}

		/// <summary>
		/// A position is translatable when it lies in the index text range or in the argument range
		/// of a T flag.
		/// </summary>
		private bool ReceivedIdxIsTranslatableText(int receivedIdx)
		{
			if (idxTextDetails != null)
			{
				if (idxTextDetails.Indexes.IsItMe(receivedIdx))
				{
					return true;
				}
			}
			foreach (var fl in flagDetailsList)
			{
				if (fl.ArgumentIndexes.IsItMe(receivedIdx) && fl.FlagType == FlagType.TFlag)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Makes the list end with a closing part. A trailing middle part becomes the closing part,
		/// a trailing translatable part gets a closing part holding a quote, and a trailing opening
		/// part gets an empty closing part.
		/// </summary>
		private void IronOutIndexPartEndings(List<IndexEntryPart> idxEntryPartList)
		{
			if (idxEntryPartList.Count() == 0)
			{
				return;
			}

			var part = idxEntryPartList.Last();
			if (part.IndexPartType == IndexEntryPartTypes.MiddleIdxTag)
			{
				part.IndexPartType = IndexEntryPartTypes.ClosingIdxTag;
			}
			else if (part.IndexPartType == IndexEntryPartTypes.TranslatableText)
			{
				idxEntryPartList.Add(new IndexEntryPart(IndexEntryPartTypes.ClosingIdxTag, "\"", -1));
			}
			else if (part.IndexPartType == IndexEntryPartTypes.OpeningIdxTag)
			{
				idxEntryPartList.Add(new IndexEntryPart(IndexEntryPartTypes.ClosingIdxTag, string.Empty, -1));
			}
		}
	}
}
