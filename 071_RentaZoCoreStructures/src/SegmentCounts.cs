/*
 * Keeps per-document tallies of segments, words and characters split by translation state, with
 * locked rows counted apart from the state buckets. Counts change either through property setters,
 * which raise Dirty only on a real change, or row by row through AddRowInfo, RemoveRowInfo and
 * Modify, which all go through addRemoveRowInfo and then raise Dirty themselves. Derived
 * properties turn the tallies into completion percentages and a status byte, and whole-object
 * helpers copy, negate, subtract and sum them. The fragment-assembled field also carries the
 * machine-translated count, so every writer must keep that pairing. CompactSave and the ByteBuffer
 * constructor share a fixed value order with an optional tail, and RowOrigin is a small sortable,
 * serializable key of document index and row index.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Segment counts structure, usually per document.
	/// </summary>
	/// <remarks>
	/// When adding new counts, you have to change
	/// - CompactSave
	/// - CompactSave's SerializeEquals
	/// - AddRowInfo and RemoveRowInfo (both of them call addRemoveRowInfo)
	/// </remarks>
    [Serializable]
    public class SegmentCounts : ICompactSerializable
    {
        /// <summary>
        /// Confirmed and proofread buckets each keep segment, word and character tallies; a row
        /// lands in at most one of these buckets, and locked rows in none of them.
        /// </summary>
        private int segmentsConfirmed;
        private int wordsConfirmed;
        private int charsConfirmed;
        private int segmentsProofread;
        private int wordsProofread;
        private int charsProofread;

		// The next three can't be non-optional because this class has serial number 1 (V3.9.13 compatibility).
		// We can't change that, because it's probably serialized in many places.
		[OptionalField]
		private int segmentsReviewer1Confirmed;
		[OptionalField]
		private int wordsReviewer1Confirmed;
		[OptionalField]
		private int charsReviewer1Confirmed;

        /// <summary>
        /// Totals over every counted row, locked or not; addRemoveRowInfo changes them for each row
        /// regardless of its state.
        /// </summary>
        private int segmentsAll;
        private int wordsAll;
        private int charsAll;

        /// <summary>
        /// State buckets below this point count segments only, with no word or character tallies.
        /// </summary>
        private int segmentsEmpty;
        private int segmentsPreTranslated;
        /// <summary>
        /// Holds fragment-assembled plus machine-translated segments together;
        /// SegmentsFragmentAssembled subtracts segmentsMTTranslated to get the fragment-only part.
        /// </summary>
        private int segmentsFragmentAssembled;
		/// <summary>
		/// Part of FragmentAssembled group! Not an added value.
		/// </summary>
		[OptionalField]
		private int segmentsMTTranslated;
		private int segmentsEdited;
        private int segmentsRejected;

        /// <summary>
        /// Locked rows are counted here instead of in any state bucket, and the percentage
        /// properties subtract these from the totals.
        /// </summary>
        private int segmentsLocked;
        private int wordsLocked;
        private int charsLocked;

		/// <summary>
		/// Raised by any setter that changes a value and by the row methods; only ResetDirty lowers
		/// it again, and the deserializing constructor starts it at false.
		/// </summary>
		public bool Dirty { get; private set; }

    	public void ResetDirty()
    	{
    		Dirty = false;
    	}

    	/// <summary>
    	/// Each count setter returns early or uses Dirty |= so that assigning the current value
    	/// leaves Dirty untouched.
    	/// </summary>
    	public int SegmentsConfirmed
        {
            get { return segmentsConfirmed; }
            set
            {
				if (segmentsConfirmed == value)
					return;

				Dirty = true;
            	segmentsConfirmed = value;
            }
        }

        public int WordsConfirmed
        {
            get { return wordsConfirmed; }
            set
            {
				if (wordsConfirmed == value)
					return;

				Dirty = true;
				wordsConfirmed = value;
            }
        }

        public int CharsConfirmed
        {
            get { return charsConfirmed; }
            set
            {
				if (charsConfirmed == value)
					return;
            	
				Dirty = true;
				charsConfirmed = value;
            }
        }

		public int SegmentsProofread
		{
			get { return segmentsProofread; }
			set
			{
				if (segmentsProofread == value)
					return;

				Dirty = true;
				segmentsProofread = value;
			}
		}

		public int WordsProofread
		{
			get { return wordsProofread; }
			set
			{
				if (wordsProofread == value)
					return;

				Dirty = true;
				wordsProofread = value;
			}
		}

		public int CharsProofread
		{
			get { return charsProofread; }
			set
			{
				if (charsProofread == value)
					return;

				Dirty = true;
				charsProofread = value;
			}
		}

		public int SegmentsReviewer1Confirmed
		{
			get { return segmentsReviewer1Confirmed; }
			set
			{
				Dirty |= (segmentsReviewer1Confirmed != value);
				segmentsReviewer1Confirmed = value;
			}
		}

		public int WordsReviewer1Confirmed
		{
			get { return wordsReviewer1Confirmed; }
			set
			{
				Dirty |= (wordsReviewer1Confirmed != value);
				wordsReviewer1Confirmed = value;
			}
		}

		public int CharsReviewer1Confirmed
		{
			get { return charsReviewer1Confirmed; }
			set
			{
				Dirty |= (charsReviewer1Confirmed != value);
				charsReviewer1Confirmed = value;
			}
		}

        public int SegmentsAll
        {
			get
			{
				return segmentsAll;
			}
            set
            {
				if (segmentsAll == value)
					return;

				Dirty = true;
				segmentsAll = value;
			}
        }

        public int WordsAll
        {
            get { return wordsAll; }
            set
            {
				if (wordsAll == value)
					return;

				Dirty = true;
				wordsAll = value;
			}
        }

        public int CharsAll
        {
            get { return charsAll; }
            set
            {
				if (charsAll == value)
					return;

				Dirty = true;
				charsAll = value;
			}
        }

        public int SegmentsEmpty
        {
            get { return segmentsEmpty; }
            set
            {
				Dirty |= (segmentsEmpty != value);
            	segmentsEmpty = value;
            }
        }

        public int SegmentsPreTranslated
        {
            get { return segmentsPreTranslated; }
            set
            {
				Dirty |= (segmentsPreTranslated != value);
            	segmentsPreTranslated = value;
            }
        }

		/// <summary>
		/// Get the combined value of the FragmentAssembled segments and the MTTranslated ones.
		/// </summary>
		public int SegmentsFragmentAssembledAndMTTranslated => segmentsFragmentAssembled;

		public int SegmentsFragmentAssembled
        {
            // Example: combined field 10 with segmentsMTTranslated 3 reads as 7 fragment-assembled
            // segments.
            get { return SegmentsFragmentAssembledAndMTTranslated - segmentsMTTranslated; }
	        set
	        {
		        // Dirty compares the combined value, so setting the fragment-only part to its
		        // current value does not raise it.
		        Dirty |= (SegmentsFragmentAssembledAndMTTranslated != value + segmentsMTTranslated);
		        // Stores the new fragment-only value plus the current MT count, keeping the
		        // combined field consistent.
		        segmentsFragmentAssembled = value + segmentsMTTranslated;
	        }
        }

		/// <summary>
		/// Get segments translated by machine translation. This is also included in SegmentsFragmentAssembledAndMTTranslated.
		/// </summary>
		public int SegmentsMTTranslated
		{
			get { return segmentsMTTranslated; }
			set
			{
				// Captures the fragment-only part first so that changing the MT count does not
				// change it. Example: combined 10, MT 3 gives 7; setting MT to 5 stores 5 + 7 =
				// 12.
				int originalFragmentAssembled = SegmentsFragmentAssembled;
				// A change in MT always changes the combined field too, so checking MT alone is
				// enough for Dirty.
				Dirty |= (segmentsMTTranslated != value);
				segmentsMTTranslated = value;
				segmentsFragmentAssembled = value + originalFragmentAssembled;
			}
		}

        public int SegmentsEdited
        {
            get { return segmentsEdited; }
            set
            {
				Dirty |= (segmentsEdited != value);
				segmentsEdited = value;
			}
        }

        public int SegmentsRejected
        {
            get { return segmentsRejected; }
            set
            {
            	Dirty |= (segmentsRejected != value);
            	segmentsRejected = value;
            }
        }

        public int SegmentsLocked
        {
			get
			{
				return segmentsLocked;
			}
            set
            {
				Dirty |= (segmentsLocked != value);
				segmentsLocked = value;
			}
        }

        public int WordsLocked
        {
            get { return wordsLocked; }
            set
            {
            	Dirty |= (wordsLocked != value);
            	wordsLocked = value;
            }
        }

        public int CharsLocked
        {
            get { return charsLocked; }
            set
            {
            	Dirty |= (charsLocked != value);
            	charsLocked = value;
            }
        }

		/// <summary>
		/// Segments confirmed at any level.
		/// </summary>
		public int SegmentsCompleted
		{
			get
			{
				// Example: 5 confirmed, 2 reviewer-1 confirmed and 3 proofread give 10; locked
				// rows never reach these buckets because addRemoveRowInfo counts them only as
				// locked.
				return segmentsConfirmed + SegmentsReviewer1Confirmed + SegmentsProofread;
			}
		}

		public int CharsCompleted
		{
			get
			{
				return CharsConfirmed + CharsReviewer1Confirmed + CharsProofread;
			}
		}

		public int WordsCompleted
		{
			get
			{
				return WordsConfirmed + WordsReviewer1Confirmed + WordsProofread;
			}
		}

		public SegmentCounts()
		{
		}

		/// <summary>
		/// Builds the object through the setters, so a new instance with any non-zero argument
		/// starts with Dirty raised; segsMT defaults to 0.
		/// </summary>
		public SegmentCounts(
			int segsConfirmed, int wordsConfirmed, int charsConfirmed, int segsProofread,
			int wordsProofread, int charsProofread, int fullSegmentCount, int fullWordCount, int fullCharCount,
			int segsEmpty, int segsPre, int segsFrag, int segsEdited, int segsRejected, int segsLocked, int wordsLocked, int charsLocked,
			int segsRev1Confirmed, int wordsRev1Confirmed, int charsRev1Confirmed, int segsMT = 0
		)
		{
			SegmentsConfirmed = segsConfirmed;
			WordsConfirmed = wordsConfirmed;
			CharsConfirmed = charsConfirmed;
			SegmentsProofread = segsProofread;
			WordsProofread = wordsProofread;
			CharsProofread = charsProofread;
			SegmentsReviewer1Confirmed = segsRev1Confirmed;
			WordsReviewer1Confirmed = wordsRev1Confirmed;
			CharsReviewer1Confirmed = charsRev1Confirmed;
			WordsAll = fullWordCount;
			CharsAll = fullCharCount;
			SegmentsAll = fullSegmentCount;
			SegmentsEmpty = segsEmpty;
			SegmentsPreTranslated = segsPre;
			// Setting the fragment-only part while MT is still 0 stores segsFrag, then the MT
			// setter keeps that part and adds segsMT, giving a combined field of segsFrag +
			// segsMT.
			SegmentsFragmentAssembled = segsFrag;
			SegmentsMTTranslated = segsMT;
			SegmentsEdited = segsEdited;
			SegmentsRejected = segsRejected;
			SegmentsLocked = segsLocked;
			WordsLocked = wordsLocked;
			CharsLocked = charsLocked;
		}

        public double PercentCompletedSegments
        {
            get
            {
                // The denominator leaves out locked segments; when every segment is locked or
                // there are none, 100 is returned. Example: 10 segments, 2 locked, 4 completed
                // gives 4 / 8 * 100 = 50.
                if (SegmentsAll - SegmentsLocked != 0)
                {
                    return (double) SegmentsCompleted/(SegmentsAll - SegmentsLocked)*100;
                }
				return 100;
            }
        }

        public double PercentCompletedWords
        {
            get
            {
                if (WordsAll - WordsLocked != 0)
                {
                    return (double) WordsCompleted/(WordsAll - WordsLocked)*100;
                }
				return 100;
            }
        }

        public double PercentCompletedChars
        {
            get
            {
                if (CharsAll - CharsLocked != 0)
                {
                    return ((double)CharsCompleted) / ((double) (CharsAll - CharsLocked)) * 100;
                }
				return 100;
            }
        }

		public double PercentProofreadSegments
		{
			get
			{
				// Only proofread segments count here, unlike PercentCompletedSegments, which also
				// counts confirmed and reviewer-1 confirmed segments.
				if (SegmentsAll - SegmentsLocked != 0)
				{
					return ((double) SegmentsProofread)/((double) (SegmentsAll - SegmentsLocked))*100;
				}
				return 100;
			}
		}

		public double PercentProofreadWords
		{
			get
			{
				if (WordsAll - WordsLocked != 0)
				{
					return ((double) WordsProofread)/((double) (WordsAll - WordsLocked))*100;
				}
				return 100;
			}
		}
		  
		public double PercentProofreadChars
		{
			get
			{
				if (CharsAll - CharsLocked != 0)
				{
					return ((double) CharsProofread)/((double) (CharsAll - CharsLocked))*100;
				}
				return 100;
			}
		}

		public double PercentRev1ConfirmedSegments
		{
			get
			{
				if (SegmentsAll - SegmentsLocked != 0)
				{
					// Proofread segments are added to the reviewer-1 count, so this value is never
					// below PercentProofreadSegments for non-negative counts.
					return ((double)(SegmentsReviewer1Confirmed + SegmentsProofread)) / ((double)(SegmentsAll - SegmentsLocked)) * 100;
				}
				return 100;
			}
		}

		public double PercentRev1ConfirmedWords
		{
			get
			{
				if (WordsAll - WordsLocked != 0)
				{
					return ((double)(WordsReviewer1Confirmed + WordsProofread)) / ((double)(WordsAll - WordsLocked)) * 100;
				}
				return 100;
			}
		}

		public double PercentRev1ConfirmedChars
		{
			get
			{
				if (CharsAll - CharsLocked != 0)
				{
					return ((double)(CharsReviewer1Confirmed + CharsProofread)) / ((double)(CharsAll - CharsLocked)) * 100;
				}
				return 100;
			}
		}

        public SegmentCounts Clone()
        {
			// Copies through the setters, so the clone's Dirty is raised whenever any copied count
			// is non-zero, whatever the source's Dirty was. MT is set before the fragment-only
			// part, and the setters still rebuild the same combined field.
			SegmentCounts clone = new SegmentCounts
			{
				SegmentsConfirmed = SegmentsConfirmed,
				WordsConfirmed = WordsConfirmed,
				CharsConfirmed = CharsConfirmed,
				SegmentsProofread = SegmentsProofread,
				WordsProofread = WordsProofread,
				CharsProofread = CharsProofread,
				SegmentsReviewer1Confirmed = SegmentsReviewer1Confirmed,
				WordsReviewer1Confirmed = WordsReviewer1Confirmed,
				CharsReviewer1Confirmed = CharsReviewer1Confirmed,
				WordsAll = WordsAll,
				CharsAll = CharsAll,
				SegmentsAll = SegmentsAll,
				SegmentsEmpty = SegmentsEmpty,
				SegmentsPreTranslated = SegmentsPreTranslated,
				SegmentsMTTranslated = SegmentsMTTranslated,
				SegmentsFragmentAssembled = SegmentsFragmentAssembled,
				SegmentsEdited = SegmentsEdited,
				SegmentsRejected = SegmentsRejected,
				SegmentsLocked = SegmentsLocked,
				WordsLocked = WordsLocked,
				CharsLocked = CharsLocked
			};
	        return clone;
        }

		/// <summary>
		/// Returns 2 when every unlocked segment is proofread, 1 when every unlocked segment is
		/// confirmed at some level, otherwise 0. Example: 10 segments, 2 locked, 8 proofread gives
		/// 2; with 5 proofread and 3 confirmed it gives 1. All-zero counts give 2.
		/// </summary>
		public byte TranslationStatus
		{
			get
			{
				if (SegmentsProofread + SegmentsLocked == SegmentsAll)
					return 2;
				if (SegmentsConfirmed + SegmentsReviewer1Confirmed + SegmentsProofread + SegmentsLocked == SegmentsAll)
					return 1;
				return 0;
			}
		}

        public void ResetToZero()
        {
            // Goes through the setters, so Dirty is raised only if some count was non-zero.
            SegmentsConfirmed = 0;
            WordsConfirmed = 0;
            CharsConfirmed = 0;
			SegmentsProofread = 0;
			WordsProofread = 0;
			CharsProofread = 0;
			SegmentsReviewer1Confirmed = 0;
			WordsReviewer1Confirmed = 0;
			CharsReviewer1Confirmed = 0;

            WordsAll = 0;
            CharsAll = 0;
            SegmentsAll = 0;

            SegmentsEmpty = 0;
            SegmentsPreTranslated = 0;
            // Zeroing the fragment-only part first leaves the combined field equal to the MT
            // count, and zeroing MT next brings it to 0.
            SegmentsFragmentAssembled = 0;
            SegmentsMTTranslated = 0;
            SegmentsEdited = 0;
            SegmentsRejected = 0;

            SegmentsLocked = 0;
            WordsLocked = 0;
            CharsLocked = 0;
        }

		/// <summary>
		/// Return a SegmentCount object that has the negative of each value as this object.
		/// </summary>
		/// <returns></returns>
		public SegmentCounts Negative()
        {
	        // The fragment-only part is negated while MT is still 0, then the MT setter adds the
	        // negated MT, so the combined field ends as the negation of the source's combined
	        // field.
	        var negative = new SegmentCounts
	        {
		        SegmentsConfirmed = -SegmentsConfirmed,
		        WordsConfirmed = -WordsConfirmed,
		        CharsConfirmed = -CharsConfirmed,
		        SegmentsProofread = -SegmentsProofread,
		        WordsProofread = -WordsProofread,
		        CharsProofread = -CharsProofread,
		        SegmentsReviewer1Confirmed = -SegmentsReviewer1Confirmed,
		        WordsReviewer1Confirmed = -WordsReviewer1Confirmed,
		        CharsReviewer1Confirmed = -CharsReviewer1Confirmed,
		        WordsAll = -WordsAll,
		        CharsAll = -CharsAll,
		        SegmentsAll = -SegmentsAll,
		        SegmentsEmpty = -SegmentsEmpty,
		        SegmentsPreTranslated = -SegmentsPreTranslated,
		        SegmentsFragmentAssembled = -SegmentsFragmentAssembled,
		        SegmentsMTTranslated = -SegmentsMTTranslated,
		        SegmentsEdited = -SegmentsEdited,
		        SegmentsRejected = -SegmentsRejected,
		        SegmentsLocked = -SegmentsLocked,
		        WordsLocked = -WordsLocked,
		        CharsLocked = -CharsLocked
	        };
	        return negative;
        }

		/// <summary>
		/// Get the difference between this object and another.
		/// </summary>
		public SegmentCounts Difference(SegmentCounts changeBase)
		{
			// Subtracts changeBase field by field, so results can be negative. Example: 12
			// confirmed here and 10 in changeBase gives 2; 8 here and 10 there gives -2.
			// changeBase must not be null.
			SegmentCounts diff = new SegmentCounts
			{
				SegmentsConfirmed = SegmentsConfirmed - changeBase.SegmentsConfirmed,
				WordsConfirmed = WordsConfirmed - changeBase.WordsConfirmed,
				CharsConfirmed = CharsConfirmed - changeBase.CharsConfirmed,
				SegmentsProofread = SegmentsProofread - changeBase.SegmentsProofread,
				WordsProofread = WordsProofread - changeBase.WordsProofread,
				CharsProofread = CharsProofread - changeBase.CharsProofread,
				SegmentsReviewer1Confirmed = SegmentsReviewer1Confirmed - changeBase.SegmentsReviewer1Confirmed,
				WordsReviewer1Confirmed = WordsReviewer1Confirmed - changeBase.WordsReviewer1Confirmed,
				CharsReviewer1Confirmed = CharsReviewer1Confirmed - changeBase.CharsReviewer1Confirmed,
				WordsAll = WordsAll - changeBase.WordsAll,
				CharsAll = CharsAll - changeBase.CharsAll,
				SegmentsAll = SegmentsAll - changeBase.SegmentsAll,
				SegmentsEmpty = SegmentsEmpty - changeBase.SegmentsEmpty,
				SegmentsPreTranslated = SegmentsPreTranslated - changeBase.SegmentsPreTranslated,
				SegmentsFragmentAssembled = SegmentsFragmentAssembled - changeBase.SegmentsFragmentAssembled,
				SegmentsMTTranslated = SegmentsMTTranslated - changeBase.SegmentsMTTranslated,
				SegmentsEdited = SegmentsEdited - changeBase.SegmentsEdited,
				SegmentsRejected = SegmentsRejected - changeBase.SegmentsRejected,
				SegmentsLocked = SegmentsLocked - changeBase.SegmentsLocked,
				WordsLocked = WordsLocked - changeBase.WordsLocked,
				CharsLocked = CharsLocked - changeBase.CharsLocked
			};
			return diff;
		}

		/// <summary>
		/// True, if any of the counts is positive.
		/// </summary>
		/// <returns></returns>
		public bool IsNonZero()
        {
            // Counts that are zero or negative are ignored, so an object from Negative() of
            // non-negative counts returns false.
            return
				SegmentsConfirmed > 0
				|| WordsConfirmed > 0
				|| CharsConfirmed > 0
				|| SegmentsProofread > 0
				|| WordsProofread > 0
				|| CharsProofread > 0
				|| WordsAll > 0
				|| CharsAll > 0
				|| SegmentsAll > 0
				|| SegmentsEmpty > 0
				|| SegmentsPreTranslated > 0
				|| SegmentsFragmentAssembled > 0
				|| SegmentsMTTranslated > 0
				|| SegmentsEdited > 0
				|| SegmentsRejected > 0
				|| SegmentsLocked > 0
				|| WordsLocked > 0
				|| CharsLocked > 0
				|| SegmentsReviewer1Confirmed > 0
				|| WordsReviewer1Confirmed > 0
				|| CharsReviewer1Confirmed > 0;
        }

        /// <summary>
        /// Copies through the setters, so Dirty is raised only when some value differs from the
        /// current one; value's own Dirty is not copied.
        /// </summary>
        public void SetFrom(SegmentCounts value)
        {
            SegmentsConfirmed = value.SegmentsConfirmed;
            WordsConfirmed = value.WordsConfirmed;
            CharsConfirmed = value.CharsConfirmed;
            SegmentsProofread = value.SegmentsProofread;
            WordsProofread = value.WordsProofread;
            CharsProofread = value.CharsProofread;
            SegmentsReviewer1Confirmed = value.SegmentsReviewer1Confirmed;
            WordsReviewer1Confirmed = value.WordsReviewer1Confirmed;
            CharsReviewer1Confirmed = value.CharsReviewer1Confirmed;
            WordsAll = value.WordsAll;
            CharsAll = value.CharsAll;
            SegmentsAll = value.SegmentsAll;
            SegmentsEmpty = value.SegmentsEmpty;
            SegmentsPreTranslated = value.SegmentsPreTranslated;
            SegmentsFragmentAssembled = value.SegmentsFragmentAssembled;
            SegmentsMTTranslated = value.SegmentsMTTranslated;
            SegmentsEdited = value.SegmentsEdited;
            SegmentsRejected = value.SegmentsRejected;
            SegmentsLocked = value.SegmentsLocked;
            WordsLocked = value.WordsLocked;
            CharsLocked = value.CharsLocked;
        }

        /// <summary>
        /// Adds in place; Add(other.Negative()) moves every count by the same amount as subtracting
        /// other.
        /// </summary>
        public void Add(SegmentCounts value)
        {
            SegmentsConfirmed += value.SegmentsConfirmed;
            WordsConfirmed += value.WordsConfirmed;
            CharsConfirmed += value.CharsConfirmed;
            SegmentsProofread += value.SegmentsProofread;
            WordsProofread += value.WordsProofread;
            CharsProofread += value.CharsProofread;
            SegmentsReviewer1Confirmed += value.SegmentsReviewer1Confirmed;
            WordsReviewer1Confirmed += value.WordsReviewer1Confirmed;
            CharsReviewer1Confirmed += value.CharsReviewer1Confirmed;
            WordsAll += value.WordsAll;
            CharsAll += value.CharsAll;
            SegmentsAll += value.SegmentsAll;

            SegmentsEmpty += value.SegmentsEmpty;
            SegmentsPreTranslated += value.SegmentsPreTranslated;
            // The getter and setter work on the fragment-only part, and the MT line below then
            // keeps that part while adding MT, so the combined field ends as the sum of both
            // combined fields.
            SegmentsFragmentAssembled += value.SegmentsFragmentAssembled;
            SegmentsMTTranslated += value.SegmentsMTTranslated;
            SegmentsEdited += value.SegmentsEdited;
            SegmentsRejected += value.SegmentsRejected;

            SegmentsLocked += value.SegmentsLocked;
            WordsLocked += value.WordsLocked;
            CharsLocked += value.CharsLocked;
        }

        /// <summary>
        /// Direction is +1 to count a row and -1 to uncount it. Totals always move, a locked row
        /// moves only the locked tallies, and an unlocked row moves only the bucket for its state.
        /// A state matching no branch changes the totals alone. Fields are written directly, so
        /// Dirty is left to the callers.
        /// </summary>
        private void addRemoveRowInfo(int direction, RowCountsAndStatusForSegmentCounts row)
        {
            segmentsAll += direction;
            wordsAll += direction*row.SourceWordCount;
            charsAll += direction*row.SourceCharCount;
            if (row.Locked)
            {
                segmentsLocked += direction;
                wordsLocked += direction*row.SourceWordCount;
                charsLocked += direction*row.SourceCharCount;
            }
            else
            {
                if (row.TranslationState == 3000) // confirmed
                {
                    segmentsConfirmed += direction;
                    wordsConfirmed += direction*row.SourceWordCount;
                    charsConfirmed += direction*row.SourceCharCount;
                }
                else if (row.TranslationState == 3200) // reviewer 1 confirmed
                {
                    segmentsReviewer1Confirmed += direction;
                    wordsReviewer1Confirmed += direction * row.SourceWordCount;
                    charsReviewer1Confirmed += direction * row.SourceCharCount;
                }
				else if (row.TranslationState == 5000) // proofread
				{
					segmentsProofread += direction;
					wordsProofread += direction * row.SourceWordCount;
					charsProofread += direction * row.SourceCharCount;
				}
				else if (row.TranslationState == 0) // empty
                {
                    segmentsEmpty += direction;
                }
                else if (row.TranslationState == 1000) // pre-translated
                {
                    segmentsPreTranslated += direction;
                }
                else if (row.TranslationState == 4000) // fragment assembled
                {
                    segmentsFragmentAssembled += direction;
                }
				else if (row.TranslationState == 6000) // machine translated
				{
					// A machine-translated row raises both the combined field and the MT count, so
					// the fragment-only value read through SegmentsFragmentAssembled stays the
					// same.
					segmentsFragmentAssembled += direction;
					segmentsMTTranslated += direction;
				}
				else if (row.TranslationState == 2000) // edited
                {
                    segmentsEdited += direction;
                }
				else if (row.TranslationState == 7000) // rejected
                {
                    segmentsRejected += direction;
                }
            }
        }

        /// <summary>
        /// Every added row changes segmentsAll by one, which is why Dirty is raised without a
        /// comparison.
        /// </summary>
        public void AddRowInfo(TranslationRow row)
        {
            var f = true;
			// The row's source counts, lock status and state are copied into a
			// RowCountsAndStatusForSegmentCounts, the same shape Modify takes for the row's
			// earlier state.
			addRemoveRowInfo(1, new RowCountsAndStatusForSegmentCounts
			{
				SourceWordCount = row.Decoration.SourceWordCount,
				SourceCharCount = row.Decoration.SourceCharCount,
				Locked = TranslationRowSegmentCountsHelper.IsLockedForSegmentCounts(row),
				TranslationState = row.Decoration.TranslationState
			});
            Dirty |= f;
        }

        public void RemoveRowInfo(TranslationRow row)
        {
			var f = true;
			// Uses the row's current state, so it only reverses AddRowInfo if the row has not
			// changed since it was added; for a row that changed, Modify with a snapshot taken
			// beforehand is used.
			addRemoveRowInfo(-1, new RowCountsAndStatusForSegmentCounts
            {
                SourceWordCount = row.Decoration.SourceWordCount,
                SourceCharCount = row.Decoration.SourceCharCount,
                Locked = TranslationRowSegmentCountsHelper.IsLockedForSegmentCounts(row),
                TranslationState = row.Decoration.TranslationState
            });
			Dirty |= f;
        }

        /// <summary>
        /// Moves a row from its earlier bucket to its new one. countsBeforeChange must describe the
        /// row as it was counted, for example from GetRowCountsForSegmentCountsModify taken before
        /// the edit. Example: a 10-word row going from edited to confirmed lowers segmentsEdited by
        /// 1 and raises segmentsConfirmed by 1 and wordsConfirmed by 10, with totals unchanged.
        /// </summary>
        public void Modify(TranslationRow newRow, RowCountsAndStatusForSegmentCounts countsBeforeChange)
        {
            // Every field is snapshotted because addRemoveRowInfo writes fields directly and never
            // touches Dirty.
            var prevSegmentsConfirmed = segmentsConfirmed;
            var prevWordsConfirmed = wordsConfirmed;
            var prevCharsConfirmed = charsConfirmed;
            var prevSegmentsProofread = segmentsProofread;
            var prevWordsProofread = wordsProofread;
            var prevCharsProofread = charsProofread;
			var prevSegmentsReviewer1Confirmed = segmentsReviewer1Confirmed;
			var prevWordsReviewer1Confirmed = wordsReviewer1Confirmed;
			var prevCharsReviewer1Confirmed = charsReviewer1Confirmed;
			var prevSegmentsAll = segmentsAll;
            var prevWordsAll = wordsAll;
            var prevCharsAll = charsAll;
            var prevSegmentsEmpty = segmentsEmpty;
            var prevSegmentsPreTranslated = segmentsPreTranslated;
            var prevSegmentsFragmentAssembled = segmentsFragmentAssembled;
			var prevSegmentsMTTranslated = segmentsMTTranslated;
            var prevSegmentsEdited = segmentsEdited;
			var prevSegmentsRejected = segmentsRejected;
            var prevSegmentsLocked = segmentsLocked;
            var prevWordsLocked = wordsLocked;
            var prevCharsLocked = charsLocked;

            // The old state is removed before the new one is added; Dirty is judged only on the
            // net result after both steps.
            addRemoveRowInfo(-1, countsBeforeChange);
			addRemoveRowInfo(1, new RowCountsAndStatusForSegmentCounts
			{
				SourceWordCount = newRow.Decoration.SourceWordCount,
				SourceCharCount = newRow.Decoration.SourceCharCount,
				Locked = TranslationRowSegmentCountsHelper.IsLockedForSegmentCounts(newRow),
				TranslationState = newRow.Decoration.TranslationState
			});

			// A modify whose net effect is zero, such as an unchanged state and unchanged counts,
			// leaves Dirty as it was.
			Dirty
                = Dirty
                  || prevSegmentsConfirmed != segmentsConfirmed
                  || prevWordsConfirmed != wordsConfirmed
                  || prevCharsConfirmed != charsConfirmed
                  || prevSegmentsProofread != segmentsProofread
                  || prevWordsProofread != wordsProofread
                  || prevCharsProofread != charsProofread
                  || prevSegmentsAll != segmentsAll
                  || prevWordsAll != wordsAll
                  || prevCharsAll != charsAll
                  || prevSegmentsEmpty != segmentsEmpty
                  || prevSegmentsPreTranslated != segmentsPreTranslated
                  || prevSegmentsFragmentAssembled != segmentsFragmentAssembled
                  || prevSegmentsEdited != segmentsEdited
                  || prevSegmentsRejected != segmentsRejected
                  || prevSegmentsLocked != segmentsLocked
                  || prevWordsLocked != wordsLocked
                  || prevCharsLocked != charsLocked
				  || prevSegmentsReviewer1Confirmed != segmentsReviewer1Confirmed
				  || prevWordsReviewer1Confirmed != wordsReviewer1Confirmed
				  || prevCharsReviewer1Confirmed != charsReviewer1Confirmed
				  || prevSegmentsMTTranslated != segmentsMTTranslated;
        }

		#region ICompactSerializable Members

		/// <summary>Flags</summary>
		private const byte CSER_F_HAS_MT = 0x1; // 2

		/// <summary>
		/// Writes the flags, then 16 fixed counts, then an optional tail inside a skip-bytes
		/// region. The ByteBuffer constructor reads in exactly this order, so any new count must go
		/// at the end of the tail in both places.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			var csHelper = new CompactSerializationHelper(buf, true, false);
			// The flag tells the reader that the MT count is present in the tail; without it the
			// reader does not read segmentsMTTranslated.
			csHelper.SetFlag(CSER_F_HAS_MT);
			csHelper.SaveFlags();

			// Each value goes through getValueOr0IfNegative, so a negative count is written as 0
			// and logged.
			buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsConfirmed, nameof(SegmentsConfirmed)));// 3
			buf.WriteCompactNumber(getValueOr0IfNegative(WordsConfirmed, nameof(WordsConfirmed)));// 4
			buf.WriteCompactNumber(getValueOr0IfNegative(CharsConfirmed, nameof(CharsConfirmed)));// 5
			buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsProofread, nameof(SegmentsProofread)));// 6
			buf.WriteCompactNumber(getValueOr0IfNegative(WordsProofread, nameof(WordsProofread)));// 7
			buf.WriteCompactNumber(getValueOr0IfNegative(CharsProofread, nameof(CharsProofread)));// 8
			buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsAll, nameof(SegmentsAll)));// 9
			buf.WriteCompactNumber(getValueOr0IfNegative(WordsAll, nameof(WordsAll)));// 10
			buf.WriteCompactNumber(getValueOr0IfNegative(CharsAll, nameof(CharsAll)));// 11
			buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsEmpty, nameof(SegmentsEmpty)));// 12
			buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsPreTranslated, nameof(SegmentsPreTranslated)));// 13
			// The combined fragment-assembled-plus-MT value is written in the fragment-assembled
			// slot, and the reader puts it straight back into segmentsFragmentAssembled, so the
			// pairing survives a round trip.
			buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsFragmentAssembledAndMTTranslated, "SegmentsFragmentAssembled"));// 14
			buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsEdited, nameof(SegmentsEdited)));// 15
			buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsLocked, nameof(SegmentsLocked)));// 16
			buf.WriteCompactNumber(getValueOr0IfNegative(WordsLocked, nameof(WordsLocked)));// 17
			buf.WriteCompactNumber(getValueOr0IfNegative(CharsLocked, nameof(CharsLocked)));// 18

			// Only the values inside this region are read conditionally by the constructor; the 16
			// values before it are read every time.
			csHelper.StartSkipBytesRegion();
				buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsRejected, nameof(SegmentsRejected)));// 19 (optional since version 6.3.0)
				buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsReviewer1Confirmed, nameof(SegmentsReviewer1Confirmed)));// 20 (optional since version 6.6.3)
				buf.WriteCompactNumber(getValueOr0IfNegative(WordsReviewer1Confirmed, nameof(WordsReviewer1Confirmed)));// 21
				buf.WriteCompactNumber(getValueOr0IfNegative(CharsReviewer1Confirmed, nameof(CharsReviewer1Confirmed)));// 22
				buf.WriteCompactNumber(getValueOr0IfNegative(SegmentsMTTranslated, nameof(SegmentsMTTranslated)));// 23 (optional since version 7.6.0)
			csHelper.EndSkipBytesRegion();
		}

		/// <summary>
		/// Returns the value, although if it's negative, logs a message and returns a zero.
		/// Note: there should be no negative segment count values at all. However, a bug has given way to SegmentCounts with negative totals.
		/// </summary>
		/// <param name="value">The negative value in question.</param>
		/// <param name="countName">The name of the segment count that is negative at the moment (for logging purposes).</param>
		/// <returns>Zero if the value is negative.</returns>
		private static int getValueOr0IfNegative(int value, string countName = null)
		{
			// Clamping happens even when countName is null; only the warning is skipped then.
			// Every call in CompactSave passes a name.
			if (value < 0 && countName != null)
			{
				Log.WriteWarning(
					$"{nameof(SegmentCounts)} value negative ({countName}); replaced with zero.",
					nameof(SegmentCounts), "N/A"
				);
			}
			return value >= 0 ? value : 0;
		}

		/// <summary>
		/// The read order must match CompactSave value by value, because the stream carries no
		/// names.
		/// </summary>
		public SegmentCounts(ByteBuffer buf)
		{
			var csHelper = new CompactSerializationHelper(buf);
			// Fields are assigned directly, bypassing the setters, so reading does not raise
			// Dirty.
			segmentsConfirmed = buf.ReadCompactNumber();
			wordsConfirmed = buf.ReadCompactNumber();
			charsConfirmed = buf.ReadCompactNumber();
			segmentsProofread = buf.ReadCompactNumber();
			wordsProofread = buf.ReadCompactNumber();
			charsProofread = buf.ReadCompactNumber();
			segmentsAll = buf.ReadCompactNumber();
			wordsAll = buf.ReadCompactNumber();
			charsAll = buf.ReadCompactNumber();
			segmentsEmpty = buf.ReadCompactNumber();
			segmentsPreTranslated = buf.ReadCompactNumber();
			// Receives the combined value that CompactSave wrote, which is what this field is
			// meant to hold.
			segmentsFragmentAssembled = buf.ReadCompactNumber();
			segmentsEdited = buf.ReadCompactNumber();
			segmentsLocked = buf.ReadCompactNumber();
			wordsLocked = buf.ReadCompactNumber();
			charsLocked = buf.ReadCompactNumber();

			// Optional counts keep 0 when the stream has no tail, so SegmentsFragmentAssembled
			// then reads as the whole combined value.
			segmentsRejected = 0;
			Dirty = false;
			if (csHelper.GetSkipBytes())
			{
				segmentsRejected = buf.ReadCompactNumber();
				// The reviewer-1 triple is read only when the region still has bytes left, so a
				// tail holding only the rejected count leaves them at 0.
				if (csHelper.HasMoreBeforeEndOfSkipBytes())
				{
					segmentsReviewer1Confirmed = buf.ReadCompactNumber();
					wordsReviewer1Confirmed = buf.ReadCompactNumber();
					charsReviewer1Confirmed = buf.ReadCompactNumber();
				}
				// The MT count is read only when the saved flags include CSER_F_HAS_MT, which
				// CompactSave always sets.
				if (csHelper.IsFlagSet(CSER_F_HAS_MT))
				{
					segmentsMTTranslated = buf.ReadCompactNumber();
				}
				// Called after the known reads so that the buffer's position follows the region's
				// end rather than the number of values read here.
				csHelper.SkipToEndOfSkipRegion();
			}
		}

        /// <summary>
        /// Every serialized count is part of this comparison. Negative values are written as
        /// zero, so they can also differ here even when the saved bytes match.
        /// </summary>
        public bool SerializeEquals(SegmentCounts other)
		{
			/* We only have to compare the fields that participate in the serialization */
			return
				segmentsConfirmed == other.segmentsConfirmed
				&& wordsConfirmed == other.wordsConfirmed
				&& charsConfirmed == other.charsConfirmed
				&& segmentsProofread == other.segmentsProofread
				&& wordsProofread == other.wordsProofread
				&& charsProofread == other.charsProofread
				&& segmentsAll == other.segmentsAll
				&& wordsAll == other.wordsAll
				&& charsAll == other.charsAll
				&& segmentsEmpty == other.segmentsEmpty
				&& segmentsPreTranslated == other.segmentsPreTranslated
				&& segmentsFragmentAssembled == other.segmentsFragmentAssembled
				&& segmentsEdited == other.segmentsEdited
				&& segmentsRejected == other.segmentsRejected
				&& segmentsLocked == other.segmentsLocked
				&& wordsLocked == other.wordsLocked
				&& charsLocked == other.charsLocked
				&& segmentsReviewer1Confirmed == other.segmentsReviewer1Confirmed
				&& wordsReviewer1Confirmed == other.wordsReviewer1Confirmed
				&& charsReviewer1Confirmed == other.charsReviewer1Confirmed
				&& segmentsMTTranslated == other.segmentsMTTranslated;
		}

		#endregion
	}

	/// <summary>
	/// Extension helpers that turn a TranslationRow into the counts and lock status that
	/// SegmentCounts uses.
	/// </summary>
	public static class TranslationRowSegmentCountsHelper
	{
		/// <summary>
		/// Snapshot for SegmentCounts.Modify; Modify subtracts it as the row's earlier state, so it
		/// has to be captured before the row is changed.
		/// </summary>
		public static RowCountsAndStatusForSegmentCounts GetRowCountsForSegmentCountsModify(this TranslationRow row)
		{
			return new RowCountsAndStatusForSegmentCounts
			{
				SourceCharCount = row.Decoration.SourceCharCount,
				SourceWordCount = row.Decoration.SourceWordCount,
				Locked = row.IsLockedForSegmentCounts(),
				TranslationState = row.Decoration.TranslationState
			};
		}

		public static bool IsLockedForSegmentCounts(this TranslationRow row)
		{
			// A row counts as locked when its Locked flag is set or it has at least one read-only
			// reason, so such rows go to the locked tallies instead of a state bucket.
			return row.Decoration.Locked || row.Decoration.ReadOnlyReasons.Count > 0;
		}
	}

	/// <summary>
	/// A document index and row index pair that compares, hashes and serializes as a single key.
	/// </summary>
	public struct RowOrigin : IComparable<RowOrigin>, IEquatable<RowOrigin>, ICompactSerializable
    {
        public readonly short DocumentIndex; // I don't think this will ever exceed 32k.
        public readonly int RowIndex; // This can reach billions. Okay, not billions, but at least millions.

        public RowOrigin(short documentIndex, int rowIndex)
        {
            DocumentIndex = documentIndex;
            RowIndex = rowIndex;
        }

        public bool Equals(RowOrigin other)
        {
            // Both indexes must match; there is no other state in the struct.
            return other.DocumentIndex == DocumentIndex && other.RowIndex == RowIndex;
        }

        public override bool Equals(object other)
        {
            // A null or a boxed value of another type returns false instead of throwing at the
            // cast.
            if (!(other is RowOrigin))
                return false;
            return Equals((RowOrigin)other);
        }

        public override int GetHashCode()
        {
            // The document index goes into the upper 16 bits and the row index is added. Example:
            // document 1, row 5 gives 65536 + 5 = 65541.
            return (DocumentIndex << 16) + RowIndex;
        }

        public int CompareTo(RowOrigin other)
        {
            // Orders by document index first, and by row index only within the same document, so
            // sorted origins group all rows of one document together.
            if (DocumentIndex < other.DocumentIndex)
                return -1;
            if (DocumentIndex > other.DocumentIndex)
                return 1;
            if (RowIndex < other.RowIndex)
                return -1;
            if (RowIndex > other.RowIndex)
                return 1;
            return 0;
        }

        public void CompactSave(ByteBuffer buf)
        {
            // The document index is written first and the row index second; the ByteBuffer
            // constructor reads them in the same order.
            buf.WriteCompactNumber(DocumentIndex);
            buf.WriteCompactNumber(RowIndex);
        }

        public RowOrigin(ByteBuffer buf)
        {
            // The stored number came from a short in CompactSave, so the cast gives back the same
            // document index for values written by this struct.
            DocumentIndex = (short)buf.ReadCompactNumber();
            RowIndex = buf.ReadCompactNumber();
        }
    }
}
