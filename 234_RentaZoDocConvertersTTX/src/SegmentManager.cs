/*
 * Turns a TTX translation unit into a pair of source and target segments, numbering each segment
 * part with an "L" label and rewriting each side's TUV so its text is replaced by those labels.
 * GetSegmentFromTU runs getSegmentFromTUV on the left and right TUVs from the same label counter,
 * so matching parts on both sides get the same IDs, and records a translation status from the
 * unit's match percent. ImportLabelCounter carries the next free label across units, and
 * configuration must be set before use. CorrectSegments can then even out the part counts of the
 * two segments.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.DocConverters.TTX
{
	public class SegmentManager
	{
		/// <summary>
		/// Next free label number; only the source side of each unit advances it.
		/// </summary>
		public int ImportLabelCounter = 0;
        public TTXFilterConfiguration configuration;
        public TranslationStatusCollection ImportStatusCollection = new TranslationStatusCollection();

        #region Name format for segments
		/// <summary>
		/// Builds a part label, e.g. 3 gives "L3"; the same string is written into the TUV and used
		/// as the SegmentPart ID.
		/// </summary>
		private string formatPartNumber(int segmentPartNumber)
		{
			return "L"+segmentPartNumber.ToString();
		}
		#endregion        

        /// <summary>
        /// True when both lists have the same count and each text in list1 occurs somewhere in
        /// list2; order is ignored and only the text field is compared.
        /// </summary>
        private bool iutEqual(List<InternalUT> list1, List<InternalUT> list2)
        {
            if (list1.Count != list2.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < list1.Count; i++)
                {
                    bool found = false;
                    for (int j = 0; j < list2.Count; j++)
                    {
                        if (list1[i].text == list2[j].text)
                        {
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one segment from tuv and replaces tuv with a new TUV holding whitespace elements,
        /// UTs and part labels in place of the text. counter is the next label number and comes
        /// back advanced by the number of parts created. otherTuv is consulted only on the source
        /// side, to drop units where both sides are empty.
        /// </summary>
        private Segment getSegmentFromTUV(ref TUV tuv, ref int counter, bool source, TUV otherTuv)
        {
            TUV newTuv = new TUV();
            Segment retVal = new Segment();

            if (source)
            {
                if (IsNullSegment(tuv) && IsNullSegment(otherTuv))
                {                    
                    return null;//if both segments are empty ones (no text, no UT) we collapse both of them
                }
            }           

            tuv.PrepareTuvForSegmentCreation();

            int pos2 = 0;
            // In ITag mode this loop consumes every element, so the loop below does not run; UTs
            // become inline tags at the current text position instead of staying in the TUV, and
            // non-whitespace text goes into the segment without a label of its own.
            if (configuration.ConvertUTsToITags)
            {
                #region New Functionality using ITags

                while (pos2 <= tuv.Elements.Count - 1)
                {                    
                    if (tuv.Elements[pos2] is UT)
                    {                        
                        //If we get a UT element, it is a standalone one without any text which would have created another segment. Since we don't want to leave holes in the text it will be inserted as a tag
                        //in case this UT element may cause trouble on the grid
                        ITag iTagCandidate = (tuv.Elements[pos2] as UT).ConvertToITag();
                        iTagCandidate.Position = retVal.Text.Length;
                        retVal.AddTag((Tag)iTagCandidate);
                        pos2++;
                    }
                    else if (tuv.Elements[pos2] is Text)
                    {
                        Text newTag = (Text)tuv.Elements[pos2];
                        if (newTag.wsText) //whitespace
                        {
                            // A whitespace element starts a new part when it has leading UTs or
                            // follows a UT, a non-whitespace text or a text with trailing UTs;
                            // whitespace after plain whitespace adds no label. Example with
                            // counter 0 and an empty segment: [Hello][ ][World] puts L0 at
                            // position 5 before the space, the end check adds L1 at 10, and the
                            // new TUV is [L0][ ][L1].
                            bool needToCreateNextPart = false;
                            if (newTag.utBeforeList.Count > 0)
                            {
                                needToCreateNextPart = true;
                            }

                            if (pos2 > 0)
                            {
                                if (tuv.Elements[pos2 - 1] is UT)
                                {
                                    needToCreateNextPart = true;
                                }
                                else
                                {
                                    if ((tuv.Elements[pos2 - 1] is Text) && !(tuv.Elements[pos2 - 1] as Text).wsText)
                                    {
                                        needToCreateNextPart = true;
                                    }

                                    if ((tuv.Elements[pos2 - 1] is Text) && ((tuv.Elements[pos2 - 1] as Text).utAfterList.Count > 0))
                                    {
                                        needToCreateNextPart = true;
                                    }
                                }
                            }

                            foreach (InternalUT iut in newTag.utBeforeList)
                            {
                                ITag iTagCandidate = iut.ConvertToITag();
                                iTagCandidate.Position = retVal.Text.Length;
                                retVal.AddTag((Tag)iTagCandidate);
                            }

                            if (needToCreateNextPart)
                            {
                                Text offtag = new Text();
                                offtag.text = formatPartNumber(counter);
                                offtag.wsText = false;
                                newTuv.Elements.Add(offtag);
                                SegmentPart sp = new SegmentPart();
                                sp.pos = retVal.Text.Length;
                                sp.PartID = formatPartNumber(counter);
                                sp.HasFollowingObject = true;
                                retVal.AddTag(sp);
                                counter++;
                            }

                            newTuv.Elements.Add(newTag);
                            foreach (InternalUT iut in newTag.utAfterList)
                            {
                                ITag iTagCandidate = iut.ConvertToITag();
                                iTagCandidate.Position = retVal.Text.Length;
                                retVal.AddTag((Tag)iTagCandidate);
                            }
                            pos2++;
                        }
                        else //text only
                        {
                            foreach (InternalUT iut in (tuv.Elements[pos2] as Text).utBeforeList)
                            {
                                ITag iTagCandidate = iut.ConvertToITag();
                                iTagCandidate.Position = retVal.Text.Length;
                                retVal.AddTag((Tag)iTagCandidate);
                            }
                            retVal.resetText(retVal.Text + newTag.text);
                            foreach (InternalUT iut in (tuv.Elements[pos2] as Text).utAfterList)
                            {
                                ITag iTagCandidate = iut.ConvertToITag();
                                iTagCandidate.Position = retVal.Text.Length;
                                retVal.AddTag((Tag)iTagCandidate);
                            }
                            pos2++;
                        }
                        // The UT lists are emptied because their content now lives in the segment
                        // as tags, so the whitespace element kept in the new TUV carries no UTs.
                        newTag.utAfterList = new List<InternalUT>();
                        newTag.utBeforeList = new List<InternalUT>();
                        
                    }
                }
                #endregion
            }

            // Without ITags each non-whitespace text becomes its own part: its text is appended to
            // the segment, the element's text is overwritten with the label, and a SegmentPart
            // marks the end of that text. UTs pass into the new TUV unchanged.
            while (pos2 <= tuv.Elements.Count - 1)
            {

                if (tuv.Elements[pos2] is UT)
                {
                    newTuv.Elements.Add(tuv.Elements[pos2]);
                    pos2++;
                }
                else if (tuv.Elements[pos2] is Text)
                {
                    Text newTag = (Text)tuv.Elements[pos2];

					// Check for empty tag
					bool isTagNotEmpty = false;
					for (int i = 0; i != newTag.text.Length; ++i)
					{
						if (!RentaZo.CoreStructures.CharType.isWhiteSpace(newTag.text[i]))
						{
							isTagNotEmpty = true;
							break;
						}
					}

					if (!isTagNotEmpty)
					{
                        // Keep whitespace-only tags as whitespace unless they have neither text nor UT
						newTag.wsText = true;
						// A whitespace-only element is dropped only when its text is empty and it
						// has no UTs.
						if (newTag.text.Length > 0 || newTag.utAfterList.Count!=0 || newTag.utBeforeList.Count!=0)
							newTuv.Elements.Add(newTag);
					}
					else
					{
						retVal.resetText(retVal.Text + newTag.text);
						newTag.text = formatPartNumber(counter);
						newTuv.Elements.Add(newTag);
						SegmentPart sp = new SegmentPart();
						sp.pos = retVal.Text.Length;
						sp.PartID = formatPartNumber(counter);
						sp.HasFollowingObject = true;
						retVal.AddTag(sp);
						counter++;
					}
                    pos2++;
                }
            }
            // Ensures the last tag is a SegmentPart at the current end of the text, adding one
            // more label otherwise. Without ITags, [A][B] already ends with a part at the text
            // end, so nothing is added; a TUV with no non-whitespace text gets a single label.
            if (pos2 > tuv.Elements.Count - 1)
            {
                bool needToInsert = false;
                if (retVal.Tags.Count == 0)
                {
                    needToInsert = true;
                }
                else
                {
                    if (!(retVal.Tags[retVal.Tags.Count - 1] is SegmentPart))
                    {
                        needToInsert = true;
                    }
                    else
                    {
                        if (retVal.Tags[retVal.Tags.Count - 1].pos != retVal.Text.Length)
                        {
                            needToInsert = true;
                        }
                    }
                }
                if (needToInsert)
                {
                    Text offtag = new Text();
                    offtag.text = formatPartNumber(counter);
                    offtag.wsText = false;
                    newTuv.Elements.Add(offtag);
                    SegmentPart sp = new SegmentPart();
                    sp.pos = retVal.Text.Length;
                    sp.PartID = formatPartNumber(counter);
                    sp.HasFollowingObject = true;
                    retVal.AddTag(sp);
                    offtag.text = formatPartNumber(counter);
                    counter++;
                }                
            }

			// Set WS attributes for all segments according to the texts
			// The previous or this code may have left whitespaces in the beginning and in the end of the segment.
			// We must clear these because the WS-ness is decoded by the segment fields, now.
            retVal.CreateStartingWSFromActualText();
            retVal.CreateEndingWSFromActualText();
            retVal.EnterForcedEnd = true;
            retVal.NormalizeJamoCharacters();
            retVal.BuildWords();
            retVal.ClearTagBuffers();
			
			// Hands the label-bearing TUV back to the caller through the ref parameter.
			tuv = newTuv;

			return retVal;
        }

        /// <summary>
        /// True when no Text element has non-whitespace text. In ITag mode a UT element, or a UT
        /// attached to whitespace, also makes it non-null; without ITags non-Text elements are
        /// ignored. An empty element list counts as null.
        /// </summary>
        private bool IsNullSegment(TUV tuv)
        {
            bool isNull = true;
            foreach (object item in tuv.Elements)
            {
                if (item is Text)
                {
                    Text textItem = item as Text;
                    if (TTXCommon.IsWsText(textItem.text))
                    {
                        if (configuration.ConvertUTsToITags && ((textItem.utAfterList.Count + textItem.utBeforeList.Count) > 0))
                        {
                            isNull = false;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        isNull = false;
                        break;
                    }
                }
                else
                {
                    if (configuration.ConvertUTsToITags)
                    {
                        isNull = false;
                        break;
                    }
                }
            }
            return isNull;
        }

        /// <summary>
        /// Returns null when both sides are empty, without changing ImportLabelCounter or adding a
        /// status; otherwise returns the source segment, then the target.
        /// </summary>
        public Segment[] GetSegmentFromTU(ref TU tu)
        {
            tu.ClearTypeAttributesOnTargetSide();
            tu.ClearEmptyTags();
            
            Segment[] returnValue = new Segment[2];
            
            // Both sides number from the same start. With ImportLabelCounter 5 and two source
            // parts, the source gets L5 and L6 and the target also starts at L5.
            // ImportLabelCounter becomes 7, whatever the target produced.
            int tempLabelCounter = ImportLabelCounter;
            returnValue[0] = getSegmentFromTUV(ref tu.LeftTuv, ref tempLabelCounter, true, tu.RightTuv);
            if (returnValue[0] == null)
            {
                return null;
            }
            int newITS = tempLabelCounter;
            tempLabelCounter = ImportLabelCounter;
            returnValue[1] = getSegmentFromTUV(ref tu.RightTuv, ref tempLabelCounter, false, tu.LeftTuv);
            ImportLabelCounter = newITS;

            TranslationSegmentStatus tss = new TranslationSegmentStatus();
            // A match percent that fails to parse counts as 0. 0 gives NotStarted; anything up to
            // 100, negatives included, gives PreTranslated. 101 gives PreTranslated, locks the
            // status and blocks split and join on both segments. Above 101 no state is set here,
            // but MatchRate always gets the parsed value.
            if (tu.MatchPercent != string.Empty)
            {
				int matchpercent = 0;
				try
				{
					matchpercent = int.Parse(tu.MatchPercent);
				}
				catch(Exception){}
                if (matchpercent == 0)
                {
                    tss.TranslationState = TranslationState.NotStarted;
                }
                else 
                if (matchpercent <= 100)
                {
                    tss.TranslationState = TranslationState.PreTranslated;
                }
                else if (matchpercent == 101)
                {                
                    tss.TranslationState = TranslationState.PreTranslated;
                    tss.Locked = true;   
                 
                    returnValue[0].AddNoSplitJoinReason();
                    returnValue[1].AddNoSplitJoinReason();
                }

                tss.MatchRate = matchpercent;
            }
            else
            {
                tss.TranslationState = TranslationState.NotStarted;
            }

            ImportStatusCollection.Add(tss);

            return returnValue;
            
        }

		/// <summary>
		/// Makes the target s[1] have as many segment parts as the source s[0], changing them in
		/// place.
		/// </summary>
		public void CorrectSegments(ref Segment[] s)
		{
			if (s[0].SegmentParts.Length == s[1].SegmentParts.Length)
				return;

			if (s[0].SegmentParts.Length > s[1].SegmentParts.Length)
			{
				// Extra source parts are cloned onto the end of the target text, so they cover no
				// target text.
				for (int i=s[1].SegmentParts.Length; i<s[0].SegmentParts.Length; i++)
				{
					// Make empty spare segment parts for right-left align
					SegmentPart sp = (SegmentPart)s[0].SegmentParts[i].Clone();
					sp.pos = s[1].Text.Length;
					s[1].AddTag(sp);
				}
				return;
			}
			else if (s[0].SegmentParts.Length < s[1].SegmentParts.Length)
			{
				// The target has more parts than the source: take over the source part IDs and drop the surplus target parts
				int partIndex = -1;
				for (int i = 0; i < s[1].Tags.Count; i++)
				{
					if (s[1].Tags[i] is SegmentPart)
					{
						partIndex++;
						// Parts before the source's last one take the source ID at the same index.
						// Example: with source L5, L6 and four target parts, the first target part
						// becomes L5. At the second, the else branch removes every SegmentPart
						// from it up to the next-to-last tag and names the last tag L6.
						if (partIndex < s[0].SegmentParts.Length - 1)
						{
							(s[1].Tags[i] as SegmentPart).PartID = s[0].SegmentParts[partIndex].PartID;
						}
						else
						{
							// Runs backwards so removals do not shift tags still to be checked;
							// the last tag is kept, and the code expects it to be a SegmentPart.
							for (int j = s[1].Tags.Count - 2; j >= i; j--)
							{
								if (s[1].Tags[j] is SegmentPart)
									s[1].Tags.RemoveAt(j);
							}
							(s[1].Tags[s[1].Tags.Count - 1] as SegmentPart).PartID = s[0].SegmentParts[partIndex].PartID;
							s[1].ClearTagBuffers();
							return;
						}
					}
				}
			}
			// Reached when the walk over the target tags ends before getting to the source's last
			// part index.
			AsyncProcessingBase.ProcessingNoncriticalException.Throw("Something is wrong, this doc can not be imported!");
		}       
	}	
}
