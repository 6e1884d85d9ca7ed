using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using RentaZo.TranslationEnvironment;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Legacy
{
  public delegate void SegmentPartCreatedEventHandler(int partNo, int numOfChars, int numOfCharsAfterThisIndex, ref string commentStr, ref string contextStr);
  public delegate void SegmentCreatedEventHandler(Segment s);

    /// <summary>
    /// Segmentbuilder helps to prepare the text which has been parsed for RentaZo, and identify segments
    /// </summary>
    public class SegmentBuilder
    {
      public event SegmentPartCreatedEventHandler EventSegmentPartCreated;
      public event SegmentCreatedEventHandler EventSegmentCreated;

      const char StartBoldChar = '\u7771';
      const char EndBoldChar = '\u7772';
      const char StartItalicChar = '\u7773';
      const char EndItalicChar = '\u7774';
      const char StartUnderlinedChar = '\u7775';
      const char EndUnderlinedChar = '\u7776';

      readonly bool provideRtlRuns;

        // the number of SegmentParts created in a big Segment
        private int segmentPartCount;
        private int segmentCount;
        // the matcher object for the segment framework
        private ISegmentMatcher segmentMatcher;
        // This will contain all the chars parsed from the original document
        private ArrayList segmentBuffer;
        // a bold char sequence is starting
        private bool bold;
        // an italic char sequence is starting
        private bool italic;
        // an underlined char sequence is starting
        private bool underline;
        // an rtl sequence is starting
        private bool rightToLeftRun;
        // Store all objects (ITags and SegmentParts), and also their positions
        private List<ObjectPosition> objectPositions;
        // store tags for the current segment, helps to build the Segment structure for the current big segment
        private List<Tag> tags;

        internal int CharacterCount
        {
          get
          {
            return segmentBuffer.Count;
          }
        }

        public SegmentBuilder(ISegmentMatcher sm, bool provideRtlRuns)
        {
            this.provideRtlRuns = provideRtlRuns;
            segmentPartCount = 1;
            segmentCount = 0;

            this.segmentMatcher = sm;

            this.segmentBuffer = new ArrayList();
            this.objectPositions = new List<ObjectPosition>();
            this.tags = new List<Tag>();
        }

        /// <summary>
        /// Store a new char from the original document.
        /// </summary>
        public void AddChar(char c)
        {
            segmentBuffer.Add(new Letter(c, bold, italic, underline, rightToLeftRun));
        }

        public int Position
        {
            get { return segmentBuffer.Count; }
        }

        /// <summary>
        /// Discards the buffered text.
        /// </summary>
        public void ClearBuffer()
        {
            segmentBuffer.Clear();
        }

        /// <summary>
        /// Creates a segment from a tag attribute
        /// </summary>
        /// <param name="attr"></param>
        /// <param name="off"></param>
        /// <returns></returns>
        Segment createSegmentFromAttribute(Attr attr, int off)
        {
          // -1 means the attribute carries no text to extract. -2 marks an attribute whose value
          // was empty or only whitespace.
          if (-1 == attr.TextHolderSegment) // If there are no parse tables, do nothing
              return null;

          if (attr.Value == null || IsOnlyWS(attr.Value) || attr.Value == string.Empty)
          {
            attr.TextHolderSegment = -2; // if the value is whitespaces, then do nothing
            return null;
          }

          Segment s = new Segment();
          s.resetText(attr.Value);
          s.TransformITagAttValText();

          // The offset is stored relative to the segment counter, so the text can be located
          // later.
          attr.Value = null; // only need the text in the tag; so setting the attribute value to null to save memory
          attr.TextHolderSegment = off; // remember the offset at which you found the segment
          s.AddNoSplitJoinReason();

          return s;
        }

        /// <summary>
        /// Creates segments from the attributes of the ITags in a range of segments
        /// </summary>
        /// <param name="segments">segments</param>
        /// <param name="first"></param>
        /// <param name="length"></param>
        public void CreateSegmentsFromITagsOfRange(SegmentCollection segments, int first, int length)
        {
          for (int i = first; i < first + length; i++)
          {
            List<Tag> tagCollection = segments[i].Tags;
            ITag itag;
            int start = i;

            for (int j = 0; j < tagCollection.Count; j++)
            {
              if (tagCollection[j] is ITag)
              {
                itag = (ITag)tagCollection[j];
                if (itag.Attributes != null)
                {
                  for (int k = 0; k < itag.Attributes.Length; k++)
                  {
                    Segment s = createSegmentFromAttribute(itag.Attributes[k], (segmentCount - start));
                    if (null != s)
                    {
                      EventSegmentCreated(s);
                      segmentCount++;
                    }
                  }
                }
              }
            }
          }
        }

        /// <summary>
        /// Stores a new SegmentPart in the list of the objects in the current segment aware
        /// </summary>
        public void SegmentPartBreakRead(bool isNoSegmentText, int noSegmentTextLength)
        {
            if (objectPositions.Count > 0)
            {
                ObjectPosition previousObj = objectPositions[objectPositions.Count - 1];
                if ((previousObj.Tag is SegmentPart) && previousObj.objPos == segmentBuffer.Count)
                    return; // There are two consecutive paragraphs
            }

            ObjectPosition objPos = new ObjectPosition();
            objPos.Tag = new SegmentPart();
            objPos.objPos = segmentBuffer.Count;
            objectPositions.Add(objPos);
        }

        /// <summary>
        /// Stores a new ITag in the list of the objects in the current segment
        /// </summary>
        /// <param name="itag">ITag to be stored</param>
        public void InlineTagRead(ITag itag, bool isNoSegmentText, int noSegmentTextLength)
        {
          ObjectPosition objPos = new ObjectPosition();
          objPos.Tag = itag;
          objPos.objPos = segmentBuffer.Count;
          objectPositions.Add(objPos);
        }

        /// <summary>
        /// A bold Text character sequence is starting
        /// @param offset - formatting should start at this segment's position + offset
        /// </summary>
        /// <param name="offset"></param>
        public void BoldStart(int offset)
        {
          bold = true;
        }

        /// <summary>
        /// A bold Text character sequence is ending
        /// </summary>
        public void BoldEnd()
        {
          bold = false;
        }

        /// <summary>
        /// An italic Text character sequence is starting
        /// @param offset - formatting should start at this segment's position + offset
        /// </summary>
        /// <param name="offset"></param>
        public void ItalicStart(int offset)
        {
          italic = true;
        }

        /// <summary>
        /// An italic Text character sequence is ending
        /// </summary>
        public void ItalicEnd()
        {
          italic = false;
        }

        /// <summary>
        /// An underlined Text character sequence is starting
        /// @param offset - formatting should start at this segment's position + offset
        /// </summary>
        /// <param name="offset"></param>
        public void UnderlineStart(int offset)
        {
          underline = true;
        }

        /// <summary>
        /// An underlined Text character sequence is ending
        /// </summary>
        public void UnderlineEnd()
        {
          underline = false;
        }

        /// <summary>
        /// Tests whether the objectPositions buffer contains a SegmentPart
        /// at a given objPos
        /// @param x position
        /// </summary>
        /// <param name="x">Index to find</param>
        /// <returns></returns>
        bool containsSegmentPartAtPosition(int x)
        {
          for (int i = 0; i < objectPositions.Count; i++)
          {
            if (objectPositions[i].objPos == x && objectPositions[i].Tag is SegmentPart)
              return true;
          }
          return false;
        }

        /// <summary>
        /// Tests whether the objectPositions buffer contains an open ITag
        /// at a given objPos
        /// @param x position
        /// </summary>
        /// <param name="x">Index to find</param>
        /// <returns></returns>
        bool containsOpenITagAtPosition(int x)
        {
          for (int i = 0; i < objectPositions.Count; i++)
          {
            if (objectPositions[i].objPos == x && objectPositions[i].Tag is ITag &&
                (objectPositions[i].Tag as ITag).Type == ITagType.Open)
              return true;
          }
          return false;
        }

        /// <summary>
        /// Creates a segment object with the buffered data
        /// </summary>
        /// <param name="enterForcedEnd">Whether the segment has been forcibly ended</param>
        void segmentEndReached(bool enterForcedEnd, int startingWS, int segmentLength, int endingWS)
        {
          // The whitespace counts are folded into the length and then zeroed, so the segment text
          // includes the surrounding whitespace and all later offsets are relative to the buffer
          // start. For example 2 + 10 + 3 gives a length of 15 starting at 0.
          segmentLength += (startingWS + endingWS);
          startingWS = endingWS = 0;
          
          //Segment has ended
          string commentData = null, contextData = null;
          bool segmentHasBeenSplitAtAll = false;
          Segment retVal = new Segment();
          retVal.EnterForcedEnd = enterForcedEnd;
          retVal.resetText( GetBuffer(startingWS, segmentLength) );
          ArrayList cfList = new ArrayList();
          List<RightToLeftRun> rtlList = new List<RightToLeftRun>();
          ArrayList wsDesignationIndices = new ArrayList();
          ArrayList wsDesignationLengths = new ArrayList();

          int objPos;

          // Collect all SegmentParts and ITags of the current big Segment
          int lastIndex = 0;
          SegmentPart segmentPart;
          ITag itag;
          List<ObjectPosition> selectedObjectPositions = new List<ObjectPosition>();
          int i0 = 0;
          while (i0 < objectPositions.Count)
          {
            objPos = objectPositions[i0].objPos;

            if (objectPositions[i0].Tag is SegmentPart)
            {
              // Leave every SegmentPart which is not within the range of the current big segment
              if (objPos > startingWS + segmentLength || objPos < startingWS)
              {
                i0++;
              }
              else if (objPos == startingWS) // Some WSes are after saved SegmentParts
              {
                // A SegmentPart at the very start is taken only when it follows an ITag at the
                // same position. Otherwise it is left for the previous segment's boundary.
                if (selectedObjectPositions.Count > 0 && selectedObjectPositions[selectedObjectPositions.Count - 1].Tag is ITag && selectedObjectPositions[selectedObjectPositions.Count - 1].objPos == objectPositions[i0].objPos)
                {
                  selectedObjectPositions.Add(objectPositions[i0]);
                  objectPositions.RemoveAt(i0);
                }
                else
                  i0++;
              }
              else // interesting things can happen after moving the SegmentParts around
              {
                selectedObjectPositions.Add(objectPositions[i0]);
                objectPositions.RemoveAt(i0);
              }
            }
            else if (objectPositions[i0].Tag is ITag)
            {
              // Leave every ITag which is not within the range of the current big segment
              if (objPos > startingWS + segmentLength + endingWS || objPos < startingWS)
              {
                i0++;
              }
              else
              {
                selectedObjectPositions.Add(objectPositions[i0]);
                objectPositions.RemoveAt(i0);
              }
            }
          }
          // Check whether there are some closing ITags etc after ForceEnd
          if (selectedObjectPositions.Count > 0 && !enterForcedEnd)
          {
            int j = selectedObjectPositions.Count - 1;
            int k = selectedObjectPositions[selectedObjectPositions.Count - 1].objPos;

            bool done = true;
            if (k < retVal.Text.Length && !IsOnlyWS(retVal.Text.Substring(k)))
              done = false;

            if (done)
            {
              // Walks back to the first object that shares the last object's position.
              for (; j > 0 && selectedObjectPositions[j - 1].objPos == k; j--)
                ;

              int lastKept = j;
              // Keeps closing ITags and SegmentParts at the tail in this segment, stopping at the
              // first open ITag.
              for (; selectedObjectPositions[lastKept].Tag is ITag && (selectedObjectPositions[lastKept].Tag as ITag).Type != ITagType.Open && lastKept < selectedObjectPositions.Count - 1; lastKept++)
                ;

              if (selectedObjectPositions[lastKept].Tag is ITag && (selectedObjectPositions[lastKept].Tag as ITag).Type == ITagType.Open)
                lastKept--;

              for (int l = selectedObjectPositions.Count - 1; l > lastKept; l--)
              {
                // Inserting at index 0 in reverse order keeps the returned objects in their
                // original order at the front of the pending list.
                objectPositions.Insert(0, selectedObjectPositions[l]);
                selectedObjectPositions.RemoveAt(l);
              }
            }
          }

          // Position is the whole buffer length, so this returns only when nothing at all is
          // buffered and no object was selected.
          if (selectedObjectPositions.Count == 0 && this.Position == 0) // Don't segment empty segments
            return;

          int unwrittenITags = 0;
          // How many none wse ITag objects do we have in the big segment
          int unwrittenITagCount = 0;
          int j1 = 0;
          // Counts every ITag still pending, both selected and left over. Each selected ITag
          // decrements this count as it is written, so the "after" figures passed to listeners
          // include the tags not yet placed.
          for (j1 = 0; j1 < objectPositions.Count; j1++)
          {
            if (objectPositions[j1].Tag is ITag)
              unwrittenITagCount++;
          }
          int j2;

          for (j2 = 0; j2 < selectedObjectPositions.Count; j2++)
          {
            if (selectedObjectPositions[j2].Tag is ITag)
              unwrittenITagCount++;
          }

          ArrayList onlyWSSegmentParts = new ArrayList();
          // Collects the indices of leading SegmentParts whose text before them is only
          // whitespace. They are reported with part number 0 and their text is cut out later.
          FillOnlyWSSegmentPartsLists(onlyWSSegmentParts, selectedObjectPositions, retVal);

          // Set the segment parts
          for (int i1 = 0; i1 < selectedObjectPositions.Count; i1++)
          {
            Tag tempObj = selectedObjectPositions[i1].Tag;
            objPos = selectedObjectPositions[i1].objPos;

            if (tempObj is SegmentPart)
            {
              segmentPart = (SegmentPart) tempObj;
              segmentPart.PartID = segmentPartCount.ToString();
              segmentPart.HasFollowingObject = true;
              segmentPart.pos = objPos - startingWS;
              // A position before the segment start means the object list and the buffer have gone
              // out of step.
              if (segmentPart.pos < 0)
                throw new Exception("Invalid segmentpart positioning in SegmentBuilder.");
              else if (segmentPart.pos > segmentLength)
              {
                // A part that falls inside the trailing whitespace is clamped to the segment end.
                if (segmentPart.pos <= segmentLength + endingWS)
                  segmentPart.pos = segmentLength; 
                else
                  throw new Exception("Invalid segmentpart positioning in SegmentBuilder.");
              }

              // The number of chars after the last part; than the number of chars before this part
              int numOfChars = segmentPart.pos - lastIndex;
              // The remaining buffer after this part, which can include text of later segments in
              // the same paragraph.
              int numOfCharsAfterThisIndex = segmentBuffer.Count - startingWS - segmentPart.pos;

              if (onlyWSSegmentParts.Contains(i1))
              {
                wsDesignationIndices.Add(lastIndex);
                wsDesignationLengths.Add(objPos - lastIndex);
                onlyWSSegmentParts.Remove(i1);
                // Part number 0 marks a whitespace-only part. The part counter does not advance,
                // and the ITags seen so far stay counted for the next real part.
                EventSegmentPartCreated(0, numOfChars + unwrittenITags, numOfCharsAfterThisIndex + unwrittenITagCount, ref commentData, ref contextData);
              }
              else
              {
                tags.Add(segmentPart);
                EventSegmentPartCreated(segmentPartCount, numOfChars + unwrittenITags, numOfCharsAfterThisIndex + unwrittenITagCount, ref commentData, ref contextData);
                
                unwrittenITags = 0;
                segmentPartCount++;

                segmentHasBeenSplitAtAll = true;
              }
              lastIndex = segmentPart.pos;
            }
            else if (tempObj is ITag) // If it's not a SegmentPart, then it must be an ITag
            {
              itag = (ITag) tempObj;
              itag.pos = objPos - startingWS;
              if (itag.pos < 0)
                throw new Exception("Invalid inline tag positioning in SegmentBuilder.");

              tags.Add(itag);
              unwrittenITags++;
              unwrittenITagCount--;
            }
          }

          unwrittenITags = 0;
          // Counts the ITags written after the last SegmentPart, so the closing part reports them
          // with its own characters.
          for (int i2 = tags.Count - 1; i2 >= 0; i2--)
          {
            if (tags[i2] is SegmentPart)
              break;

            if (tags[i2] is ITag)
              unwrittenITags++;
          }

          // Create a SegmentPart that contains the remaining characters
          bool create = false;
          if (tags.Count != 0)
          {
            Tag tag = tags[tags.Count - 1];
            // A closing part is needed unless the last tag is already a SegmentPart at the segment
            // end.
            if (!(tag is SegmentPart) || tag.pos != segmentLength)
            {
              segmentPart = new SegmentPart();
              create = true;
            }
            else
              segmentPart = (SegmentPart)tag;
          }
          else
          {
            create = true;
            segmentPart = new SegmentPart();
          }

          bool writeSeg = false;
          if (create)
          {
            segmentPart.PartID = segmentPartCount.ToString();
            // The closing part has a follower when a break is recorded at the segment end or the
            // segment was force-ended.
            segmentPart.HasFollowingObject = containsSegmentPartAtPosition(startingWS + segmentLength) ? true : enterForcedEnd;
            segmentPart.pos = segmentLength;
            int numOfChars = segmentPart.pos - lastIndex;
            int numOfCharsAfterThisIndex = segmentBuffer.Count - startingWS - segmentPart.pos;
            // A whitespace-only tail is still added to the tags so positions stay consistent. It
            // is then removed after the whitespace is stripped; writeSeg marks this case.
            if (SegmentPartContainesOnlyWS(lastIndex, numOfChars, retVal, selectedObjectPositions, selectedObjectPositions.Count - 1))
            {
              wsDesignationIndices.Add(lastIndex);
              wsDesignationLengths.Add(numOfChars);
              writeSeg = true;
              tags.Add(segmentPart);
              // endingWS is zero at this point, so these adjustments have no effect.
              EventSegmentPartCreated(0, numOfChars + unwrittenITags + endingWS, numOfCharsAfterThisIndex + unwrittenITagCount - endingWS, ref commentData, ref contextData);
            }
            else
            {
              EventSegmentPartCreated(segmentPartCount, numOfChars + unwrittenITags + endingWS, numOfCharsAfterThisIndex + unwrittenITagCount - endingWS, ref commentData, ref contextData);
              tags.Add(segmentPart);
              segmentPartCount++;
              segmentHasBeenSplitAtAll = true;
            }
          }

          //Setting formats.
          bool wasBold = false;
          int boldStart = 0;
          bool wasItalic = false;
          int italicStart = 0;
          bool wasUnderline = false;
          int underlineStart = 0;

          // Each attribute opens a run at the first letter that has it and closes the run at the
          // first letter without it. Runs still open at the end are closed at segmentLength. For
          // example, bold letters 3 through 6 give Start 3, Length 4.
          for (int i3 = startingWS; i3 < startingWS + segmentLength; i3++)
          {
            Letter l = (Letter) segmentBuffer[i3];
            if (l.bold && !wasBold)
            {
              wasBold = true;
              boldStart = i3 - startingWS;
            }
            else if (!l.bold)
            {
              if (wasBold)
              {
                CharFormat cf = new CharFormat(CharFormatType.Bold);
                cf.Start = boldStart;
                cf.Length = i3 - startingWS - boldStart;
                cfList.Add(cf);
                wasBold = false;
              }
            }

            if (l.italic && !wasItalic)
            {
              wasItalic = true;
              italicStart = i3 - startingWS;
            }
            else if (!l.italic)
            {
              if (wasItalic)
              {
                CharFormat cf = new CharFormat(CharFormatType.Italics);
                cf.Start = italicStart;
                cf.Length = i3 - startingWS - italicStart;
                cfList.Add(cf);
                wasItalic = false;
              }
            }
            if (l.underline && !wasUnderline)
            {
              wasUnderline = true;
              underlineStart = i3 - startingWS;
            }
            else if (!l.underline)
            {
              if (wasUnderline)
              {
                CharFormat cf = new CharFormat(CharFormatType.Underline);
                cf.Start = underlineStart;
                cf.Length = i3 - startingWS - underlineStart;
                cfList.Add(cf);
                wasUnderline = false;
              }
            }
          }
          if (wasBold)
          {
            CharFormat cf = new CharFormat(CharFormatType.Bold);
            cf.Start = boldStart;
            cf.Length = segmentLength - boldStart;
            cfList.Add(cf);
          }
          if (wasItalic)
          {
            CharFormat cf = new CharFormat(CharFormatType.Italics);
            cf.Start = italicStart;
            cf.Length = segmentLength - italicStart;
            cfList.Add(cf);
          }
          if (wasUnderline)
          {
            CharFormat cf = new CharFormat(CharFormatType.Underline);
            cf.Start = underlineStart;
            cf.Length = segmentLength - underlineStart;
            cfList.Add(cf);
          }

          CharFormat[] cfArr = new CharFormat[cfList.Count];
          cfList.CopyTo(cfArr, 0);
          retVal.CharFormats = cfArr;

          if (provideRtlRuns)
          {
            //set right to left segment parts
            bool wasRTL = false;
            int rtlStart = 0;
            for (int i = startingWS; i < startingWS + segmentLength; i++)
            {
              Letter l = (Letter)segmentBuffer[i];
              if (l.rightToLeft && !wasRTL)
              {
                wasRTL = true;
                rtlStart = i - startingWS;
              }
              else if (!l.rightToLeft)
              {
                if (wasRTL)
                {
                  rtlList.Add(new RightToLeftRun(rtlStart, i - startingWS - rtlStart));
                  wasRTL = false;
                }
              }
            }
            if (wasRTL)
            {
              rtlList.Add(new RightToLeftRun(rtlStart, segmentLength - rtlStart));
            }
            retVal.RightToLeftRuns = rtlList.ToArray();
            retVal.RTLIndication = Segment.RTLIndicationOptions.None; // the older wordsRTL (some words right-to-left): the runs set above mark them
          }
          else
          {
            retVal.RTLIndication = Segment.RTLIndicationOptions.None;
          }

          retVal.Comment = commentData;
          retVal.Context = contextData;

          // Add the tags to the current big segment, and eventually normalize jamos
          if (segmentHasBeenSplitAtAll)
          {
            foreach (Tag o in tags)
              retVal.AddTag(o);

            // Removes from the back so earlier indices stay valid while later ranges are cut.
            for (int m = wsDesignationIndices.Count - 1; m >= 0; m--)
              retVal.RemoveString((int)wsDesignationIndices[m], (int)wsDesignationLengths[m], true);
            if (writeSeg)
            {
              // The temporary tail part must have collapsed onto the previous tag's position once
              // the whitespace was removed. Otherwise the tag positions no longer match the text.
              if (retVal.Tags[retVal.Tags.Count - 1].pos != retVal.Tags[retVal.Tags.Count - 2].pos)
                throw new Exception("Something went wrong while removing wses.");
              else
                retVal.Tags.RemoveAt(retVal.Tags.Count - 1);
            }

            retVal.NormalizeJamoCharacters();
            retVal.BuildWords();

            // After this point, the charformats inside of each SegmentPart are ordered according to the start attribute of the CharFormat
            retVal.NormalizeCharFormats();

            // Save the created segment, and go to the next segment
            EventSegmentCreated(retVal);
            segmentCount++;

            // These run after the listener has received the segment, so the listener sees the text
            // before the starting and ending whitespace are derived.
            retVal.CreateEndingWSFromActualText();
            retVal.CreateStartingWSFromActualText();
          }
          // Delete all ITags and SegmentParts from the current big segment
          tags.Clear();

          // Reposition remaining objects
          for (int i4 = 0; i4 < objectPositions.Count; i4++)
          {
            // Shifts the pending objects so they are relative to the new buffer start. Objects
            // that fall before it belonged to the consumed text and are dropped.
            objectPositions[i4].objPos -= (startingWS + segmentLength + endingWS);
            if (objectPositions[i4].objPos < 0)
            {
              objectPositions.RemoveAt(i4);
              i4--;
            }
          }

          // The buffer must be trimmed only after the formats and objects were read from it,
          // because both index into it.
          segmentBuffer.RemoveRange(0, startingWS + segmentLength + endingWS);
        }

        void FillOnlyWSSegmentPartsLists(ArrayList WSSegmentParts, List<ObjectPosition> selectedObjectPositions, Segment segment)
        {
          int start = 0;
          for (int i = 0; i < selectedObjectPositions.Count; i++)
          {
            // Only SegmentParts before the first ITag can be whitespace-only.
            if (selectedObjectPositions[i].Tag is ITag)
              return;

            if (SegmentPartContainesOnlyWS(start, selectedObjectPositions[i].objPos - start, segment, selectedObjectPositions, i - 1))
              WSSegmentParts.Add(i);

            start = selectedObjectPositions[i].objPos;
          }
        }

        /** Checks wether the SegmentPart starting at start with length length is constituted
         *  by only whitespaces and/or ITags, but doesn't has text in it
         * @param start SegmentPart starting position
         * @param length SegmentPart length
         * @returns if the SegmentPart contains whitespaces and/or iTags only
         */
        bool SegmentPartContainesOnlyWS(int start, int length, Segment s, List<ObjectPosition> list, int i)
        {
          for (int j = start; j < start + length; j++)
          {
            if (!char.IsWhiteSpace(s.Text[j]))
              return false;
          }

          // A part directly preceded by an ITag counts as content, even if its text is only
          // whitespace.
          if (i >= 0 && list[i].Tag is ITag)
            return false;

          return true;
        }

        /// <summary>
        /// Provides the correctly ordered bold, italic and underlined sequence markers.
        /// @param start Start position
        /// @param length Length of buffered data to be read
        /// @param wasBold Whether the starting character is already formatted with bolds
        /// @param wasItalic Whether the starting character is already formatted with italics
        /// @param wasUnderline Whether the starting character is already formatted with underlines
        /// </summary>
        /// <returns>A string of chars and sequence markers that should be added to the segment before this character</returns>
        string getFormattedString(int start, int length, bool wasBold, bool wasItalic, bool wasUnderline)
        {
          // Start markers are emitted first for attributes already active before start. Every open
          // attribute is closed at the end, so the returned string is balanced.
          StringBuilder str = new StringBuilder();
          if (wasBold)
            str.Append(StartBoldChar);
          if (wasItalic)
            str.Append(StartItalicChar);
          if (wasUnderline)
            str.Append(StartUnderlinedChar);
          for (int i = start; i < start + length; i++)
          {
            Letter l = (Letter)segmentBuffer[i];
            if (l.bold && !wasBold)
            {
              wasBold = true;
              str.Append(StartBoldChar);
            }
            else if (!l.bold)
            {
              if (wasBold)
              {
                wasBold = false;
                str.Append(EndBoldChar);
              }
            }
            if (l.italic && !wasItalic)
            {
              wasItalic = true;
              str.Append(StartItalicChar);
            }
            else if (!l.italic)
            {
              if (wasItalic)
              {
                wasItalic = false;
                str.Append(EndItalicChar);
              }
            }
            if (l.underline && !wasUnderline)
            {
              wasUnderline = true;
              str.Append(StartUnderlinedChar);
            }
            else if (!l.underline)
            {
              if (wasUnderline)
              {
                wasUnderline = false;
                str.Append(EndUnderlinedChar);
              }
            }

            str.Append(l.val);
          }
          if (wasBold)
            str.Append(EndBoldChar);
          if (wasItalic)
            str.Append(EndItalicChar);
          if (wasUnderline)
            str.Append(EndUnderlinedChar);

          return str.ToString();
        }

        /// <summary>
        /// Inform the SegmentBuilder that the segment has been finished and create an according object
        /// @param enterForcedEnd - whether the segment must not be finished here (rentaZo2), but no following segment must be merged to it
        /// @param source - whether it is source text that needs to be segmented
        /// </summary>
        /// <param name="enterForcedEnd"></param>
        /// <param name="source"></param>
        /// <param name="noSegmentation"></param>
        public void FinishSegment(bool enterForcedEnd, bool source, bool noSegmentation)
        {
          bool containsITags = false;
          int i;
          for (i = 0; i < objectPositions.Count; i++)
          {
            if (objectPositions[i].Tag is ITag)
            {
              containsITags = true;
              break;
            }
          }
            // With nothing buffered but pending SegmentParts, the call still runs
            // segmentEndReached so that those objects are handled.
            if (segmentBuffer.Count == 0 && !containsITags)
            {
                // The buffer is empty.
                if (objectPositions.Count == 0)
                    return;	// There are no objects in the buffer either, so do nothing
                else
                {
                    segmentEndReached(enterForcedEnd, 0, 0, 0);
                    return;
                }
            }

            // Whitespace is reported as a single part 0 and discarded together with every pending
            // object.
            if (segmentMatcher.IsOnlyWhiteSpace(GetBuffer()) && !containsITags)
            {
                // There is a string buffered, but it contains whitespace(s) only, and no ITags are open
                string val = "";
                EventSegmentPartCreated(0, segmentBuffer.Count, 0, ref val, ref val);
                segmentBuffer.Clear();
                objectPositions.Clear();
                return;
            }

            // Buffer is not empty, so split against whitespaces
            ArrayList startingWS = new ArrayList();
            ArrayList endingWS = new ArrayList();
            int[] positions = new int[1];
            string[] strings = new string[1];
            if (noSegmentation)
            {
                strings[0] = GetBuffer();
                int j = 0;
                // Without segmentation the whole buffer becomes one string. Only its leading and
                // trailing whitespace counts are measured, and an all-whitespace string gets an
                // ending count of 0.
                for (; j < strings[0].Length && char.IsWhiteSpace(strings[0][j]); j++) ;
                startingWS.Add(j);
                if (j != strings[0].Length)
                {
                    j = strings[0].Length - 1;
                    for (; j > 0 && char.IsWhiteSpace(strings[0][j]); j--) ;
                    endingWS.Add(strings[0].Length - 1 - j);
                }
                else
                    endingWS.Add(0);
            }
            else
                // ParagraphSplit segments the string using the given whitespace splitting method in SegmentMatcher
                strings = segmentMatcher.ParagraphSplit(GetBuffer(), false, ref startingWS, ref endingWS, ref positions, source);
            if (strings == null)
              return;

            // ParagraphSplit will only split the text at eligible whitespaces
            // now split the segment into further Segments

            RepositionStartingAndEndingWSCounts(strings, startingWS, endingWS);
            for (i = 0; i < strings.Length; i++)
            {
              int length = TrimLength(strings[i]);

              // Only the last piece inherits the forced end; earlier pieces always end normally.
              if (i == strings.Length - 1)
                this.segmentEndReached(enterForcedEnd, (int)startingWS[i], length, (int)endingWS[i]);
              else
                this.segmentEndReached(false, (int)startingWS[i], length, (int)endingWS[i]);
            }
        }

        /// <summary>
        /// Length without leading and trailing whitespace; an all-whitespace string gives 0.
        /// </summary>
        int TrimLength(string str)
        {
          int retVal = str.Length;
          for (int i = 0; i < str.Length; i++)
          {
            if (!char.IsWhiteSpace(str[i]))
              break;
            else 
              retVal--;
          }

          if (retVal > 0)
          {
            for (int i = str.Length - 1; i >= 0; i--)
            {
              if (!char.IsWhiteSpace(str[i]))
                break;
              else
                retVal--;
            }
          }

          return retVal;
        }
        
        void RepositionStartingAndEndingWSCounts(string[] segments, ArrayList startingWS, ArrayList endingWS)
        {
          if (segments.Length <= 1)
            return;

          int trimmedLength = (int)startingWS[0] + TrimLength(segments[0]);

          for (int i = 1; i < segments.Length; i++)
          {
            int j = 0;
            for (; j < (int)startingWS[i]; j++)
            {
              if (containsOpenITagAtPosition(trimmedLength + (int)endingWS[i-1] + j) ||
                containsSegmentPartAtPosition(trimmedLength + (int)endingWS[i-1] + j))
                break;
            }
            endingWS[i - 1] = (int)endingWS[i - 1] + j;
            startingWS[i] = (int)startingWS[i] - j;

            // Running buffer offset where the next segment's leading whitespace begins.
            trimmedLength += (int)endingWS[i - 1] + (int)startingWS[i] + TrimLength(segments[i]);
          }
        }

        /// <summary>
        /// Returns the chars buffered so far in the given range
        /// </summary>
        string GetBuffer(int start, int length)
        {
          StringBuilder b = new StringBuilder();
          for (int i = start; i < start + length; i++)
            b.Append(((Letter)segmentBuffer[i]).val);

          return b.ToString();
        }

        /// <summary>
        /// Returns the complete buffer
        /// </summary>
        string GetBuffer()
        {
          return GetBuffer(0, segmentBuffer.Count);
        }

        string DebugGetBufferWithRTLControlChars(int start, int length)
        {
          StringBuilder sb = new StringBuilder();
          bool rtl = false;
          // Wraps the text in left-to-right override marks and switches to right-to-left override
          // for each right-to-left run, which makes the run boundaries visible in a debugger.
          sb.Append((char) 0x202D);
          for (int i = start; i < start + length; i++)
          {
            Letter l = (Letter)segmentBuffer[i];
            if (l.rightToLeft && !rtl)
            {
              rtl = true;
              sb.Append((char) 0x202C);
              sb.Append((char) 0x202E);
            }
            else if (!l.rightToLeft)
            {
              if (rtl)
              {
                rtl = false;
                sb.Append((char) 0x202C);
                sb.Append((char) 0x202D);
              }
            }
            sb.Append(l.val);
          }

          sb.Append((char) 0x202C);

          return sb.ToString();
        }

        public int SegmentPartCount
        {
          get
          {
            return segmentPartCount;
          }
          set
          {
            segmentPartCount = value;
          }
        }

        public string[] SegmentTextForTTX(string text, ref int[] positions, bool source)
        {
          ArrayList alist = new ArrayList();
          string[] sArr = segmentMatcher.ParagraphSplit(text, false, ref alist, ref alist, ref positions, source);
          return sArr;
        }

        public void WSCountForTTX(StringBuilder text, ref int start, ref int end)
        {
          if (segmentMatcher.IsOnlyWhiteSpace(text.ToString()))
          {
            start = text.Length;
            end = 0;
            return;
          }

          segmentMatcher.WhiteSpaceCount(ref start, ref end, text);
        }

        public bool IsOnlyWS(string text)
        {
          return segmentMatcher.IsOnlyWhiteSpace(text);
        }

        internal void RightToLeftRunStart()
        {
          this.rightToLeftRun = true;
        }

        internal void RightToLeftRunEnd()
        {
          this.rightToLeftRun = false;
        }
    }

    /// <summary>
    /// An object for letters, to store there underlined, bold or italic property.
    /// </summary>
    public class Letter
    {
        /// <summary>
        /// The object is bold.
        /// </summary>
        public bool bold;
        /// <summary>
        /// The object is italic.
        /// </summary>
        public bool italic;
        /// <summary>
        /// The object is underlined.
        /// </summary>
        public bool underline;

        public bool rightToLeft;
        /// <summary>
        /// The object is after something else (ITag).
        /// </summary>
        public bool objectAfter;
        /// <summary>
        /// The char.
        /// </summary>
        public char val;

        public Letter(char val, bool bold, bool italic, bool underline, bool rightToLeft) {
            this.val = val;
            this.bold = bold;
            this.italic = italic;
            this.underline = underline;
            this.objectAfter = false;
            this.rightToLeft = rightToLeft;
        }
    }

    /// <summary>
    /// Object position holder
    /// </summary>
    class ObjectPosition
    {
        /// <summary>
        /// Reference to the object contained in the segment of the object stream.
        /// </summary>
        public Tag Tag;
        /// <summary>
        /// Position of the Tag in the segment.
        /// </summary>
        public int objPos;

        /// <summary>
        /// Constructor
        /// </summary>
        public ObjectPosition()
        {
            // objPos -1 marks an object whose position has not been set.
            Tag = new Tag();
            objPos = -1;
        }
    }
}
