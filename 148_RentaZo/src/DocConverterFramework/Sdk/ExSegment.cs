namespace RentaZo.DocConverterFramework.Sdk {
	using System;
	using System.Runtime.Serialization;
	using System.Collections;
	using System.Collections.Generic;
    using System.Linq;
	using System.Globalization;
	using System.Text;

	using RentaZo.CoreStructures;
	using RentaZo.Languages;
    using Bridarix.Utils;

	/// <summary>
	///		Represents a segment with character formatting and interactive tags.
	/// </summary>
	[Serializable]
	public sealed class ExSegment { 

	#region Unicode chars for character formatting
		/// <summary>
		/// Unicode char to mark the start of bold formatting
		/// </summary>
		public const char BoldStartChar = '\x7771'; //睱
		/// <summary>
		/// Unicode char to mark the end of bold formatting
		/// </summary>
		public const char BoldEndChar = '\x7772'; //睲


		/// <summary>
		/// Unicode char to mark the start of italic formatting
		/// </summary>
		public const char ItalicStartChar = '\x7773'; //睳
		/// <summary>
		/// Unicode char to mark the end of italic formatting
		/// </summary>
		public const char ItalicEndChar = '\x7774'; //睴

		/// <summary>
		/// Unicode char to mark the start of underline formatting
		/// </summary>
		public const char UnderlineStartChar = '\x7775'; //睵
		/// <summary>
		/// Unicode char to mark the end of underline formatting
		/// </summary>
		public const char UnderlineEndChar = '\x7776'; //睶

		/// <summary>
		/// Unicode char to mark the start of superscript formatting
		/// </summary>
		public const char SuperscriptStartChar = '\x7777'; //睷
		/// <summary>
		/// Unicode char to mark the end of superscript formatting
		/// </summary>
		public const char SuperscriptEndChar = '\x7778'; //睸

		/// <summary>
		/// Unicode char to mark the start of subscript formatting
		/// </summary>
		public const char SubscriptStartChar = '\x7779'; //睹
		/// <summary>
		/// Unicode char to mark the end of subscript formatting
		/// </summary>
		public const char SubscriptEndChar = '\x7780'; //瞀
	#endregion


		/// <summary>
		///		If the segment contains more than this number of interactive tags,
		///		the segment will be considered "critical" in MultiTerm queries.
		/// </summary>
		public const int CriticalITagCount = 512;

		/// <summary>
		///		A segment that contains more than this number of _characters_ will not be split into more segments.
		///		Note that this limitation applies to interactive tags: if a segment would be split further, but one
		///		of the segments would contain more then this number of characters in itags, it won't be split.
		/// </summary>
		public const int MaxAllowedSegmentLength = 8192;
		/// <summary>
		/// -1 is the initial value, and Clone and the other copy methods pass it through unchanged.
		/// </summary>
		public int MaxLengthChars = -1;

        /// <summary>
        /// Defines the maximum limit of character lenght a combined itag source/target can have. Splitting should not occur on such segment.
        /// </summary>
        public const int MaxAllowedCombinedItagLength = 3 * MaxAllowedSegmentLength;


		/// <summary>
		///		The plain text of the segment without any formatting or tag characters.
		/// </summary>
		public string Text { 
			get { return text; }
		}

		/// <summary>
		///		Should only be called by the framework internally, the public Text get accessor should be used
		///		to get to the segment text.
		/// </summary>
		public void resetText(string text) { this.text = text; }
		
		/// <summary>
		/// Empty only when there is no text and there are no ITags; segment parts are ignored.
		/// </summary>
		public bool IsTextEmpty() {
			if(Text == null || Text == String.Empty) {
				if(this.ITags == null || this.ITags.Length == 0) {
					return true;
				}
			}
			return false;
		}

		public bool ContainsOnlyTags() {
			if(String.IsNullOrEmpty(text)) {
				return true;
			}
			return false;
		}

		private string text = String.Empty;
		
		/// <summary>
		/// Accepts null or empty, and strings made only of whitespace, indicator characters, bidi
		/// directive characters or newlines.
		/// </summary>
		private bool containsOnlyWSAndFormatingChars(string val) {
			if(val != null) {
				for(int i = 0; i < val.Length; ++i) {
					if(!CharType.IsWhiteSpace( val[i] )
                       && !char.IsWhiteSpace(val[i]) 
						&& !isFormattingChar( val[i] ) 
                            && !CharType.IsBidirectionalDirectiveChar(val[i])
                            && val[i] != '\n') {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		///		String that was cut off from the beginning of the text.
		///		That is, the string that was taken out to make the text not start with a whitespace.
		/// </summary>
		[OptionalField]
		private string startingws = String.Empty;

		/// <summary>
		///		String that was cut off from the end of the text.
		///		That is, the string that was taken out to make the text not end with a whitespace.
		/// </summary>
		[OptionalField]
		private string endingws = String.Empty;
		
		/// <summary>
		/// Whitespace (and formatting chars) at the start of segment.
		/// </summary>
		public string StartingWS { 
			//it shouldn't be used, add starting whitespace instead. It is left as an accessor however, 
			// because the filter-SDK needs this for back-compatibility reasons.
			get { return startingws; }
			set {
				if ( containsOnlyWSAndFormatingChars( value ) ) {
					this.startingws = value;
				} else {
					throw new ArgumentException("Attempting to set StartingWS to string that has non-WS characters");
				}
			}
		}
		/// <summary>
		/// Whitespace (and formatting chars) at the end of segment.
		/// </summary>
		public string EndingWS { 
			//it shouldn't be used, add ending whitespace instead. It is left as an accessor however, 
			// because the filter-SDK needs this for back-compatibility reasons.
			get { return endingws; }
			set {
				if ( containsOnlyWSAndFormatingChars( value ) ) {
					this.endingws = value;
				} else {
					throw new ArgumentException("Attempting to set EndingWS to string that has non-WS characters");
				}
			}
		}

		/// <summary>
		/// Whitespaces at the start of segment without the formatting indicator chars.
		/// </summary>
		public string StartingWSWithoutFormating {
			get {
				return removeFormattingChars(this.startingws);
			}
		}

		/// <summary>
		/// Whitespaces at the end of segment without the formatting indicator chars.
		/// </summary>
		public string EndingWSWithoutFormating {
			get {
				return removeFormattingChars(this.endingws);
			}
		}

		/// <summary>
		///		Move whitespace from the text content of the segment to its starting-whitespace,
		///		and update all relative position information.
		/// </summary>
		public void CreateStartingWSFromActualText() {

            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }

			int end = text.Length;
			// Finds the scan limit. The first ITag, the first visible segment part, or the last
			// segment part ends the scan. An invisible segment part that has only whitespace
			// before it is removed, and the index steps back to re-check the shifted element.
			for(int i = 0; i < tags.Count; ++i) {
				if(tags[i] is ExSegmentPart) {
					if(((ExSegmentPart)tags[i]).HasFollowingObject || i == tags.Count - 1) {
						end = tags[i].pos;
						break;
					} else if (i != (tags.Count - 1) && String.IsNullOrEmpty(text.Substring(0, tags[i].pos).Trim())) {
						// this is an empty (non tag) spaces in any case we should remove it from the Tags list 
						// also it could be in the starting white spaces too, so we should remove it from their too 
						tags.Remove(tags[i]);
						i--; // we have to decress this because from this point forward the counting is wrong 
					} else {
						end = tags[i].pos;
						break;				
					}					
				} else {
					if(tags[i] is ExITag) {
						end = tags[i].pos;
						break;
					} else {
						throw new InvalidOperationException("Assertion: Unknown tag type in CreateStartingWSFromActualText");
					}
				}
			}


			int wsEnd = 0;
			while ( wsEnd < end ) {
				if(CharType.IsBidirectionalDirectiveChar(text[wsEnd])) {
                    // step over!
                    ++wsEnd;
                } else if(char.IsWhiteSpace( text[wsEnd] ) ) {
					++wsEnd;
				} else {
					break;
				}
			}
			
			startingws = text.Substring(0, wsEnd);
			text = text.Substring(wsEnd);
			
			if(tags != null) {
				for(int j = 0; j < tags.Count; ++j) {
					// All tags move left by the number of removed characters. startingws has no
					// formatting characters yet at this point, so its Length equals the count
					// removed.
					tags[j].pos -= startingws.Length;
				}
			}
            if(charFormats != null) {
				for(int i = 0; i < charFormats.Length; ++i) {
					ExCharFormat cf = charFormats[i];
					// After this call startingws may contain formatting indicator characters. The
					// lengths below therefore use GetLengthWithoutFormattingChars. A return of 1
					// means the format reaches past the whitespace and is trimmed; any other value
					// means it lies fully in the whitespace and is dropped.
					int format = this.addFormatingIndicatorsToString( ref startingws, cf, 0 );
					if( format == 1 ) {
						int startingWSNoFormattingLength = GetLengthWithoutFormattingChars( startingws );
						if( cf.Start > startingWSNoFormattingLength )
							cf.Start -= startingWSNoFormattingLength;
						else {
							// Example: whitespace length 3 and a format at Start 1 with Length 5
							// becomes Start 0 with Length 3.
							cf.Length -= startingWSNoFormattingLength - cf.Start;
							cf.Start = 0;
						}
						charFormats[i] = cf;
					} else {
						RemoveCharFormat( i );
						--i;
					}
				}
			}

            if (rightToLeftRuns != null)
            {
                for (int i = 0; i < rightToLeftRuns.Length; ++i)
                {
                    ExRightToLeftRun rightToLeftRun = rightToLeftRuns[i];
                    int startingWSLength = GetLengthWithoutFormattingChars(startingws);
                    // Runs that end within the stripped whitespace are removed. The others are
                    // moved or clipped to start at 0.
                    if(rightToLeftRun.Start + rightToLeftRun.Length > startingWSLength)
                    {
                        if (rightToLeftRun.Start > startingWSLength)
                            rightToLeftRun.Start -= startingWSLength;
                        else
                        {
                            rightToLeftRun.Length -= startingWSLength - rightToLeftRun.Start;
                            rightToLeftRun.Start = 0;
                        }
                        rightToLeftRuns[i] = rightToLeftRun;
                    } else
                    {
                        this.removeRightToLeft(i);
                        --i;
                    }
                }
            }

			if(SplitPosList != null) {
				for(int i = 0; i < SplitPosList.Count; ++i) {
					// Split positions inside the removed prefix collapse into a single 0 entry.
					// The index is adjusted so the inserted 0 is not visited again.
					if((int)SplitPosList[i] <= GetLengthWithoutFormattingChars( this.startingws ) ) {
						SplitPosList.RemoveAt(i);
						--i;
						if(!SplitPosList.Contains(0)) {
							++i;
							SplitPosList.Insert(i, 0);
						}
					}
				}
			}

			ClearTagBuffers();
		}
		
		/// <summary>
		///		Move whitespace from the text content of the segment to its ending-whitespace,
		///		and update all relative position information.		
		/// </summary>
		public void CreateEndingWSFromActualText() {

            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }

			int start = 0;
			// Scans backward from the tag before the final segment part, looking for the last tag
			// that limits how far trailing whitespace can be taken.
			for(int i = tags.Count - 2; i >= 0; --i) {
				if(tags[i] is ExSegmentPart) {
					if(((ExSegmentPart)tags[i]).HasFollowingObject) {
						start = tags[i].pos;
						break;
					} else if (i != (tags.Count - 1) && String.IsNullOrEmpty(text.Substring(tags[i].pos, tags[i+1].pos - tags[i].pos).Trim())) {
						// this is an empty (non tag) spaces in any case we should remove it from the Tags list 
						// also it could be in the ending white spaces too, so we should remove it from their too 
                        tags.Remove(tags[i]);
                        // After a removal the loop's decrement moves the scan to the tag that
                        // preceded the removed one.
                    }
                    else
                    {
                        start = tags[i].pos;
                        break;
					}
				} else {
					if(tags[i] is ExITag) {
						start = tags[i].pos;
						break;
					} else {
						throw new InvalidOperationException("Assertion: Unknown tag type in CreateEndingWSFromActualText");
					}
				}
			}
			
			int wsStart = 0;
			// Stops at start, so the whitespace never reaches back before the limiting tag.
			while ( text.Length - wsStart > start ) {
				if(CharType.IsBidirectionalDirectiveChar(text[text.Length - 1 - wsStart])) {
                    // step over!
                    wsStart++;
                } else if(char.IsWhiteSpace( text[text.Length - 1 - wsStart] ) ) {
					++wsStart;
				} else {
					break;
				}
			}
			
			endingws = text.Substring(text.Length - wsStart);
			text = text.Substring(0, text.Length - wsStart);
			// Only the final segment part is moved back. Earlier tags are assumed to be at or
			// before the new text end.
			tags[tags.Count - 1].pos -= endingws.Length;
			
			if(charFormats != null) {
				for(int i = 0; i < charFormats.Length; ++i) {
					ExCharFormat cf = charFormats[i];
					// A return of -1 means the format starts inside the text. It is kept and
					// clipped at text.Length, and any other format is removed. Example: text
					// length 10 with a format at Start 8 and Length 4 gives end 2, so Length
					// becomes 2.
					int format = this.addFormatingIndicatorsToString( ref endingws, cf, text.Length );
					if( format == -1 ) {
						int end = cf.Start + cf.Length - text.Length;
						if(end > 0) {
							cf.Length -= end;
						}
						charFormats[i] = cf;
					} else {
						RemoveCharFormat( i );
						--i;
					}
				}
			}

            if(this.rightToLeftRuns != null)
            {
                for (int i = 0; i < rightToLeftRuns.Length; ++i)
                {
                    ExRightToLeftRun rightToLeftRun = rightToLeftRuns[i];
                    if(rightToLeftRun.Start < text.Length)
                    {
                        int end = rightToLeftRun.Start + rightToLeftRun.Length - text.Length;
                        if (end > 0)
                        {
                            rightToLeftRun.Length -= end;
                        }
                        rightToLeftRuns[i] = rightToLeftRun;
                    } else
                    {
                        this.removeRightToLeft(i);
                        --i;
                    }
                }
            }

            if (SplitPosList != null) {
				for(int i = 0; i < SplitPosList.Count; ++i) {
					// Split positions beyond the new text end collapse into one entry at
					// text.Length.
					if((int)SplitPosList[i] > text.Length ) {
						SplitPosList.RemoveAt(i);
						--i;
						if(!SplitPosList.Contains(text.Length)) {
							++i;
							SplitPosList.Insert(i, text.Length);
						}
					}					
				}
			}

			ClearTagBuffers();
		}


		/// <summary>
		///		Tags are used for inline interactive tags and segment parts.
		/// </summary>
		public List<ExTag> Tags {
			get { 
				if(tags == null) {
					ResetTags();
				}
				return tags; 
			}
			set { 
				this.tags = value;
				if(this.tags == null) {
					this.tags = new List<ExTag>();
				}
				itags = null;
				segParts = null;
			}
		}

		private List<ExTag> tags;
		
		/// <summary>
		///		Appends a tag to the end of tags.
		/// </summary>
		/// <param name="t">The tag to add.</param>
		public void AddTag(ExTag t) {
			if(tags == null) {
				tags = new List<ExTag>();
			}
			int prevPos = -1;
			int lastidx = tags.Count;
			if(lastidx > 0) {
				prevPos = tags[lastidx - 1].pos;
			}

            if (t is ExITag)
            {
                if ((t as ExITag).Name == "")
                    throw new InvalidOperationException("SegHealth (04) [AddTag]: the name field in ITags must be filled in");
                if (HasChangeTrackInfo)
                {
                    throw new Exception("This method is not supported yet on change tracked segments");
                }
            }

			tags.Add(t);
			if(t.pos < prevPos) {
				throw new IndexOutOfRangeException("SegHealth (01) [AddTag]: Tag ordering problem");
			}							
			ClearTagBuffers();
		}

		/// <summary>
		///		Inserts a ExSegmentPart tag at the given index. 
		/// </summary>
		/// <param name="index">The index where this segPartTag should be inserted.</param>
		/// <param name="segPartTag">The ExSegmentPart tag that has to be inserted.</param>
		public void InsertSegmentPartTag(int index, ExSegmentPart segPartTag) {
			this.tags.Insert(index, segPartTag);
			ClearTagBuffers();

            // The segment part is inserted before the tracked tags are rebuilt, so
            // tagsChangeTracked[index] is the new part, with its tracked position.
            if (HasChangeTrackInfo)
            {
                BuildChangeTrackedTags();
                int pos = tagsChangeTracked[index].pos;

                List<ChangeTrackRange> modifiedInsertions = this.modifyChangeTrackRangesRelatedToPosition(this.insertions, pos);
                List<ChangeTrackRange> modifiedDeletions = this.modifyChangeTrackRangesRelatedToPosition(this.deletions, pos);
                this.SetChangeTrackInfos(modifiedInsertions.ToArray(), modifiedDeletions.ToArray());
            }
        }

        /// <summary>
        /// Shifts change-track ranges for one glyph inserted at tracked position pos. Ranges ending
        /// at or before pos are kept. A range that straddles pos grows by one, and a range starting
        /// at or after pos moves right by one.
        /// </summary>
        private List<ChangeTrackRange> modifyChangeTrackRangesRelatedToPosition(ChangeTrackRange[] ranges, int pos)
        {
            List<ChangeTrackRange> modified = new List<ChangeTrackRange>();
            foreach (ChangeTrackRange range in ranges)
            {
                if(range.Range.End.Value <= pos)
                {
                    modified.Add(range);
                }
                else if(range.Range.Start.Value < pos)
                {
                    modified.Add(new ChangeTrackRange(range.Start, range.Length + 1, range.Author, range.TimeStamp));
                } else
                {
                    modified.Add(new ChangeTrackRange(new CharIndex(range.Start.Value + 1), range.Length, range.Author, range.TimeStamp));
                }
            }
            return modified;
        }

        /// <summary>
        ///		Returns all the interactive tags in the segment.
        /// </summary>
        public ExITag[] ITags {
			get {
				if(itags == null) {
					List<ExITag> l = new List<ExITag>();
					if(tags != null) {
						foreach(ExTag tag in tags) {
							if(tag is ExITag) {
								l.Add((ExITag)tag);
							}
						}
					}
					itags = l.ToArray();
				}
				return itags;
			}
		}

		/// <summary>
		///		The following are the cache buffers of the tags in their respective type.
		/// </summary>
		[NonSerialized]
		private ExITag[] itags;
		[NonSerialized]
		private ExSegmentPart[] segParts;
		
		/// <summary>
		///		Returns the segment part tags in the segment.
		/// </summary>
		public ExSegmentPart[] SegmentParts {
			get {
				if(segParts == null) {
					List<ExSegmentPart> l = new List<ExSegmentPart>();
					if(tags != null) {
						foreach(ExTag tag in tags) {
							if(tag is ExSegmentPart) {
								l.Add((ExSegmentPart)tag);
							}
						}
					}
					segParts = l.ToArray();
				}
				return segParts;
			}
		}

		public List<string> GetSegmentPartIdxList() {
			List<string> res = new List<string>();
			foreach(var segPart in SegmentParts) {
				string val = segPart.GetLabelIndex();
				if(val != null)
					res.Add(val);
			}
			return res;
		}

		/// <summary>
		///		Resets the tag caches.
		/// </summary>
		public void ClearTagBuffers() {
			itags = null;
			segParts = null;
		}
	
		public int VisibleSegPartCount {
			get {
				int num = 0;
				// The last segment part is never counted, even when it is visible.
				for(int i = 0; i < this.SegmentParts.Length-1; ++i) {
					if(SegmentParts[i].HasFollowingObject) {
						num++;
					}
				}
				return num;
			}
		}

		public bool ContainsSegmentPart( string label ) {
			foreach( var part in this.SegmentParts ) {
				if( part.GetLabelIndex() == label )
					return true;
			}
			return false;
		}
		
		/// <summary>
		///		Counts the number of tags in [0, textPos].
		/// </summary>
		/// <param name="textPos">The last position that is included in the counting.</param>
		/// <returns>The number of tags to the given position.</returns>
		public int CountTagsToPos( int textPos ) {
			int counter = 0;
			if(tags == null) { return counter; }
			for(int i = 0; i != tags.Count; ++i ) {
				if(tags[i].pos <= textPos) {
					++counter;
				}
			}
			return counter;
		}
		
		/// <summary>
		///		This method resets the tags.
		/// </summary>
		public void ResetTags() {
            if(HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
			if(tags == null) {
				tags = new List<ExTag>();
			}
			ExSegmentPart lastSegPart = null;
			for(int i = tags.Count - 1; i >= 0; --i) {
				if(tags[i].pos != Text.Length) {
					break;
				}
				if(tags[i] is ExSegmentPart) {
					ExSegmentPart s = tags[i] as ExSegmentPart;
					if(s.HasFollowingObject) {
						lastSegPart = s;
						break;
					}
				}
			}
			tags.Clear();
			if(lastSegPart != null) {
				lastSegPart.pos = Text.Length;
				tags.Add(lastSegPart);
			} else {
				ExSegmentPart seg = new ExSegmentPart("dummy");
				seg.pos = Text.Length;
				AddTag(seg);
			}
			ClearTagBuffers();
		}
	#region interactive tag methods
		/// <summary>
		///		app checks equality of interactive tags of two segments
		/// </summary>
		public static bool ITagsEquals(ExSegment s1, ExSegment s2) {
			int l1 = s1.ITags == null ? 0 : s1.ITags.Length;
			int l2 = s2.ITags == null ? 0 : s2.ITags.Length;
			if(l1 == l2 && l1 == 0)
				return true;
			if(l1 != l2)
				return false;
			for(int i = 0; i < s1.ITags.Length; ++i)
				if(! s1.ITags[i].Equals(s2.ITags[i], true))
					return false;
			return true;
		}

		/// <summary>
		/// check segment parts for equality ( position only! )
		/// </summary>
		/// <param name="s1">ExSegment</param>
		/// <param name="s2">ExSegment</param>
		public static bool SegmentPartsEquals( ExSegment s1, ExSegment s2 ) {
			if( s1.SegmentParts.Length == 0 && s2.SegmentParts.Length == 0 )
				return true;
			if( s1.SegmentParts.Length != s2.SegmentParts.Length )
				return false;
			for( int i = 0; i != s1.SegmentParts.Length; ++i ) {
				if(s1.SegmentParts[i].pos != s2.SegmentParts[i].pos)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Counts the list entries that are less than or equal to element.
		/// </summary>
		public int GetIndexInList(List<int> list, int element) {
			int ret = 0;
			foreach (var item in list) {
				if (item <= element) {
					++ret;
				}
			}
			return ret;
		}

        public bool HasItagsAtPosition(int pos) {
            for (int i = 0; i < tags.Count; ++i) {
                if (tags[i] is ExITag) {
                    if (tags[i].pos == pos) {
                        return true;
                    }
                }
            }

            return false;
        }

		public void RemoveLastChainedLabelPart() {
			for(int i = 0; i < tags.Count; ++i) {
				ExSegmentPart seg = tags[i] as ExSegmentPart;
				if(seg != null && seg.PartID.Contains("#")) {
					seg.PartID = seg.PartID.Substring(0, seg.PartID.LastIndexOf("#"));
				}
			}
		}

		/// <summary>
		/// Shifts the beginning and end of a position and a length according to tags in the range.
		/// </summary>
		public void AdjustRangeForTags(int ins, int inl, out int outs, out int outl) {
			int tagsInRangeBefore = 0;
			int tagsInRange = 0;
			foreach(ExTag xtag in tags) {
				if(xtag.pos <= ins)
					++tagsInRangeBefore;
				if(xtag.pos > ins && xtag.pos < ins+inl)
					++tagsInRange;
			}
			outs = ins + tagsInRangeBefore;
			outl = inl + tagsInRange;
		}

        /// <summary>
        ///		Use this method as little as possible, as it is highly in-efficient.
        /// </summary>
        public string TextWithTags {
			get {
				string returnStr = text;
				List<int> elementPositions = new List<int>();
				for(int i = 0; i < tags.Count; ++i) {
					int pos = tags[i].pos + GetIndexInList(elementPositions, tags[i].pos);
					elementPositions.Add (tags[i].pos);

					if(tags[i].GetType() == typeof(ExITag)) {
						switch(((ExITag)tags[i]).Type) {
							case ExITagType.Open:
								returnStr = returnStr.Insert(pos, '\u25B8'.ToString());
								break;
							case ExITagType.Close:
								returnStr = returnStr.Insert(pos, '\u25C2'.ToString());
								break;
							case ExITagType.OpenClose:
								returnStr = returnStr.Insert(pos, '\u25C6'.ToString());
								break;
						}
					} else if(tags[i].GetType() == typeof(ExSegmentPart) ) {
						if(((ExSegmentPart)tags[i]).PartID != "x") {
							returnStr = returnStr.Insert(pos, '\u25C9'.ToString());
						}
					}
				}
				if(returnStr.Length > 0) {
					if(returnStr[returnStr.Length - 1] == '\u25B8' ||
					   returnStr[returnStr.Length - 1] == '\u25C2' ||
					   returnStr[returnStr.Length - 1] == '\u25C6' ||
					   returnStr[returnStr.Length - 1] == '\u25C9' ) {
						returnStr = returnStr.Substring(0, returnStr.Length - 1);
					}
				}
				return returnStr;
			}
		}
	#endregion
	#region segment part tag methods
		/// <summary>
		///		Returns wheather the last segment part tag 
		///		has an object, that is a non-empty target can be set.
		///		If set, sets the visibility of the last tag. 
		/// </summary>
		public bool HasFollowingObject {
			get {
				for(int i = tags.Count - 1; i >= 0; --i) {
					if(tags[i] is ExSegmentPart) {
						return ((ExSegmentPart)tags[i]).HasFollowingObject;
					}
				}
				return false;
			}
			set {
				for(int i = tags.Count - 1; i >= 0; --i) {
					if(tags[i] is ExSegmentPart) {
						((ExSegmentPart)tags[i]).HasFollowingObject = value;
						break;
					}
				}
			}
		}
	#endregion
	#region Bold/Italics/Underline

		/// <summary>
		/// The character formats of the segment
		/// </summary>
		public ExCharFormat[] CharFormats {
			get { return charFormats; }
			set { charFormats = value; }
		}

		private ExCharFormat[] charFormats;
		
		/// <summary>
		/// Check two segments for equality with character formats
		/// </summary>
		/// <param name="s1">ExSegment</param>
		/// <param name="s2">ExSegment</param>
		public static bool CharFormatsEquals( ExSegment s1, ExSegment s2 ) {
			int l1 = s1.CharFormats == null ? 0 : s1.CharFormats.Length;
			int l2 = s2.CharFormats == null ? 0 : s2.CharFormats.Length;
			if( l1 == l2 && l1 == 0 )
				return true;
			if( l1 != l2 )
				return false;
			for( int i = 0; i != l1; ++i ) {
				if( !s1.CharFormats[i].Equals (s2.CharFormats[i]) )
					return false;
			}
			return true;
		}

		/// <summary>
		///		Retrieves formatting information at the given position.
		/// </summary>
		public void GetFormattingAtPos(int pos, out bool bold, out bool italic, out bool underline, out bool superscript, out bool subscript) {
			bool b = false;
			bool i = false;
			bool u = false;
			bool sub = false;
			bool sup = false;
			foreach(ExCharFormat cf in charFormats) {
				if(cf.Start <= pos && cf.Start+cf.Length > pos) {
					switch(cf.FormatType) {
						case ExCharFormatType.Bold:
							b = true;
							break;
						case ExCharFormatType.Italics:
							i = true;
							break;
						case ExCharFormatType.Underline:
							u = true;
							break;
						case ExCharFormatType.Superscript:
							sup = true;
							break;
						case ExCharFormatType.Subscript:
							sub = true;
							break;
					}
				}
			}
			bold = b;
			italic = i;
			underline = u;
			superscript = sup;
			subscript = sub;
		}

		/// <summary>
		///		Retrieves formatting information at the given range.
		/// </summary>
		public void GetFormattingAtRange(int pos, int length, out bool isAllBold, out bool isAllUnderline, out bool isAllItalic, out bool isAllSuperscript, out bool isAllSupscript) {
			isAllBold = true;
			isAllUnderline = true;
			isAllItalic = true;
			isAllSuperscript = true;
			isAllSupscript = true;

			for(int i = pos; i < pos+length; ++i)
			{
				bool b, it, u, sup, sub;
				GetFormattingAtPos(i, out b, out it, out u, out sup, out sub);
				isAllBold = isAllBold && b;
				isAllItalic = isAllItalic && it;
				isAllUnderline = isAllUnderline && u;
				isAllSuperscript = isAllSuperscript && sup;
				isAllSupscript = isAllSupscript && sub;
			}
		}
		
		/// <summary>
		/// Remove char format
		/// </summary>
		/// <param name="idx">Index of CharFormat to remove</param>
		private void RemoveCharFormat( int idx ) {
			if( idx >= charFormats.Length ) {
				throw new ArgumentException("Index out of range in RemoveCharFormat");
			}
			ExCharFormat[] ns = new ExCharFormat[charFormats.Length - 1];
			for( int i = 0; i < idx; ++i ) {
				ns[i] = charFormats[i];
			}
			for( int i = idx + 1; i < charFormats.Length; ++i ) {
				ns[i-1] = charFormats[i];
			}
			charFormats = ns;
		}
		
		/// <summary>
		///		Adds the formatting indicating characters to a given format.
		///		The starting whitespace and the candidate's format information are hard coded.
		///		The ending whitespace and the last segment part's start and end positions are hard coded too.
		///		If something is added after the startingws/endingws, and/or a new tag is added after these
		///		tags( tags[0], tags[tags.Length - 1] ), only then should it be changed.
		/// </summary>
		/// <param name="val">The string that contains the formatting indicators.</param>
		/// <param name="cf">The format information.</param>
		/// <param name="prevtextlength">The length of the text before the formatting indicators were added.</param>
		/// <returns>
		///		-1 if the formatting would cover the starting whitespaces completely, 
		///		1 if the formatting would cover the ending whitespaces completely.
		///		0 otherwise.
		///	</returns>
		private int addFormatingIndicatorsToString(ref string val, ExCharFormat cf, int prevtextlength) {
			int ret = 0;
			int valueLength = ExSegment.GetLengthWithoutFormattingChars(val);
			if(cf.Start + cf.Length <= prevtextlength) {
				return -1;
			}
			if( valueLength == 0 ) {
				if(cf.Start < prevtextlength){
					return -1;
				} else if( cf.Start >= prevtextlength ){
					return 1;
				}
			}
			if(cf.Start < prevtextlength) {
				val = getStartingCharForFormat( cf ) + val;
				ret = -1;
			} else if( cf.Start < prevtextlength + valueLength) {
				addFormattingIndicationChar(ref val, getStartingCharForFormat(cf), cf.Start - prevtextlength);
			} else {
				return 1;
			}		
			if(cf.Start + cf.Length >= prevtextlength + valueLength ) {
				val = val + getEndingCharForFormat( cf );
				// A format ending exactly at the end of val keeps the return value from the start
				// step.
				if( cf.Start + cf.Length != prevtextlength + valueLength)
					ret = 1;
			} else {
				addFormattingIndicationChar(ref val, getEndingCharForFormat( cf ), cf.Start + cf.Length - prevtextlength);
			}
			int bcounter = 0;
			int becounter = 0;
			int icounter = 0;
			int iecounter = 0; 
			int ucounter = 0;
			int uecounter = 0; 
			int supcounter = 0;
			int supecounter = 0;
			int subcounter = 0;
			int subecounter = 0; 
			for(int i = 0; i < val.Length; ++i) {
				switch(val[i]) {
					case ExSegment.BoldStartChar:
						++bcounter;
						break;
					case ExSegment.BoldEndChar:
						++becounter;
						break;
					case ExSegment.ItalicStartChar:
						++icounter;
						break;
					case ExSegment.ItalicEndChar:
						++iecounter;
						break;
					case ExSegment.UnderlineStartChar:
						++ucounter;
						break;
					case ExSegment.UnderlineEndChar:
						++uecounter;
						break;
					case ExSegment.SuperscriptStartChar:
						++supcounter;
						break;
					case ExSegment.SuperscriptEndChar:
						++supecounter;
						break;
					case ExSegment.SubscriptStartChar:
						++subcounter;
						break;
					case ExSegment.SubscriptEndChar:
						++subecounter;
						break;
				} 
			}
			if(ucounter != uecounter || becounter != bcounter || iecounter != icounter || supecounter != supcounter || subecounter != subcounter) {
				throw new IndexOutOfRangeException("SegHealth (02) [addFormatingIndicatorsToString]: Formatting characters not properly paired");
			}
			return ret;
		}

		/// <summary>
		///		Checks whether the given character is an unicode character used for text formatting.
		/// </summary>
		/// <param name="c">The character we would like to check.</param>
		/// <returns>True if the character used for text formatting, otherwise false.</returns>
		private static bool isFormattingChar(char c) {
			if( c == ExSegment.BoldStartChar) {
				return true;
			}
			if( c == ExSegment.BoldEndChar) {
				return true;
			}
			if( c == ExSegment.ItalicStartChar) {
				return true;
			}
			if( c == ExSegment.ItalicEndChar) {
				return true;
			}
			if( c == ExSegment.UnderlineStartChar) {
				return true;
			}
			if( c == ExSegment.UnderlineEndChar) {
				return true;
			}
			if( c == ExSegment.SuperscriptStartChar) {
				return true;
			}
			if( c == ExSegment.SuperscriptEndChar) {
				return true;
			}
			if( c == ExSegment.SubscriptStartChar) {
				return true;
			}
			if( c == ExSegment.SubscriptEndChar) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		///		Calculates the length of the passed string without the 
		///		elements used for text formatting indication.
		/// </summary>
		/// <param name="val">The string we want to havethe length of.</param>
		/// <returns>The length of the string without formatting indicators.</returns>
		public static int GetLengthWithoutFormattingChars( string val ) {
			int ret = 0;
			for(int i = 0; i < val.Length; ++i) {
				if( !isFormattingChar(val[i])) {
					++ret;
				}
			}
			return ret;
		}

		/// <summary>
		///		Get's a string without the characters used for text formatting indication.
		/// </summary>
		/// <param name="val">The string from where the characters should be removed</param>
		/// <returns>The string without the formatting indicator characters.</returns>
		public static string GetStringWithoutFormattingChars( string val ) {
			string ret = "";
			for(int i = 0; i < val.Length; ++i) {
				if( !isFormattingChar(val[i])) {
					ret += val[i].ToString();
				}
			}

			return ret;
		}
		
		/// <summary>
		/// Remove the elements used for character formatting.
		/// </summary>
		/// <param name="input">String to edit.</param>
		/// <returns>The edited string.</returns>
		private static string removeFormattingChars( string input ) {
			StringBuilder output = new StringBuilder();
			string callocString = input;
			for(int i=0; i < callocString.Length; ++i) {
				char current = callocString[i];
				if( !isFormattingChar( current ) ) {
					output.Append( current );
				}
			}
			return output.ToString();
		}
		
		/// <summary>
		/// Inserts c after pos non-formatting characters, also skipping any indicator characters
		/// already at that point. When pos is beyond the content, nothing is inserted.
		/// </summary>
		private void addFormattingIndicationChar( ref string val, char c, int pos ) {
			int amount = 0;
			for(int i=0; (i < pos) || isFormattingChar( val[amount] ); ++amount ) {
				if( amount >= val.Length ) {
					return;
				}
				if( !isFormattingChar( val[amount] ) ) {
					++i;
				}
			}
			val = val.Insert(amount, c.ToString());
		}
		

		private char getStartingCharForFormat( ExCharFormat cf ) {
			switch(cf.FormatType) {
				case ExCharFormatType.Bold:
					return ExSegment.BoldStartChar;
				case ExCharFormatType.Italics:
					return ExSegment.ItalicStartChar;
				case ExCharFormatType.Underline:
					return ExSegment.UnderlineStartChar;
				case ExCharFormatType.Superscript:
					return ExSegment.SuperscriptStartChar;
				case ExCharFormatType.Subscript:
					return ExSegment.SubscriptStartChar;
				default:
					throw new InvalidOperationException("Assertion: Unknown CharFormatType in getStartingCharForFormat");
			}
		}
		
		private char getEndingCharForFormat( ExCharFormat cf ) {
			switch(cf.FormatType) {
				case ExCharFormatType.Bold:
					return ExSegment.BoldEndChar;
				case ExCharFormatType.Italics:
					return ExSegment.ItalicEndChar;
				case ExCharFormatType.Underline:
					return ExSegment.UnderlineEndChar;
				case ExCharFormatType.Superscript:
					return ExSegment.SuperscriptEndChar;
				case ExCharFormatType.Subscript:
					return ExSegment.SubscriptEndChar;
				default:
					throw new InvalidOperationException("Assertion: Unknown CharFormatType in getEndingCharForFormat");
			}
		}


		/// <summary>
		///		This function makes a CharFormat from a string that has formatting indication chars.
		/// </summary>
		public void FillCharFormatsFromIndicatedText(System.Collections.ArrayList formats, ref string val, int prevtextlength) {
			ExCharFormat bcf = new ExCharFormat( ExCharFormatType.Bold );
			ExCharFormat icf = new ExCharFormat( ExCharFormatType.Italics );
			ExCharFormat ucf = new ExCharFormat( ExCharFormatType.Underline );
			ExCharFormat supcf = new ExCharFormat( ExCharFormatType.Superscript );
			ExCharFormat subcf = new ExCharFormat( ExCharFormatType.Subscript );

			for(int i = 0; i<val.Length; ++i) {
				switch(val[i]) {
					case ExSegment.BoldStartChar:
						bcf.Start = i;
						val = val.Remove(i, 1);
						--i;
						break;
					case ExSegment.BoldEndChar:
						bcf.Length = i - bcf.Start;
						val = val.Remove(i, 1);
						--i;
						formats.Add( bcf );
						bcf = new ExCharFormat( ExCharFormatType.Bold );
						break;
					case ExSegment.ItalicStartChar:
						icf.Start = i;
						val = val.Remove(i, 1);
						--i;
						break;
					case ExSegment.ItalicEndChar:
						icf.Length = i - icf.Start;
						val = val.Remove(i, 1);
						--i;
						formats.Add( icf );
						icf = new ExCharFormat( ExCharFormatType.Italics );
						break;
					case ExSegment.UnderlineStartChar:
						ucf.Start = i;
						val = val.Remove(i, 1);
						--i;
						break;
					case ExSegment.UnderlineEndChar:
						ucf.Length = i - ucf.Start;
						val = val.Remove(i, 1);
						--i;
						formats.Add( ucf );
						ucf = new ExCharFormat( ExCharFormatType.Underline );
						break;
					case ExSegment.SuperscriptStartChar:
						supcf.Start = i;
						val = val.Remove(i, 1);
						--i;
						break;
					case ExSegment.SuperscriptEndChar:
						supcf.Length = i - supcf.Start;
						val = val.Remove(i, 1);
						--i;
						formats.Add( supcf );
						supcf = new ExCharFormat( ExCharFormatType.Superscript );
						break;
					case ExSegment.SubscriptStartChar:
						subcf.Start = i;
						val = val.Remove(i, 1);
						--i;
						break;
					case ExSegment.SubscriptEndChar:
						subcf.Length = i - subcf.Start;
						val = val.Remove(i, 1);
						--i;
						formats.Add( subcf );
						subcf = new ExCharFormat( ExCharFormatType.Subscript );
						break;
					default:
						break;
				}
			}
			for(int i = 0; i < formats.Count; ++i) {
				ExCharFormat cf = (ExCharFormat)formats[i];
				cf.Start += prevtextlength;
				formats[i] = cf;
			}
		}

		/// <summary>
		///		Rebuilds the right-to-left runs from the bidirectional levels of the text.
		/// </summary>
		/// <param name="globalRTL">True if the base direction of the text is right-to-left.</param>
		public void RebuildRTLRuns(bool globalRTL) {
			byte[] levels = BiDi.BiDiLevels((byte)(globalRTL ? 1 : 0), Text);
			if(levels.Length != 0) {
				List<ExRightToLeftRun> runs = new List<ExRightToLeftRun>();
				int runStart = 0;
				for(int i = 1; i <= levels.Length; ++i) {
					if(i == levels.Length || levels[i] != levels[i - 1]) {
						if((levels[i - 1] & 1) == 1) {
							runs.Add(new ExRightToLeftRun(runStart, i - runStart));
						}
						runStart = i;
					}
				}
				rightToLeftRuns = runs.ToArray();
			}
		}
		
		/// <summary>
		///		Normalizes the character formatting already present in to charFormats from the text.
		///		It serves basically to merge abutting character format ranges after reading back 
		///		the processed translations.
		/// </summary>
		public void NormalizeCharFormats() {
			bool[] bold = new bool[Text.Length];
            bool[] italic = new bool[Text.Length];
            bool[] underline = new bool[Text.Length];
            bool[] superscript = new bool[Text.Length];
            bool[] subscript = new bool[Text.Length];
			foreach(ExCharFormat format in charFormats) {
				for(int k = format.Start; k != format.Start + format.Length; ++k) {
					if( format.FormatType == ExCharFormatType.Bold) {
						bold[k] = true;
					} else if( format.FormatType == ExCharFormatType.Italics) {
						italic[k] = true;
					} else if( format.FormatType == ExCharFormatType.Underline) {
						underline[k] = true;
					} else if( format.FormatType == ExCharFormatType.Superscript) {
						superscript[k] = true;
					} else if( format.FormatType == ExCharFormatType.Subscript) {
						subscript[k] = true;
					}
				}
			}
			List<ExCharFormat> forms = new List<ExCharFormat>();
			int b = -1;
			int i = -1;
			int u = -1;
			int sup = -1;
			int sub = -1;
			for(int j = 0; j != Text.Length; ++j) {
				if(bold[j] && b == -1) {
					b = j;
				}
				if(italic[j] && i == -1) {
					i = j;
				}
				if(underline[j] && u == -1) {
					u = j;
				}
				if( superscript[j] && sup == -1) {
					sup = j;
				}
				if( subscript[j] && sub == -1) {
					sub = j;
				}

				if(!bold[j] && b != -1) {
					forms.Add(new ExCharFormat(ExCharFormatType.Bold, b, j - b));
					b = -1;
				}
				if(!italic[j] && i != -1) {
					forms.Add(new ExCharFormat(ExCharFormatType.Italics, i, j - i));
					i = -1;
				}
				if(!underline[j] && u != -1) {
					forms.Add(new ExCharFormat(ExCharFormatType.Underline, u, j - u));
					u = -1;
				}
				if(!superscript[j] && sup != -1) {
					forms.Add(new ExCharFormat(ExCharFormatType.Superscript, sup, j - sup));
					sup = -1;
				}
				if(!subscript[j] && sub != -1) {
					forms.Add(new ExCharFormat(ExCharFormatType.Subscript, sub, j - sub));
					sub = -1;
				}
			}
			if(b != -1) {
				forms.Add(new ExCharFormat(ExCharFormatType.Bold, b, Text.Length - b));
			}
			if(i != -1) {
				forms.Add(new ExCharFormat(ExCharFormatType.Italics, i, Text.Length - i));
			}
			if(u != -1) {
				forms.Add(new ExCharFormat(ExCharFormatType.Underline, u, Text.Length - u));
			}
			if(sup != -1) {
				forms.Add(new ExCharFormat(ExCharFormatType.Superscript, sup, Text.Length - sup));
			}
			if(sub != -1) {
				forms.Add(new ExCharFormat(ExCharFormatType.Subscript, sub, Text.Length - sub));
			}
			forms.Sort();
			charFormats = forms.ToArray();
		}
	#endregion
	#region EnterForcedEnd property
		/// <summary>
		///		Defines whether the segment ended with a forced end.
		///		That is, on the export direction, the processor simulated a CR there
		///		to simulate the effect of editing that segment in RentaZo.
		///		On the import direction, a new segment started after this segment.
		/// </summary>
		public bool EnterForcedEnd {
			get { return enterForcedEnd; }
			set { enterForcedEnd = value; }
		}

		private bool enterForcedEnd;
	#endregion
	#region SetNoSplitJoinCounterFrom
		public void SetNoSplitJoinCounterFrom(ExSegment s) {
			this.noSplitJoinCounter = s.noSplitJoinCounter;
		}
	#endregion
	#region NoSplitJoinMQ property
		/// <summary>
		///		Defines whether the segment is marked as "Do not split or join".
		/// </summary>
		public bool NoSplitJoinMQ {
			get { return noSplitJoinCounter > 0;}
		}
		
		/// <summary>
		///		RentaZo uses the "no splitting and joining mark" to keep number, blocks, termbase guesses stable.
		/// </summary>
		public void AddNoSplitJoinReason() {
			++noSplitJoinCounter;
		}

		public void RemoveNoSplitJoinReason() {
			--noSplitJoinCounter;
		}
	
		/// <summary>
		///		The number of reasons why the segment must not be split or joined.
		/// </summary>
		private byte noSplitJoinCounter = 0;
	#endregion
	#region Id
		public Guid Id { 
			get { return id; }
			set { id = value; }
		}

		private Guid id;
	#endregion
	#region RTLIndication
		public enum RTLIndicationOptions {
			None,
			AllCharactersInText
		}

		public RTLIndicationOptions RTLIndication { 
			get { return this.rtlIndication; }
			set { this.rtlIndication = value; }
		}

		private RTLIndicationOptions rtlIndication = RTLIndicationOptions.None;
	#endregion
	#region RightToLeftRuns
		/// <summary>
		/// The right to left copy of runs
		/// </summary>
		public ExRightToLeftRun[] RightToLeftRuns {
			get { return this.rightToLeftRuns; }
			set { this.rightToLeftRuns = value; }
		}

		private ExRightToLeftRun[] rightToLeftRuns;

	#endregion
		
		private void removeRightToLeft(int idx) {
			if( idx >= rightToLeftRuns.Length ) {
				throw new ArgumentException("Index out of range in removeRightToLeft");
			}
			ExRightToLeftRun[] ns = new ExRightToLeftRun[rightToLeftRuns.Length - 1];
			for( int i = 0; i < idx; ++i ) {
				ns[i] = rightToLeftRuns[i];
			}
			for( int i = idx + 1; i < rightToLeftRuns.Length; ++i ) {
				ns[i-1] = rightToLeftRuns[i];
			}
			rightToLeftRuns = ns;
		}
		
		#region TransformTranslatableAttrValText
		/// <summary>
		///		It is necessary due to a MQ bug - the translations cannot start or end with white  space chars
		/// </summary>
		public void TransformITagAttValText() {
            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
			string inputValueText = text;
			string itagValue;
			ExSegmentPart part = new ExSegmentPart (""); //'part' is only needed to do splitting
			List<ExTag> newTags = new List<ExTag>();
			
			StringBuilder sbOpening = new StringBuilder();
            StringBuilder sbClosing = new StringBuilder();
            
            for(int i=0; i < text.Length && char.IsWhiteSpace(text[i]); i++)
            	sbOpening.Append(inputValueText[i]);
            for(int i=inputValueText.Length-1; i >= 0 && char.IsWhiteSpace(inputValueText[i]); i--)
            	sbClosing.Insert(0, inputValueText[i]);
            
            
            itagValue = inputValueText.Trim();
            
            for (int i=0; i<itagValue.Length; ++i){
            	if (char.IsWhiteSpace(itagValue[i])){
					int spacesStartPos = -1, spacesEndPos = -1;
	            	// No bounds check is needed here: itagValue is trimmed, so a non-whitespace
	            	// character always ends the run.
	            	for (int j=i; char.IsWhiteSpace(itagValue[j]); ++j){
	            		if(itagValue[j]=='\n' || itagValue[j]=='\r' || itagValue[j]=='\t') {
	            			if(spacesStartPos == -1 )
	            				spacesStartPos = j;
	            			spacesEndPos = j;
	            		}	
	            	} //for white space check
                    // Only runs containing newline, carriage return or tab are extracted. Spaces
                    // between them are cut out with them, and spaces outside them stay in the
                    // text.
                    if (spacesStartPos > 0) {
	                	part = new ExSegmentPart( itagValue.Substring(spacesStartPos, spacesEndPos - spacesStartPos+1) );
	                	itagValue = itagValue.Remove(spacesStartPos, spacesEndPos-spacesStartPos+1);
	                	i = spacesStartPos-1;
	                	part.pos = spacesStartPos;
	                	part.HasFollowingObject = true;
	                	newTags.Add( part );
	                }   
	            } //checking in the middle of text for newlines and tabs
        	}	    

			part = new ExSegmentPart("");
			part.PartID += "-1";
			part.PartID += sbOpening.ToString();
			part.PartID += "|";
			part.PartID += sbClosing.ToString();

			part.pos = itagValue.Length;
			newTags.Add(part);
			tags = newTags;
			ClearTagBuffers();
			text = itagValue;
			this.NormalizeJamoCharacters();
			this.AddNoSplitJoinReason();
		}
		
		/// <summary>
		///		Use only after calling TransformITagAttValText.
		/// </summary>
		public bool IsTranslatableAttributeSegment {
			// Depends on the marker written by TransformITagAttValText. Any last part whose ID
			// contains "-1" matches.
			get { return (Tags[Tags.Count-1] as ExSegmentPart).PartID.Contains("-1"); }
		}
		#endregion
		
		public string Comment;

		/// <summary>
		/// Contextual information about the segment behaviour.
		/// Replaces the NoSplitJoinMQ, EnterForcedEnd and SplitPosList fields,
		/// when the field is set.
		/// </summary>
		[OptionalField]
		public string Context;

		/// <summary>
		///		There are situations when a single line in a document should result in two or more
		///		interactive (RentaZo) translation units on the export direction.
		///		Say, when having two links in a line of text, or when HTML blocks cross each other.
		///		In these cases, we need more than one translation units on the import-export directions,
		///		but we should count them on a filter level as _one_ segment, because only one import context
		///		is available per line on the export direction.
		///		If the need arises, we need source tags to know how many translations we should stick together
		///		on the export direction to form a filter-level segment.
		///		Then, our best chance is to encode the plaintext of these separate RentaZo segments into 
		///		the <source> tag so that they can be joined together and 
		///		restore the order of the translations they represent on the export direction.
		///		The plain text of the MQ-level segments is used for this sticking together.
		/// </summary>
		public System.Collections.ArrayList SplitPosList = null;

		public ExSegment original;

		const int SBase = 0xAC00, LBase = 0x1100, VBase = 0x1161, TBase = 0x11A7,
		LCount = 19, VCount = 21, TCount = 28, NCount = VCount * TCount, SCount = LCount * NCount;


		/// <summary>
		///		Enables cloning.
		/// </summary>
		public ExSegment() {
			Init();
		}

		/// <summary>
		/// Starts with a single segment part whose ID is segmentPartID.
		/// </summary>
		public ExSegment(string segmentPartID) {
			Init();
			AddTag( new ExSegmentPart( segmentPartID ) );
		}
		
		/// <summary>
		///		Initializes the segment with empty member objects.
		/// </summary>
		private void Init() {
			charFormats = new ExCharFormat[0];
			rightToLeftRuns = new ExRightToLeftRun[0];
			tags = new List<ExTag>();
			id = Guid.NewGuid();
			segParts = null;
		}

		/// <summary>
		/// ResetTags puts the required final segment part at the end of s.
		/// </summary>
		public static ExSegment CreateSegmentWithText( string s ) {
			ExSegment subseg = new ExSegment();
			subseg.text = s;
			subseg.ResetTags();
			return subseg;
		}


		/// <summary>
		///		Copies stuff from parameter segment where the stuff has a chance
		///		to be the same between two segments.
		/// </summary>
		/// <param name="s">This transfers the id.</param>
		public static ExSegment CreateEmptySegment( ExSegment s ) {
			ExSegment sub = new ExSegment();
			sub.copyStaticProperties(s);
			return sub;
		}
		
		/// <summary>
		/// Passing null leaves the defaults set by Init.
		/// </summary>
		private void copyStaticProperties(ExSegment s) {
			if(s == null) { return; }
			//for transmitting information when cloning
			this.Context = s.Context;
			this.Comment = s.Comment;
			this.MaxLengthChars = s.MaxLengthChars;
			this.startingws = s.startingws;
			this.endingws = s.endingws;
			this.noSplitJoinCounter = s.noSplitJoinCounter;
			this.enterForcedEnd = s.enterForcedEnd;
			this.original = s.original;
			this.Context = s.Context;


		}


		/// <summary>
		///		Clone this segment.
		/// </summary>
		/// <returns>The clone of this segment.</returns>
		public ExSegment Clone() {
			ExSegment ret = CreateEmptySegment(this);

			ret.text = text;
			if(charFormats != null) {
				ret.charFormats = (ExCharFormat[])charFormats.Clone();
			}
            ret.RTLIndication = this.RTLIndication;
            if (rightToLeftRuns != null) {
				ret.rightToLeftRuns = (ExRightToLeftRun[])rightToLeftRuns.Clone();
			}
            if(tags != null) {
				foreach(ExTag tag in tags) {
					if(tag is ExSegmentPart) {
						ret.AddTag( ((ExSegmentPart)tag).Clone() );
					} else {
						ret.AddTag( ((ExITag)tag).Clone() );
					}
				}
			}
			ret.id = this.id;
			ret.Comment = this.Comment;
            ret.MaxLengthChars = this.MaxLengthChars;
            // Insertions and Deletions are copied, and the tracked tags are rebuilt for the clone.
            ret.SetChangeTrackInfos(Insertions, Deletions);
			return ret;
		}

		/// <summary>
		/// Folds startingws and endingws back into the text, turning their indicator characters
		/// into char formats and shifting tags and formats. Leading formats go first and trailing
		/// formats last, keeping start order. On final export, rxt tags are replaced by their "val"
		/// text and gap tags are removed.
		/// </summary>
		public ExSegment GetFilterCompatibileForm( bool isFinaelExport ) {
            if(HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
			ExSegment ret = this.Clone();
			// Copies the Guid value from bytes to Id. The result equals the original Guid.
			ret.Id = new Guid( this.id.ToByteArray() );
			if(ret.StartingWS != null) {
				System.Collections.ArrayList formats = new System.Collections.ArrayList();
				string startWhiteSpace = ret.StartingWS;
				ret.FillCharFormatsFromIndicatedText( formats, ref startWhiteSpace, 0 );
				ret.StartingWS = startWhiteSpace;
				ret.text = ret.StartingWS + ret.text;
				for(int i = 0; i < ret.Tags.Count; ++i) {
					ret.Tags[i].pos += ret.StartingWS.Length;
				}				
				for(int i = 0; i < ret.CharFormats.Length; ++i) {	
					ret.CharFormats[i].Start += ret.StartingWS.Length;
				}
				ExCharFormat[] charFormats = new ExCharFormat[ formats.Count + ret.CharFormats.Length ];
				for(int i = 0; i < formats.Count; ++i) {
					charFormats[i] = (ExCharFormat)formats[i];
				}
				for(int i = 0; i < ret.CharFormats.Length; ++i) {
					charFormats[i + formats.Count] = ret.CharFormats[i];
				}
				ret.CharFormats = charFormats;
			}
			if(ret.EndingWS != null) {
				System.Collections.ArrayList formats = new System.Collections.ArrayList();
				string endingWhiteSpace = ret.EndingWS;
				ret.FillCharFormatsFromIndicatedText( formats, ref endingWhiteSpace, ret.Text.Length );
				ret.EndingWS = endingWhiteSpace;
				ret.text = ret.text + ret.EndingWS;
				// Only the final segment part moves, because the trailing whitespace is added
				// after all other tags.
				ret.Tags[ret.Tags.Count - 1].pos += ret.EndingWS.Length;
				ExCharFormat[] charFormats = new ExCharFormat[ formats.Count + ret.CharFormats.Length ];
				for(int i = 0; i < ret.CharFormats.Length; ++i) {
					charFormats[i] = ret.CharFormats[i];
				}
				for(int i = 0; i < formats.Count; ++i) {
					charFormats[i + ret.CharFormats.Length] = (ExCharFormat)formats[i];
				}
				ret.CharFormats = charFormats;
			}
			ret.endingws = "";
			ret.startingws = "";
			if( isFinaelExport ) {
				ret.SubstituteRxtTagsWithOriginalText();
				ret.RemoveGapTags();
			}
			ret.ClearTagBuffers();
			ret.Comment = this.Comment;
			ret.Context = this.Context;
			ret.MaxLengthChars = this.MaxLengthChars;
			return ret;
		}

		private void RemoveGapTags() {
            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
			for(int i = tags.Count - 1; i >= 0; --i) {
				if(tags[i] is ExITag && (tags[i] as ExITag).Name == "mq:gap") {
					tags.RemoveAt(i);
				}
			}
		}

		private void SubstituteRxtTagsWithOriginalText() {
            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
			for(int i = tags.Count - 1; i >= 0; --i) {
				if(tags[i] is ExITag) {
					ExITag itag = (tags[i] as ExITag);
					if (itag.Name == "mq:rxt" || itag.Name == "mq:rxt-req") {
						//first save the formatting
						bool b, it, u, sup, sub;
						int pos = itag.pos;
						// A tag at the text end reads the formatting of the preceding character.
						if(pos >= this.text.Length) { --pos; }
						if(pos >= 0) {
							this.GetFormattingAtPos( pos, out b, out it, out u, out sup, out sub );
						} else { 
							b = it = u = sup = sub = false;
						}
						//then get the original text of the rxt tag
						string val = "";
						foreach(ExAttr attr in itag.Attributes) {
							if(attr.Name=="val") {
								val = attr.Value;
								break;
							}
						}
						//now substitute them in
						tags.RemoveAt(i);
						this.ClearTagBuffers();
						// lastTagsBeforeIdx is i-1, so tags before the removed one keep their
						// positions and later tags move right by the inserted length. Superscript
						// and subscript are not carried over.
						this.InsertString2( itag.pos, i-1, val, b, it, u, false, false ); // it applies existing char formatting
					}
				}
			}
		}
		
		/// <summary>
		///		Clears the Text, CharFormats and RightToLeftRuns fiels, and sets
		///		ResetTags to reset Tags to a single SegmentPart at the end.
		/// </summary>
		public void Clear() {
			// ResetTags keeps a visible final part only when it was already at the new text end
			// (0). Otherwise it adds a new "dummy" part.
			this.text = String.Empty;
			this.charFormats = new ExCharFormat[0];
			this.rightToLeftRuns = new ExRightToLeftRun[0];
			this.ResetTags();
			SplitPosList = null;
		}

		/// <summary>
		///		Compares two segments by their texts, charFormat information, interactive and segmentpart tags
		///		by their content.
		/// </summary>
		public static bool EqualWithOptions( ExSegment s1, ExSegment s2, bool caseSensitive, bool withBUI, bool withSegParts, bool withITags, string language ) {
			if( language != null ) {
				string cult = LanguageData.GetLocaleCodeFromIsoCode3Letter( language );
				if(String.Compare(s1.Text, s2.Text, !caseSensitive, CultureInfo.GetCultureInfo( cult )) != 0 ) {
					return false;
				}
			} else {
				if(String.Compare(s1.Text, s2.Text, !caseSensitive) != 0 ) {
					return false;
				}				
			}
			if( withBUI && !CharFormatsEquals(s1, s2) ) {
				return false;
			}
			if( withITags && !ITagsEquals(s1, s2) ) {
				return false;
			}
			if( withSegParts && !SegmentPartsEquals(s1, s2) ) {
				return false;
			}
			return true;
		}

		/// <summary>
		///		The same as InsertString, but fixes the lastTagsBeforeIdx last tags before the filter ( into group ) logic
		/// </summary>
		public void InsertString2( int insertionpoz, int lastTagsBeforeIdx, string str, bool bold, bool italic, bool underline, bool superscript=false, bool subscript=false) {
            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
			text = text.Substring(0, insertionpoz) + str + text.Substring(insertionpoz);			
			ArrayList al = new ArrayList();
			foreach(ExCharFormat cf in CharFormats) {
				if(cf.Start < insertionpoz) {
					ExCharFormat ncf = new ExCharFormat(cf.FormatType);
					ncf.Start = cf.Start;
					ncf.Length = cf.Length;
					if(ncf.Start + ncf.Length > insertionpoz) {
						ncf.Length = insertionpoz - ncf.Start;
					}
					al.Add(ncf);
				}
			}
			if(str.Length > 0) {
				if(bold) {
					ExCharFormat ncf = new ExCharFormat( ExCharFormatType.Bold );
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
				if(italic) {
					ExCharFormat ncf = new ExCharFormat(ExCharFormatType.Italics);
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
				if(underline) {
					ExCharFormat ncf = new ExCharFormat(ExCharFormatType.Underline);
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
				if(superscript) {
					ExCharFormat ncf = new ExCharFormat(ExCharFormatType.Superscript);
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
				if(subscript) {
					ExCharFormat ncf = new ExCharFormat(ExCharFormatType.Subscript);
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
			}
			foreach(ExCharFormat cf in CharFormats) {
				if( cf.Start < insertionpoz ) {
					if( cf.Start+cf.Length > insertionpoz ) {
						ExCharFormat ncf = new ExCharFormat(cf.FormatType);
						ncf.Start = insertionpoz+str.Length;
						// This is the remainder of a format that crossed the insertion point. Its
						// length is the part after the insertion point.
						ncf.Length = cf.Start + cf.Length - insertionpoz;
						al.Add(ncf);
					}
				} else {
					ExCharFormat ncf = new ExCharFormat(cf.FormatType);
					ncf.Start = cf.Start + str.Length;
					ncf.Length = cf.Length;
					al.Add(ncf);
				}
			}
			CharFormats = (ExCharFormat[])al.ToArray(typeof(ExCharFormat));

            //modify the right-to-left indicators list
            var rightToLeftRuns = new List<ExRightToLeftRun>();
            foreach (ExRightToLeftRun rightToLeftRun in RightToLeftRuns)
            {
                if (rightToLeftRun.Start < insertionpoz)
                {
                    ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                    newRightToLeftRun.Start = rightToLeftRun.Start;
                    newRightToLeftRun.Length = rightToLeftRun.Length;
                    if (newRightToLeftRun.Start + newRightToLeftRun.Length > insertionpoz)
                    {
                        newRightToLeftRun.Length = insertionpoz - newRightToLeftRun.Start;
                    }
                    rightToLeftRuns.Add(newRightToLeftRun);
                }
            }
            foreach (ExRightToLeftRun rightToLeftRun in this.RightToLeftRuns)
            {
                if (rightToLeftRun.Start < insertionpoz)
                {
                    if (rightToLeftRun.Start + rightToLeftRun.Length > insertionpoz)
                    {
                        ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                        newRightToLeftRun.Start = insertionpoz + str.Length;
                        newRightToLeftRun.Length = rightToLeftRun.Start + rightToLeftRun.Length - insertionpoz;
                        rightToLeftRuns.Add(newRightToLeftRun);
                    }
                }
                else
                {
                    ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                    newRightToLeftRun.Start = rightToLeftRun.Start + str.Length;
                    newRightToLeftRun.Length = rightToLeftRun.Length;
                    rightToLeftRuns.Add(newRightToLeftRun);
                }
            }
            this.RightToLeftRuns = rightToLeftRuns.ToArray();

            for(int i=0; i < Tags.Count; ++i) {
				ExTag tag = Tags[i];
				if( i > lastTagsBeforeIdx ) {
					tag.pos += str.Length;
					if( tag.pos > this.text.Length )
						tag.pos = this.text.Length;
				}
			}

            CheckSegmentHealth(true);
        }
		
		/// <summary>
		///		Insert a string at a given position into a segment.
		/// </summary>
		/// <param name="insertionpoz">Position to insert string.</param>
		/// <param name="str">String to insert.</param>
		/// <param name="bold">Bold formatting flag.</param>
		/// <param name="italic">Italic formatting flag.</param>
		/// <param name="underline">Underline formatting flag.</param>
		/// <param name="superscript">Superscript formatting flag.</param>
		/// <param name="subscript">Subscript formatting flag.</param>
		public void InsertString( int insertionpoz, string str, bool bold, bool italic, bool underline, bool superscript=false, bool subscript=false) {
            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }

            text = text.Substring(0, insertionpoz) + str + text.Substring(insertionpoz);			
			ArrayList al = new ArrayList();
			foreach(ExCharFormat cf in CharFormats) {
				if(cf.Start < insertionpoz) {
					ExCharFormat ncf = new ExCharFormat(cf.FormatType);
					ncf.Start = cf.Start;
					ncf.Length = cf.Length;
					if(ncf.Start + ncf.Length > insertionpoz) {
						ncf.Length = insertionpoz - ncf.Start;
					}
					al.Add(ncf);
				}
			}
			if(str.Length > 0) {
				if(bold) {
					ExCharFormat ncf = new ExCharFormat( ExCharFormatType.Bold );
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
				if(italic) {
					ExCharFormat ncf = new ExCharFormat(ExCharFormatType.Italics);
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
				if(underline) {
					ExCharFormat ncf = new ExCharFormat(ExCharFormatType.Underline);
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
				if(superscript) {
					ExCharFormat ncf = new ExCharFormat(ExCharFormatType.Superscript);
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
				if(subscript) {
					ExCharFormat ncf = new ExCharFormat(ExCharFormatType.Subscript);
					ncf.Start = insertionpoz;
					ncf.Length = str.Length;
					al.Add(ncf);
				}
			}
			foreach(ExCharFormat cf in CharFormats) {
				if( cf.Start < insertionpoz ) {
					if( cf.Start+cf.Length > insertionpoz ) {
						ExCharFormat ncf = new ExCharFormat(cf.FormatType);
						ncf.Start = insertionpoz+str.Length;
						ncf.Length = cf.Start + cf.Length - insertionpoz;
						al.Add(ncf);
					}
				} else {
					ExCharFormat ncf = new ExCharFormat(cf.FormatType);
					ncf.Start = cf.Start + str.Length;
					ncf.Length = cf.Length;
					al.Add(ncf);
				}
			}
			CharFormats = (ExCharFormat[])al.ToArray(typeof(ExCharFormat));

            //modify the right-to-left indicators list
            var rightToLeftRuns = new List<ExRightToLeftRun>();
            foreach (ExRightToLeftRun rightToLeftRun in RightToLeftRuns)
            {
                if (rightToLeftRun.Start < insertionpoz)
                {
                    ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                    newRightToLeftRun.Start = rightToLeftRun.Start;
                    newRightToLeftRun.Length = rightToLeftRun.Length;
                    if (newRightToLeftRun.Start + newRightToLeftRun.Length > insertionpoz)
                    {
                        newRightToLeftRun.Length = insertionpoz - newRightToLeftRun.Start;
                    }
                    rightToLeftRuns.Add(newRightToLeftRun);
                }
            }
            foreach (ExRightToLeftRun rightToLeftRun in this.RightToLeftRuns)
            {
                if (rightToLeftRun.Start < insertionpoz)
                {
                    if (rightToLeftRun.Start + rightToLeftRun.Length > insertionpoz)
                    {
                        ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                        newRightToLeftRun.Start = insertionpoz + str.Length;
                        newRightToLeftRun.Length = rightToLeftRun.Start + rightToLeftRun.Length - insertionpoz;
                        rightToLeftRuns.Add(newRightToLeftRun);
                    }
                }
                else
                {
                    ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                    newRightToLeftRun.Start = rightToLeftRun.Start + str.Length;
                    newRightToLeftRun.Length = rightToLeftRun.Length;
                    rightToLeftRuns.Add(newRightToLeftRun);
                }
            }
            this.RightToLeftRuns = rightToLeftRuns.ToArray();

            // Tags at the insertion point move after the new text. No tags are dropped.
            foreach(ExTag tag in Tags) {
				if(tag.pos >= insertionpoz) {
					tag.pos += str.Length;
					if( tag.pos > this.text.Length )
						tag.pos = this.text.Length;
				}
			}
		}
		
		/// <summary>
		///		Remove part of the segment. 
		/// </summary>
		/// <param name="start">Where the remove starts.</param>
		/// <param name="len">How long the remove should be.</param>
		public void RemoveString(int start, int len) {
            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
			// A format removed completely is dropped. One crossing the span is shortened by the
			// overlap, and later ones move back by len. Example: format [2,10) minus span [4,7)
			// becomes [2,7).
			text = text.Substring(0, start) + text.Substring(start+len);

			ArrayList al = new ArrayList();
			foreach(ExCharFormat cf in CharFormats) {
				if(cf.Start < start) {
					ExCharFormat ncf = new ExCharFormat(cf.FormatType);
					ncf.Start = cf.Start;
					ncf.Length = cf.Length;
					if(ncf.Start + ncf.Length > start) {
						if(ncf.Start + ncf.Length > start + len) {
							ncf.Length -= len;
						} else {
							ncf.Length = start - ncf.Start;
						}
					}
					al.Add(ncf);
				} else if(cf.Start < start + len) {
					if(cf.Start + cf.Length > start + len) {
						ExCharFormat ncf = new ExCharFormat(cf.FormatType);
						ncf.Start = start;
						ncf.Length = cf.Start + cf.Length - len - start;
						al.Add(ncf);
					}	
				} else {
					ExCharFormat ncf = new ExCharFormat(cf.FormatType);
					ncf.Start = cf.Start - len;
					ncf.Length = cf.Length;
					al.Add(ncf);
				}
			}
			CharFormats = (ExCharFormat[])al.ToArray(typeof(ExCharFormat));
			NormalizeCharFormats();

            //modify the right-to-left indicators list
            var rightToLeftRuns = new List<ExRightToLeftRun>();
            foreach (ExRightToLeftRun rightToLeftRun in RightToLeftRuns)
            {
                if (rightToLeftRun.Start < start)
                {
                    ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                    newRightToLeftRun.Start = rightToLeftRun.Start;
                    newRightToLeftRun.Length = rightToLeftRun.Length;
                    if (newRightToLeftRun.Start + newRightToLeftRun.Length > start)
                    {
                        if (newRightToLeftRun.Start + newRightToLeftRun.Length > start + len)
                        {
                            newRightToLeftRun.Length -= len;
                        }
                        else
                        {
                            newRightToLeftRun.Length = start - newRightToLeftRun.Start;
                        }
                    }
                    rightToLeftRuns.Add(newRightToLeftRun);
                }
                else if (rightToLeftRun.Start < start + len)
                {
                    if (rightToLeftRun.Start + rightToLeftRun.Length > start + len)
                    {
                        ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                        newRightToLeftRun.Start = start;
                        newRightToLeftRun.Length = rightToLeftRun.Start + rightToLeftRun.Length - len - start;
                        rightToLeftRuns.Add(newRightToLeftRun);
                    }
                }
                else
                {
                    ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
                    newRightToLeftRun.Start = rightToLeftRun.Start - len;
                    newRightToLeftRun.Length = rightToLeftRun.Length;
                    rightToLeftRuns.Add(newRightToLeftRun);
                }
            }
            this.RightToLeftRuns = rightToLeftRuns.ToArray();

			bool invalidateTags = false;
			foreach(ExTag tag in Tags) {
				// A tag exactly at start is kept in place. Tags strictly inside (start, start+len)
				// are marked -1 and dropped by rebuildTags, and later tags shift back by len.
				if(tag.pos > start) {
					if(tag.pos < start + len) {
						//rebuild the tags.
						tag.pos = -1;
						invalidateTags = true;
					} else {
						tag.pos -= len;
					}
				}
			}
			if(invalidateTags) {
				this.rebuildTags();
			}
		}

		private void rebuildTags() {
			List<ExTag> newTags = new List<ExTag>( tags.Count );
			foreach(ExTag tag in tags) {
				if(tag.pos >= 0) {
					newTags.Add(tag);
				}
			}
			tags = newTags;
			this.ClearTagBuffers();
		}

		/// <summary>
		///		Remove part of the segment.
		/// </summary>
		/// <param name="start">The place where the block should be removed. In the segment.</param>
		/// <param name="len">How long the part of the segment should be removed.</param>
		/// <param name="dontRemoveTags">True if the tags should be kept.</param>
		public void RemoveString(int start, int len, bool dontRemoveTags, bool ignoreTagsCompletely = false) {
			if(!dontRemoveTags && !ignoreTagsCompletely) {
				this.RemoveString(start, len); //overload with dontRemoveTags == false
				return;
			}

			text = text.Substring(0, start) + text.Substring(start+len);

			ArrayList al = new ArrayList();
			foreach(ExCharFormat cf in CharFormats) {
				if(cf.Start < start) {
					ExCharFormat ncf = new ExCharFormat(cf.FormatType);
					ncf.Start = cf.Start;
					ncf.Length = cf.Length;
					if(ncf.Start + ncf.Length > start) {
						if(ncf.Start + ncf.Length > start + len) {
							ncf.Length -= len;
						} else {
							ncf.Length = start - ncf.Start;
						}
					}
					al.Add(ncf);
				} else if(cf.Start < start + len) {
					if(cf.Start + cf.Length > start + len) {
						ExCharFormat ncf = new ExCharFormat(cf.FormatType);
						ncf.Start = start;
						ncf.Length = cf.Start + cf.Length - len - start;
						al.Add(ncf);
					}	
				} else {
					ExCharFormat ncf = new ExCharFormat(cf.FormatType);
					ncf.Start = cf.Start - len;
					ncf.Length = cf.Length;
					al.Add(ncf);
				}
			}
			CharFormats = (ExCharFormat[])al.ToArray(typeof(ExCharFormat));
			NormalizeCharFormats();

            var rightToLeftRuns = new List<ExRightToLeftRun>();
            foreach(ExRightToLeftRun rightToLeftRun in RightToLeftRuns)
            {
                if(rightToLeftRun.Start < start)
                {
					ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
					newRightToLeftRun.Start = rightToLeftRun.Start;
					newRightToLeftRun.Length = rightToLeftRun.Length;
					if(newRightToLeftRun.Start + newRightToLeftRun.Length > start)
                    {
						if(newRightToLeftRun.Start + newRightToLeftRun.Length > start + len)
                        {
							newRightToLeftRun.Length -= len;
                        } else
                        {
							newRightToLeftRun.Length = start - newRightToLeftRun.Start;
                        }
                    }
					rightToLeftRuns.Add(newRightToLeftRun);
                } else if(rightToLeftRun.Start < start + len)
                {
                    if(rightToLeftRun.Start + rightToLeftRun.Length > start + len)
                    {
						ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
						newRightToLeftRun.Start = start;
						newRightToLeftRun.Length = rightToLeftRun.Start + rightToLeftRun.Length - len - start;
						rightToLeftRuns.Add(newRightToLeftRun);
					}
                } else
                {
					ExRightToLeftRun newRightToLeftRun = new ExRightToLeftRun();
					newRightToLeftRun.Start = rightToLeftRun.Start - len;
					newRightToLeftRun.Length = rightToLeftRun.Length;
					rightToLeftRuns.Add(newRightToLeftRun);
				}
            }
			this.rightToLeftRuns = rightToLeftRuns.ToArray();

			// The change-tracking guard comes after the early return, so ResolveTrackChanges can
			// use the ignoreTagsCompletely path while ranges are still set.
			if(ignoreTagsCompletely) { return; }

            if(HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }

			//rebuild tags needing 'rebuildTags()' call
			bool dirty = false;
			foreach(ExTag tag in Tags) {
				if(tag.pos > start) {
					if(tag.pos < start + len) {
						//rebuild the tags.
						tag.pos = -1;
						dirty = true;
					} else {
						tag.pos -= len;
					}
				}
			}
			if(dirty) {
				throw new ArgumentException("Tags need to be rebuilt for segment in RemoveString");
			}
            CheckSegmentHealth(true);
        }
	#region merging options
		/// <summary>
		///		Add segment to the end of this segment.
		/// </summary>
		/// <param name="secondSegment">The segment that should be merged into this.</param>
		/// <returns>The number of invisible segment parts in this instance before merging.</returns>
		public int AddSegment(ExSegment secondSegment, bool removeInvisibleTags) {

            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
			int numOfTagsBeforeMerge = Tags.Count;
			
			if(endingws != null) {
				ArrayList formats = new ArrayList();
				FillCharFormatsFromIndicatedText(formats, ref endingws, text.Length );
				text += endingws;
				ExCharFormat[] charFormats = new ExCharFormat[ formats.Count + this.charFormats.Length ];
				for(int i = 0; i < this.charFormats.Length; ++i) {
					charFormats[i] = this.charFormats[i];
				}
				for(int i = 0; i < formats.Count; ++i) {
					charFormats[i + this.charFormats.Length] = (ExCharFormat)formats[i];
				}
				this.charFormats = charFormats;
				tags[tags.Count - 1].pos += endingws.Length;
			}			
			
			if( secondSegment.startingws != null ) {
				ArrayList formats = new ArrayList();
				string startWhiteSpace = secondSegment.startingws;
				FillCharFormatsFromIndicatedText( formats, ref startWhiteSpace, 0 );
				secondSegment.startingws = startWhiteSpace;
				secondSegment.text = startWhiteSpace + secondSegment.text;
				if(secondSegment.tags != null) {
					for(int i = 0; i < secondSegment.tags.Count; ++i) {
						secondSegment.tags[i].pos += startWhiteSpace.Length;
					}
				}
				secondSegment.itags = null;
				secondSegment.segParts = null;
				if(secondSegment.charFormats != null) {
					for(int i = 0; i < secondSegment.charFormats.Length; ++i) {	
						secondSegment.charFormats[i].Start += startWhiteSpace.Length;
					}
				}
				if( secondSegment.SplitPosList != null ) {
					for(int i = 0; i < secondSegment.SplitPosList.Count; ++i ) {
						secondSegment.SplitPosList[i] = (int)secondSegment.SplitPosList[i] + startWhiteSpace.Length;
					}
				}
				ExCharFormat[] charFormats = new ExCharFormat[ formats.Count + secondSegment.charFormats.Length ];
				for(int i = 0; i < formats.Count; ++i) {
					charFormats[i] = (ExCharFormat)formats[i];
				}
				for(int i = 0; i < secondSegment.charFormats.Length; ++i) {
					charFormats[i + formats.Count] = secondSegment.charFormats[i];
				}
				secondSegment.charFormats = charFormats;
			}
			this.original = null;
			int thisTextLength = Text.Length;
			this.text += secondSegment.Text;
			if( SplitPosList == null ) {
				SplitPosList = new ArrayList();
			}
			int seglen = thisTextLength;
			SplitPosList.Add( seglen ); //for SelectRange (segment navigation)
			if( secondSegment.SplitPosList != null ) {
				foreach(int pos in secondSegment.SplitPosList) {
					SplitPosList.Add(seglen + pos);
				}
			}
			int secNonFormattingTextLength = secondSegment.Text.Length;
			// Tags of the second segment are appended after this segment's final segment part.
			// With removeInvisibleTags set, invisible parts are removed unless it is the last tag
			// at the end. Otherwise, the old final part stays as an invisible tag in the middle.
			foreach(ExTag tag in secondSegment.tags) {
				if(tag.pos > secNonFormattingTextLength) {
					throw new IndexOutOfRangeException("SegHealth (03) [AddSegment]: Tag position out of segment text");
				}
				tag.pos += seglen;
				AddTag(tag);
			}
			if(this.CharFormats != null && secondSegment.CharFormats != null) {
				ArrayList formats = new ArrayList();
				for( int i = 0; i < this.CharFormats.Length; ++i ) {
					formats.Add( this.CharFormats[i] );
				}
				for(int i = 0; i < secondSegment.CharFormats.Length; ++i ) {
					ExCharFormat cf = secondSegment.CharFormats[i];
					cf.Start += seglen;
					formats.Add( cf );
				} 
				ExCharFormat[] charFormats = new ExCharFormat[ formats.Count ];
				formats.CopyTo(charFormats, 0);
				this.CharFormats = charFormats;
			}

			if(this.RightToLeftRuns != null && secondSegment.RightToLeftRuns != null)
            {
                List<ExRightToLeftRun> rightToLeftRunList = new List<ExRightToLeftRun>();
                rightToLeftRunList.AddRange(this.RightToLeftRuns);
                for(int i=0; i < secondSegment.RightToLeftRuns.Length; ++i)
                {
                    ExRightToLeftRun rightToLeftRun = secondSegment.RightToLeftRuns[i];
                    rightToLeftRun.Start += seglen;
                    rightToLeftRunList.Add(rightToLeftRun);
                }
                this.RightToLeftRuns = rightToLeftRunList.ToArray();
            }
			endingws = secondSegment.endingws;
			int numberOfInvisibleTags = 0;
			if( removeInvisibleTags ) {
				ExTag[] tgs = tags.ToArray();
				List<ExTag> keepTags = new List<ExTag>();
				for(int i = 0; i != tgs.Length; ++i) {
					if(tgs[i] is ExITag ) {
						keepTags.Add(tgs[i]);
					} else if(tgs[i] is ExSegmentPart) {
						ExSegmentPart tg = tgs[i] as ExSegmentPart;
						if(tg.HasFollowingObject) {
							keepTags.Add(tg);
						} else if(tg.pos == Text.Length && i == tgs.Length - 1) {
							keepTags.Add(tg);
						} else if( i < numOfTagsBeforeMerge ) {
							++numberOfInvisibleTags;
						}
					} else {
						throw new InvalidOperationException("Unknown tag type");
					}
				}
				Tags = keepTags;
			}
			this.CheckSegmentHealth( removeInvisibleTags );
			return numberOfInvisibleTags;
		}
	#endregion //merging options


		/// <summary>
		///		This method is for debugging purpose.
		///		It checks for the validity of this object or for integrity errors.
		///		If something fails, it throws an exception.
		/// </summary>
		public void CheckSegmentHealth(bool checkInvisibleSegParts)
		{
			ExTag lasttag = tags[0];
			foreach(ExTag tag in tags) {
				if(tag.pos < 0 || tag.pos > text.Length) {
					throw new IndexOutOfRangeException("SegHealth (50): Tag outside segment text");
				}
				if(tag.pos < lasttag.pos) {
					throw new IndexOutOfRangeException("SegHealth (51): Tag ordering: tag before last seen tag");
				}
				if(tag is ExSegmentPart) {
					if(( tag as ExSegmentPart ).PartID.ToLower() == "none" ) {
						throw new ArgumentException("SegHealth (60): A SegmentPart cannot have its initial ID \"none\" in a segment.");
					}
					// With the flag set, an invisible segment part is allowed only as the final
					// tag at the text end.
					if(!((ExSegmentPart)tag).HasFollowingObject && checkInvisibleSegParts && (tag.pos != text.Length || tag != tags[tags.Count-1])) {
						throw new IndexOutOfRangeException("SegHealth (57): Invisible segpart only allowed as last tag in segment");
					}
				}
				lasttag = tag;
			}
			if(!(lasttag is ExSegmentPart)) {
				throw new IndexOutOfRangeException("SegHealth (52): Last tag is not a SegmentPart");
			}
			if(lasttag.pos != text.Length) {
				throw new IndexOutOfRangeException("SegHealth (53): Final segment part is not at end of segment text");
			}
			if(charFormats.Length > 0) {
				ExCharFormat lastcf = charFormats[0];
				foreach(ExCharFormat cf in charFormats) {
					if(cf.Start < 0 || cf.Start+cf.Length > text.Length || cf.Length == 0) {
						throw new IndexOutOfRangeException("SegHealth (54): CharFormat start or end outside segment text, or zero length");
					} else if(cf.Start < lastcf.Start) {
						throw new IndexOutOfRangeException("SegHealth (55): CharFormat ordering: range starts before last seen range");
					}
					lastcf = cf;
				}
			}
            if(this.rightToLeftRuns.Length > 0)
            {
                ExRightToLeftRun lastRightToLeftRun = rightToLeftRuns[0];
                foreach(ExRightToLeftRun rightToLeftRun in rightToLeftRuns)
                {
                    if (rightToLeftRun.Start < 0 || rightToLeftRun.Start + rightToLeftRun.Length > text.Length || rightToLeftRun.Length == 0)
                    {
						throw new IndexOutOfRangeException("SegHealth (56): RightToLeftRun start or end outside segment text, or zero length");
					} else if(rightToLeftRun.Start < lastRightToLeftRun.Start)
                    {
						throw new IndexOutOfRangeException("SegHealth (57): RightToLeftRun ordering: range starts before last seen range");
					}
					lastRightToLeftRun = rightToLeftRun;
                }
            }
		}

		/// <summary>
		///		According to http://unicode.org/reports/tr15/:
		/// </summary>
		public void NormalizeJamoCharacters() {
            if (HasChangeTrackInfo)
            {
                throw new Exception("This method is not supported yet on change tracked segments");
            }
            for (int i = 0; i < tags.Count; ++i) {
				this.normalizeJamoCharacters(((i > 0) ? (tags[i - 1].pos) : (0)), tags[i].pos);
			}
		}

		/// <summary>
		/// Composes Hangul jamo within one tag-delimited span [stpos, endpos): an L+V pair becomes
		/// an LV syllable, and an LV syllable followed by a T jamo becomes an LVT syllable. Each
		/// merge shortens the text by one, so endpos and i step back to re-examine the new syllable
		/// against the next character.
		/// </summary>
		private void normalizeJamoCharacters(int stpos, int endpos) {
			if(stpos == endpos) {
				return;
			}
			char prev = text[stpos];
			for(int i = stpos + 1; i < endpos; ++i) {
				char current = text[i];
				//1. try lteration
				int lindex = prev - LBase;
				if(0 <= lindex && lindex < LCount) {
					int vindex = current - VBase;
					if(0 <= vindex && vindex < VCount) {
						// Worked number: L index 0 with V index 0 gives SBase + 0 = 0xAC00; L
						// index 1 with V index 0 gives 0xAC00 + 21*28 = 0xAC24.
						prev = (char)(SBase + (lindex * VCount + vindex) * TCount);
						this.text = this.text.Remove(i-1,1);
						this.text = this.text.Insert(i-1,prev.ToString());
						// The replaced character sits at i-1; RemoveString drops the absorbed jamo
						// at i and shifts char formats, right-to-left runs and tags by one.
						this.RemoveString(i, 1);
						--endpos;
						--i; 
						continue;
					}
				}
				//2. try lteration
				int sindex = prev - SBase;
				// Only syllables with no trailing consonant (sindex divisible by TCount) can
				// absorb a T jamo. tindex 0 is excluded because TBase itself is not a trailing
				// consonant.
				if(0 <= sindex && sindex < SCount && (sindex % TCount == 0) ) {
					int tindex = current - TBase;
					if(0 < tindex && tindex < TCount) {
						prev = (char)(prev + tindex);
						this.text = this.text.Remove(i-1,1);
						this.text = this.text.Insert(i-1,prev.ToString());
						this.RemoveString(i, 1);
						--endpos;
						--i;
						continue;
					}
				}
				
				prev = current;
			}
		}

		private List<ExTag> tagsChangeTracked;
		[NonSerialized]
		private RentaZo.CoreStructures.ChangeTrackRange[] insertions = EmptyTrackChangeRangeArray;
		[NonSerialized]
		private RentaZo.CoreStructures.ChangeTrackRange[] deletions = EmptyTrackChangeRangeArray;

        public static readonly ChangeTrackRange[] EmptyTrackChangeRangeArray = new ChangeTrackRange[0];

		public RentaZo.CoreStructures.ChangeTrackRange[] Insertions { get { return this.insertions; } private set { this.insertions = value; } }
		public RentaZo.CoreStructures.ChangeTrackRange[] Deletions { get { return this.deletions; } private set { this.deletions = value; } }

		/// <summary>
		/// True when either list is non-null and non-empty. Most editing methods throw while this
		/// is true.
		/// </summary>
		public bool HasChangeTrackInfo { get { return (this.Insertions != null && this.Insertions.Length > 0) || (this.Deletions != null && this.Deletions.Length > 0); } }

        public void SetChangeTrackInfos(RentaZo.CoreStructures.ChangeTrackRange[] insertions, RentaZo.CoreStructures.ChangeTrackRange[] deletions) {
			// The arrays are copied, so later changes to the caller's arrays do not affect this
			// segment. Null is kept as null.
			this.Insertions = insertions == null ? null : new List<ChangeTrackRange>(insertions).ToArray();
			this.Deletions = deletions == null ? null : new List<ChangeTrackRange>(deletions).ToArray();

			this.BuildChangeTrackedTags();
		}

		public void AcceptTrackChanges(ExTranslationSegmentStatus status) {
			this.ResolveTrackChanges(true, status);
		}

		/// <summary>
		/// Passes false so ResolveTrackChanges removes the insertions instead of the deletions.
		/// </summary>
		public void RejectTrackChanges(ExTranslationSegmentStatus status) {
			this.ResolveTrackChanges(false, status);
		}

		/// <summary>
		/// Accepting removes deletions and rejecting removes insertions. The ranges are processed
		/// from last to first, so positions of ranges not yet handled are not shifted by earlier
		/// removals. Both range lists are emptied at the end, even when there is nothing to remove.
		/// </summary>
		public void ResolveTrackChanges(bool isAccept, ExTranslationSegmentStatus status) {
			ChangeTrackRange[] ranges = isAccept ? this.Deletions : this.Insertions; //the other way around for the rejecting case
			//the ranges are in ascending order of the Start tracked position => resolve backwards!!!

			if(ranges.Length == 0) {
				//we can save some CPU time...
				this.Insertions = EmptyTrackChangeRangeArray;
				this.Deletions = EmptyTrackChangeRangeArray;
				return;
			}

			this.BuildChangeTrackedTags(); //we need the tags in tracked position

			for(int i = ranges.Length - 1; i >= 0; --i) {
				RentaZo.CoreStructures.ChangeTrackRange range = ranges[i];

				//get the resulting text
				string textWithTags = this.TextWithTags;
				
				//get the real text-position (non-tagged, with formatting)
				int startReal = this.changeTrackedPos2ChangeTrackedPlainPos(textWithTags, range.Start.Value);
				int endReal = this.changeTrackedPos2ChangeTrackedPlainPos(textWithTags, range.Range.End.Value);

				//modify the segment
				this.RemoveString(startReal, endReal - startReal, true, true);
				if(status != null)
					status.AdjustCommentsAfterRemovedTrackedChangedData(startReal, endReal);


				//remove the text from the text with tags
				textWithTags = textWithTags.Remove(range.Start.Value, range.Range.End.Value - range.Start.Value);
				//manipulate the tags

				bool invalidateTags = this.removeAndShiftTags(textWithTags, range);

				if(invalidateTags)
					this.rebuildTags();

				this.CheckSegmentHealth( false );
			}

			this.Insertions = EmptyTrackChangeRangeArray;
			this.Deletions = EmptyTrackChangeRangeArray;
		}

		/// <summary>
		/// Each tag occupies one glyph in the tracked coordinate space, so the n-th tag (from 0) is
		/// shifted by n. Example: tags at plain positions 3 and 3 become 3 and 4. The tags are
		/// cloned, so Tags itself is unchanged.
		/// </summary>
		public void BuildChangeTrackedTags() {
			this.tagsChangeTracked = new List<ExTag>();
			int shift = 0;
			foreach(ExTag tag in this.Tags) {
				if(tag is ExITag) {
                    ExITag itag = (tag as ExITag).Clone();
					itag.pos += shift++;
					this.tagsChangeTracked.Add(itag);

				} else if(tag is ExSegmentPart) {
					ExSegmentPart itag = (tag as ExSegmentPart).Clone();
					itag.pos += shift++;
					this.tagsChangeTracked.Add(itag);

				} else {
					throw new Exception("This type of tag is not handled.");
				}
			}
		}

		/// <summary>
		/// Tag indexes in tagsChangeTracked are assumed to line up with Tags, and the same i
		/// addresses both lists. ITags inside [Start, End) are marked -1 in Tags so rebuildTags can
		/// drop them afterwards. Tags at or after Start are shifted back by the range length in
		/// tracked coordinates, then mapped to plain positions.
		/// </summary>
		private bool removeAndShiftTags(string textWithTags, ChangeTrackRange range) {
			bool invalidateTags = false;

			List<int> toRemoveList = new List<int>();
			for(int i = 0; i < tagsChangeTracked.Count; i++) {
				ExTag tag = tagsChangeTracked[i];
				if(tag is ExITag && tag.pos >= range.Start.Value && tag.pos < range.Range.End.Value) {
					//remove tags in the range!
					this.Tags[i].pos = -1;
					toRemoveList.Add(i);

					//cannot safely call 'rebuildTags' previously, it would corrupt the enumeration
					invalidateTags = true;
					continue;

				} else if(tag.pos >= range.Start.Value) {
					//shift the tags after the removed range
					tag.pos = tag.pos - range.Length;
					this.Tags[i].pos = this.changeTrackedPos2ChangeTrackedPlainPos(textWithTags, tag.pos);
				}
			}

			// Removes from the highest index down, so the earlier indexes in toRemoveList stay
			// valid.
			for(int i = toRemoveList.Count - 1; i >= 0; --i) {
				this.tagsChangeTracked.RemoveAt(toRemoveList[i]);
			}

			return invalidateTags;
		}

		/// <summary>
		///		Translates the change-tracked textual position into position corresponding in 
		///		the change tracked segment only (the last segment).
		///		It just filters out the tags. Note that the parameter should be given for the last segment.
		/// </summary>
		/// <param name="pos">The position in the segment with all the segments stuck together (and the change-track info is also overlayed)</param>
		/// <returns>The text position in the last segment (with the change-tracked info).</returns>
		private int changeTrackedPos2ChangeTrackedPlainPos(string textWithTags, int pos) {
			int result = 0;
			for(int i = 0; i < textWithTags.Length; ++i) {
				if(i >= pos) {
					return result;
				}
				char c = textWithTags[i];
				if(c == '▸' || c == '◂' || c == '◆' || c == '◉' ) {
					//the tags are not so straigtforward, because there might be segment part tags for the next segments, or itag at the beginning of the string!
					if(this.tagsChangeTracked.Any(tag => tag.pos == i)) {
						continue; //for the next segments' tags
					}
				}
				++result;
			}
			return result;
		}

        public void AcceptTrackedChangesForHlnkTags() {
            this.DropTagsFromDeletions(new List<string>() { "hlnk" });
            this.splitInsertionsAroundTags(new List<string>() { "hlnk" });
        }

        /// <summary>
        /// Run after DropTagsFromDeletions in AcceptTrackedChangesForHlnkTags, so it works on the
        /// tracked tags rebuilt by SetChangeTrackInfos.
        /// </summary>
        private void splitInsertionsAroundTags(List<string> tagNameList) {
            if(HasChangeTrackInfo &&
                this.ITags
                .Any(tag=>tagNameList.Contains(tag.Name))) {
                List<ChangeTrackRange> adjustedInsertions = new List<ChangeTrackRange>();
                foreach (ChangeTrackRange insertion in this.Insertions) {
                    List<int> tagPositionsContainedByTrackRange = gatherTagPositionsContainedByTrackedChange(tagsChangeTracked, insertion, tagNameList, new HashSet<int>());
                    splitUpAndAddInsertionToNewList(insertion, tagPositionsContainedByTrackRange, adjustedInsertions);
                }
                this.SetChangeTrackInfos(adjustedInsertions.ToArray(), this.Deletions);
            }
        }

        /// <summary>
        /// Cuts an insertion into pieces that leave out each contained tag glyph. Example:
        /// insertion [2,10) with tags at 5 and 6 gives [2,5) and [7,10). Empty pieces are not
        /// added.
        /// </summary>
        private static void splitUpAndAddInsertionToNewList(ChangeTrackRange insertion, List<int> tagPositionsContainedByTrackRange, List<ChangeTrackRange> adjustedInsertions) {
            if (tagPositionsContainedByTrackRange.Count > 0)
            {
                int insertionTrackStart = insertion.Range.Start.Value;
                foreach (int tagPos in tagPositionsContainedByTrackRange)
                {
                    if (tagPos > insertionTrackStart)
                    {
                        adjustedInsertions.Add(new ChangeTrackRange(new CharIndex(insertionTrackStart), tagPos - insertionTrackStart, insertion.Author, insertion.TimeStamp));
                    }
                    insertionTrackStart = tagPos + 1;
                }
                if (insertion.Range.End.Value > insertionTrackStart)
                {
                    adjustedInsertions.Add(new ChangeTrackRange(new CharIndex(insertionTrackStart), insertion.Range.End.Value - insertionTrackStart, insertion.Author, insertion.TimeStamp));
                }
            } else
            {
                adjustedInsertions.Add(insertion);
            }
        }

        /// <summary>
        /// Runs only when change tracking is present and at least one ITag has a listed name. The
        /// insertions are shifted by the tag glyphs removed from the deletions.
        /// </summary>
        public void DropTagsFromDeletions(List<string> tagNameList) {
            if (HasChangeTrackInfo &&
                this.ITags
                .Any(tag=>tagNameList.Contains(tag.Name)))
            {
                HashSet<int> removedTagPositions = new HashSet<int>();
                List<ChangeTrackRange> adjustedDeletions = new List<ChangeTrackRange>();
                foreach (ChangeTrackRange deletion in this.Deletions)
                {
                    List<int> tagPositionsContainedByTrackRange = gatherTagPositionsContainedByTrackedChange(tagsChangeTracked, deletion, tagNameList, removedTagPositions);
                    modifyAndAddDeletionToNewList(deletion, tagPositionsContainedByTrackRange, removedTagPositions, adjustedDeletions);
                }
                this.SetChangeTrackInfos(updateTrackedChangesBasedOnRemovedTagPosition(removedTagPositions, this.Insertions), adjustedDeletions.ToArray());
            }
        }

        /// <summary>
        /// The deletion's start first moves back by the number of tag glyphs already removed before
        /// it. Each contained tag then shortens it by one, and offset tracks glyphs removed earlier
        /// inside this same deletion. A deletion reduced to length 0 is dropped.
        /// </summary>
        private void modifyAndAddDeletionToNewList(ChangeTrackRange deletion, List<int> tagPositionsContainedByTrackRange, HashSet<int> removedTagPositions, List<ChangeTrackRange> adjustedDeletions) {
            ChangeTrackRange modifiedDeletion = new ChangeTrackRange(deletion.Start - removedTagPositions.Count(pos=>pos < deletion.Start.Value), deletion.Length, deletion.Author, deletion.TimeStamp);
            if (tagPositionsContainedByTrackRange.Count > 0)
            {
                int offset = 0;
                foreach (int tagPos in tagPositionsContainedByTrackRange)
                {
                    modifiedDeletion = new ChangeTrackRange(modifiedDeletion.Start, modifiedDeletion.Length-1, modifiedDeletion.Author, modifiedDeletion.TimeStamp);
                    // A throwaway range of length 1 is built only to locate the single tag glyph
                    // for removeAndShiftTags. Its author and timestamp are not used there.
                    string trackedText = this.TextWithTags.Remove(tagPos - offset, 1);
                    bool invalidateTags = removeAndShiftTags(trackedText, new ChangeTrackRange(new CharIndex(tagPos - offset), 1, "", TimeStamp.UtcNow));
                    if (invalidateTags)
                    {
                        this.rebuildTags();
                        ++offset;
                        removedTagPositions.Add(tagPos);
                    }
                }
                if (modifiedDeletion.Length > 0)
                {
                    adjustedDeletions.Add(modifiedDeletion);
                }
            } else
            {
                adjustedDeletions.Add(modifiedDeletion);
            }
        }

        /// <summary>
        /// Moves each range back by the count of removed tag glyphs before its start. Lengths are
        /// kept.
        /// </summary>
        private static ChangeTrackRange[] updateTrackedChangesBasedOnRemovedTagPosition(HashSet<int> removedTagPositions, ChangeTrackRange[] trackedChangeList) {
            List<ChangeTrackRange> adjustedList = new List<ChangeTrackRange>();
            foreach (ChangeTrackRange trackedChange in trackedChangeList)
            {
                adjustedList.Add(new ChangeTrackRange(trackedChange.Start - removedTagPositions.Count(pos=> pos < trackedChange.Start.Value), trackedChange.Length, trackedChange.Author, trackedChange.TimeStamp));
            }
            return adjustedList.ToArray();
        }

        private static List<int> gatherTagPositionsContainedByTrackedChange(List<ExTag> tags, ChangeTrackRange trackedChange, List<string> tagNameList, HashSet<int> removedTagPositions) {
            List<int> tagPositionsContainedByTrackRange = new List<int>();
            // Tag positions are compared after subtracting the glyphs removed before this change,
            // because tagsChangeTracked already reflects those removals.
            int removedBeforeTrackedChange = removedTagPositions.Count(pos=> pos < trackedChange.Start.Value);
            foreach (ExTag tag in tags
                .Where(tag => trackedChange.Range.Start.Value - removedBeforeTrackedChange <= tag.pos && trackedChange.Range.End.Value - removedBeforeTrackedChange > tag.pos
                              && tag is ExITag && tagNameList.Contains((tag as ExITag).Name))) {
                tagPositionsContainedByTrackRange.Add(tag.pos);
            }

            return tagPositionsContainedByTrackRange;
        }


        public void AcceptTrackedChangesForStructuralTags() {
            this.dropStructuralTagsFromDeletions();
            this.splitInsertionsAroundStructuralTags();
        }

        /// <summary>
        /// removedTagPositions is filled by modifyAndAddDeletionToNewList and then used to shift
        /// the insertions.
        /// </summary>
        private void dropStructuralTagsFromDeletions() {
            if (HasChangeTrackInfo &&
                this.SegmentParts.Count() > 0)
            {
                HashSet<int> removedTagPositions = new HashSet<int>();
                List<ChangeTrackRange> adjustedDeletions = new List<ChangeTrackRange>();
                foreach (ChangeTrackRange deletion in this.Deletions)
                {
                    List<int> tagPositionsContainedByTrackRange = gatherStructuralTagPositionsContainedByTrackedChange(tagsChangeTracked, deletion);
                    modifyAndAddDeletionToNewList(deletion, tagPositionsContainedByTrackRange, removedTagPositions, adjustedDeletions);
                }
                this.SetChangeTrackInfos(updateTrackedChangesBasedOnRemovedTagPosition(removedTagPositions, this.Insertions), adjustedDeletions.ToArray());
            }
        }

        private void splitInsertionsAroundStructuralTags() {
            if (HasChangeTrackInfo &&
                this.SegmentParts.Count() > 0)
            {
                List<ChangeTrackRange> adjustedInsertions = new List<ChangeTrackRange>();
                foreach (ChangeTrackRange insertion in this.Insertions)
                {
                    List<int> tagPositionsContainedByTrackRange = gatherStructuralTagPositionsContainedByTrackedChange(tagsChangeTracked, insertion);
                    if (tagPositionsContainedByTrackRange.Count > 0)
                    {
                        int insertionTrackStart = insertion.Range.Start.Value;
                        foreach (int tagPos in tagPositionsContainedByTrackRange)
                        {
                            if (tagPos > insertionTrackStart)
                            {
                                adjustedInsertions.Add(new ChangeTrackRange(new CharIndex(insertionTrackStart), tagPos - insertionTrackStart, insertion.Author, insertion.TimeStamp));
                            }
                            insertionTrackStart = tagPos + 1;
                        }
                        if (insertion.Range.End.Value > insertionTrackStart)
                        {
                            adjustedInsertions.Add(new ChangeTrackRange(new CharIndex(insertionTrackStart), insertion.Range.End.Value - insertionTrackStart, insertion.Author, insertion.TimeStamp));
                        }
                    }
                    else
                    {
                        adjustedInsertions.Add(insertion);
                    }
                }
                this.SetChangeTrackInfos(adjustedInsertions.ToArray(), this.Deletions);
            }
        }

        private static List<int> gatherStructuralTagPositionsContainedByTrackedChange(List<ExTag> tags, ChangeTrackRange trackedChange) {
            List<int> tagPositionsContainedByTrackRange = new List<int>();
            // Only segment parts are gathered here. Positions are not corrected for earlier
            // removals, unlike the named-tag variant.
            foreach (ExTag tag in tags.Where(tag => trackedChange.Range.Start.Value <= tag.pos && trackedChange.Range.End.Value > tag.pos && tag is ExSegmentPart))
            {
                tagPositionsContainedByTrackRange.Add(tag.pos);
            }

            return tagPositionsContainedByTrackRange;
        }
    }
}
