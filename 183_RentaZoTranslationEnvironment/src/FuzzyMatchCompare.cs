using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.CoreStructures;
using System.Linq;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// Szegmensek összehasonlítására és jelöléseire.
	/// </summary>
	public class SegmentCompareData
	{
		public RentaZo.CoreStructures.Segment OriginalSegment		{ get; private set; }
		public RentaZo.CoreStructures.Segment ChangedSegment		{ get; private set; }

		public List<SegmentDifference> OriginalDifferences		{ get; private set; }
		public List<SegmentDifference> ChangedDifferences		{ get; private set; }

		private AnalyzedSegment originalAnalyzed = null;		//OriginalSegment segmented version
		private AnalyzedSegment changedAnalyzed = null;			//ChangedSegment segmented version
		
		#region construct
		public SegmentCompareData(RentaZo.CoreStructures.Segment segment1, RentaZo.CoreStructures.Segment segment2)
		{
			OriginalSegment = segment1;
			ChangedSegment = segment2;
			compareSegments();
		}
		#endregion

		private void compareSegments()
		{
			// Both segments are split into words with the TM tokenizer, because the operation
			// positions below are indexes into these word arrays.
			originalAnalyzed = AnalyzedSegment.BuildWordsForTM(OriginalSegment);
			changedAnalyzed = AnalyzedSegment.BuildWordsForTM(ChangedSegment);

			List<SegmentDiffOperation> operations = SegmentDifferenceCreator.CompareSegments(originalAnalyzed, changedAnalyzed);		// Compare segments
			// The grouping below joins words only when their indexes follow each other, so the
			// operations must be sorted by the side being decorated before each pass.
			operations.Sort(delegate(SegmentDiffOperation x, SegmentDiffOperation y)
			{
				return x.OriginalPosition.CompareTo(y.OriginalPosition);
			});					//Orders operations by OriginalPosition

			OriginalDifferences = createOneSegmentDifferences(operations, originalAnalyzed, changedAnalyzed, true);	// marks words that differs from changedSegment

			// The list is sorted again in place, by the changed side's positions, for the second
			// pass.
			operations.Sort(delegate(SegmentDiffOperation x, SegmentDiffOperation y)
			{
				return x.DestinationPosition.CompareTo(y.DestinationPosition);
			});																	//Orders operations by DestinationPosition

			ChangedDifferences = createOneSegmentDifferences(operations, originalAnalyzed, changedAnalyzed, false);			// marks words that differs from originalSegment

			// This must run after both lists exist, because it pairs deletions on one side with
			// insertions on the other.
			markChanges();
		}
		
		/// <summary>
		/// Creates a collection of SegmentDifference which contains informations about the segment.
		/// </summary>
		/// <param name="allOperations"></param>
		/// <param name="segment1"></param>
		/// <param name="segment2"></param>
		/// <param name="source"></param>
		/// <returns>A collection of SegmentDifference which contains informations about the segment. Like: which words are differ, etc.</returns>
		private List<SegmentDifference> createOneSegmentDifferences(List<SegmentDiffOperation> allOperations, AnalyzedSegment segment1, AnalyzedSegment segment2, bool source)
		{
			List<SegmentDifference> retSegmentDifferences = new List<SegmentDifference>();

			AnalyzedSegment.Word currentWord;
			int otherPosition;

			SegmentDifference currentSegmentDifference = null;														//current SegmentDifference which we are decorating with differences

			DiffOperationTypes lastActiveDiffType = DiffOperationTypes.Delete;

			int lastWordIndex = 0;
			int wordIndex;
			
			bool diffChanged = false;
			
			for (int i = 0; i < allOperations.Count; i++)															//iterates the operations
			{
				diffChanged = false;
				SegmentDiffOperation currentOperation = allOperations[i];											//we mark the selected operation

				// An operation with no position on this side, for example an insert seen from the
				// original side, has no word to mark here.
				if ((source && (currentOperation.OriginalPosition == -1)) || (!source && (currentOperation.DestinationPosition == -1)))
				{
					continue;																						//if nothing changed, we should do nothing
				}
				
				//sets the position to indicate where to put the decoration, and who changed compared with the other.
				if (source)
				{
					wordIndex = currentOperation.OriginalPosition;
					currentWord = segment1.Words[wordIndex];
					
					if (currentOperation.DestinationPosition == -1)
					{
						otherPosition = -1;
					}
					else
					{
						otherPosition = segment2.Words[currentOperation.DestinationPosition].Start;
					}
				}
				else
				{
					wordIndex = currentOperation.DestinationPosition;
					currentWord = segment2.Words[wordIndex];
					if (currentOperation.OriginalPosition == -1)
					{
                        otherPosition = -1;
					}
					else
					{
						otherPosition = segment1.Words[currentOperation.OriginalPosition].Start;
					}
				}

				// A new block starts whenever the word does not directly follow the previous one,
				// e.g. indexes 3 then 5.
				if (wordIndex - lastWordIndex != 1 || currentSegmentDifference == null)							//check if we should or not create a new differend source for the decoration.
				{
					diffChanged = true;
				}

				// Punctuation never splits a block on a change of type, so it joins the block
				// before it.
				if (lastActiveDiffType != currentOperation.Type && !currentWord.Punctuation)					//if the operationType is different, a new differencie needed.
				{
					diffChanged = true;
				}

				if (diffChanged)
				{
					if (currentSegmentDifference != null)
					{
						retSegmentDifferences.Add(currentSegmentDifference);									//if the object is alive, we store it in ret.
					}
					currentSegmentDifference = new SegmentDifference(currentOperation.Type);					//create a new object
				}

				lastWordIndex = wordIndex;																		//Stores the wordIndex
				lastActiveDiffType = currentOperation.Type;														//stores the currentOperation 
                // The DiffWord constructor throws unless the other-side position is -1 exactly
                // when the type is not Move.
                currentSegmentDifference.AddWord(new DiffWord(currentWord.Start, currentWord.Length, currentWord.Punctuation, currentWord.Asian, currentOperation.Type, wordIndex, otherPosition));
			}
			
			if (currentSegmentDifference != null)																// at the end of the iteration, we store the last decorated object.
			{
				retSegmentDifferences.Add(currentSegmentDifference);
			}

			return retSegmentDifferences;
		}

		/// <summary>
		/// according to the two segment, we decide to mark the decorated changed or not.
		/// </summary>
		private void markChanges()
		{
            if ((OriginalDifferences == null) || (OriginalDifferences.Count == 0) || (ChangedDifferences == null) || (ChangedDifferences.Count == 0))
			{
				return;
			}

			int deleteCount = OriginalDifferences.Count(d => d.DiffType == DiffOperationTypes.Delete);
			int insertCount = ChangedDifferences.Count(d => d.DiffType == DiffOperationTypes.Insert);

			// If the number of deletions and insertions differs by more than 2 (e.g. 5 against 2),
			// the blocks are paired by their neighbouring words instead of by order.
			if (Math.Abs(deleteCount - insertCount) > 2)
			{
				markChangesByEnvironment();
				return;
			}

			int originalIx = 0;
			int changedIx = 0;
			
			// The first deletion and first insertion are paired when both open their lists and
			// neither is punctuation only.
			if ((OriginalDifferences[0].DiffType == DiffOperationTypes.Delete) &&
				(ChangedDifferences[0].DiffType == DiffOperationTypes.Insert) &&
				(!OriginalDifferences[0].OnlyPunctuation) &&
				(!ChangedDifferences[0].OnlyPunctuation))
			{
				OriginalDifferences[0].DiffType = ChangedDifferences[0].DiffType = DiffOperationTypes.Change;
				originalIx = 1;
				changedIx = 1;
			}
			
			// The n-th deletion that is not punctuation only is paired with the n-th such
			// insertion. Anything left over keeps its type.
			while ((originalIx < OriginalDifferences.Count) && (changedIx < ChangedDifferences.Count))
			{
				if ((OriginalDifferences[originalIx].DiffType != DiffOperationTypes.Delete) ||
					(OriginalDifferences[originalIx].OnlyPunctuation))
				{
					originalIx++;
					continue;
				}
				
				if ((ChangedDifferences[changedIx].DiffType != DiffOperationTypes.Insert) ||
					(ChangedDifferences[changedIx].OnlyPunctuation))
				{
					changedIx++;
					continue;
				}
				
				OriginalDifferences[originalIx].DiffType = ChangedDifferences[changedIx].DiffType = DiffOperationTypes.Change;
				
				originalIx++;
				changedIx++;
			}
		}

		/// <summary>
		/// Marks the differences by environment.
		/// </summary>
		private void markChangesByEnvironment()
		{
            if ((OriginalDifferences == null) || (OriginalDifferences.Count == 0) || (ChangedDifferences == null) || (ChangedDifferences.Count == 0))
			{
				return;
			}
			
			for (int originalIx = 0; originalIx < OriginalDifferences.Count; originalIx++)
			{
				SegmentDifference originalSegmentDifference = OriginalDifferences[originalIx];
				
				// Blocks that were already paired (Change) and Move blocks are never paired again.
				if (originalSegmentDifference.DiffType == DiffOperationTypes.Change || originalSegmentDifference.DiffType == DiffOperationTypes.Move)
				{
					continue;
				}
				
				for (int changedIx = 0; changedIx < ChangedDifferences.Count; changedIx++)
				{
					SegmentDifference modifiedSegmentDifference = ChangedDifferences[changedIx];
					
					if(modifiedSegmentDifference.DiffType == DiffOperationTypes.Change || modifiedSegmentDifference.DiffType == DiffOperationTypes.Move)
					{
						continue;
					}
					
					if(originalSegmentDifference.OnlyPunctuation != modifiedSegmentDifference.OnlyPunctuation)
					{
						continue;
					}

					// The words on either side are compared only by length, not by text. A block
					// at the start of its segment skips the check on the word before it.
					if(originalSegmentDifference.Words[0].WordIndex > 0 && modifiedSegmentDifference.Words[0].WordIndex > 0)
					{
						int origPrevWordLength = originalAnalyzed.Words[originalSegmentDifference.Words[0].WordIndex - 1].Length;
						int modifPrevWordLength = changedAnalyzed.Words[modifiedSegmentDifference.Words[0].WordIndex - 1].Length;

						if (origPrevWordLength != modifPrevWordLength)
						{
							continue;
						}
					}
						
					int origLastWordIx = originalSegmentDifference.Words[originalSegmentDifference.Words.Count - 1].WordIndex;
					int modifLastWordIx = modifiedSegmentDifference.Words[modifiedSegmentDifference.Words.Count - 1].WordIndex;

					// A block that ends at the end of its segment skips the check on the word
					// after it.
					if (origLastWordIx < originalAnalyzed.Words.Length - 1 && modifLastWordIx < changedAnalyzed.Words.Length - 1)
					{
						if (originalAnalyzed.Words[origLastWordIx + 1].Length != changedAnalyzed.Words[modifLastWordIx + 1].Length)
						{
							continue;
						}
					}

					originalSegmentDifference.DiffType = modifiedSegmentDifference.DiffType = DiffOperationTypes.Change;
					// Each original block is paired with at most one changed block, the first that
					// qualifies.
					break;
				}
			}
    	}

		/// <summary>
		/// Only for debug - makes the difference results in a string, which is easy to save and read.
		/// </summary>
		/// <returns>Makes the the result to a string format, which is usefull for debug</returns>
		public string CompareDataToString()
		{
			StringBuilder sb = new StringBuilder();
			int lastIx;
			int recalculatedLastIx;

			char decorationChar;

			sb.AppendLine(this.OriginalSegment.FinalText.StoredText);

			lastIx = 0;
			recalculatedLastIx = 0;
			int startBeforeSpaces = 0;

			foreach (SegmentDifference difference in this.OriginalDifferences)
			{
				startBeforeSpaces = lastIx;

				// Every block is assumed to hold at least one word, which holds for blocks built
				// by createOneSegmentDifferences.
				for (; startBeforeSpaces < difference.Words[0].Start; startBeforeSpaces++)
				{
					sb.Append(" ");
				}

				// Each word is marked with one letter: c for change, d for delete, i for insert,
				// and m for move or anything else.
				if (difference.DiffType == DiffOperationTypes.Change) decorationChar = 'c';
				else if (difference.DiffType == DiffOperationTypes.Delete) decorationChar = 'd';
				else if (difference.DiffType == DiffOperationTypes.Insert) decorationChar = 'i';
				else decorationChar = 'm';

				recalculatedLastIx = startBeforeSpaces;
						
				for (int i = 0; i < difference.Words.Count; i++)
				{
					DiffWord word = difference.Words[i];
					for (; recalculatedLastIx < word.Start; recalculatedLastIx++)
					{
						sb.Append(" ");
					}

					recalculatedLastIx = word.Start;
							
					for (; recalculatedLastIx < word.Start + word.Length; recalculatedLastIx++)
					{
						sb.Append(decorationChar);
					}
				}

				lastIx = recalculatedLastIx;
			}

			sb.AppendLine();
			sb.AppendLine();

			sb.AppendLine(this.ChangedSegment.FinalText.StoredText);

			// The counters are reset so the changed segment's marker line starts at column 0.
			startBeforeSpaces = lastIx = recalculatedLastIx = startBeforeSpaces = 0;

			foreach (SegmentDifference difference in this.ChangedDifferences)
			{
				startBeforeSpaces = lastIx;

				for (; startBeforeSpaces < difference.Words[0].Start; startBeforeSpaces++)
				{
					sb.Append(" ");
				}

				if (difference.DiffType == DiffOperationTypes.Change) decorationChar = 'c';
				else if (difference.DiffType == DiffOperationTypes.Delete) decorationChar = 'd';
				else if (difference.DiffType == DiffOperationTypes.Insert) decorationChar = 'i';
				else decorationChar = 'm';

				recalculatedLastIx = startBeforeSpaces;

				for (int i = 0; i < difference.Words.Count; i++)
				{
					DiffWord word = difference.Words[i];
					for (; recalculatedLastIx < word.Start;recalculatedLastIx++)
					{
						sb.Append(" ");
					}

					recalculatedLastIx = word.Start;
							
					for (; recalculatedLastIx < word.Start + word.Length; recalculatedLastIx++)
					{
						sb.Append(decorationChar);
					}
				}

				lastIx = recalculatedLastIx;
			}

			return sb.ToString();
		}
	}

	/// <summary>
	/// Előidézett szegmens eltérés, ami 2 modifikált szegmenst hozna létre. 
	/// Ezt összeadtam a MOVE jelölés miatt is.
	/// </summary>
	public class SegmentDifference
	{
		/// <summary>
		/// Word-ök egy osztálya, ami azért jó, hogy rendezetten berakhassuk diff word-öket
		/// </summary>
		public class DiffWords
		{
			//DiffWord-öket tartalmazó List.
			private List<DiffWord> words;

			/// <summary>
			/// Ctor.
			/// </summary>
			public DiffWords()
			{
				this.words = new List<DiffWord>();
			}
			
			/// <summary>
			/// A DiffWord lekérése bármelyik indexről
			/// </summary>
			/// <param name="ix"></param>
			/// <returns></returns>
			public DiffWord this[int ix]
			{
				get { return this.words[ix]; }
			}

			/// <summary>
			/// Az elemek száma
			/// </summary>
			public int Count
			{
				get { return this.words.Count; }
			}

			/// <summary>
			/// Szó hozzáadása a kollekcióhoz
			/// </summary>
			/// <param name="word"></param>
			public void AddWord(DiffWord word)
			{
				words.Add(word);
			}

			/// <summary>
			/// Keresés a listában
			/// </summary>
			/// <param name="match"></param>
			/// <returns></returns>
			public int FindIndex(Predicate<DiffWord> match)
			{
				return this.words.FindIndex(match);
			}
		}

		/// <summary>
		/// A word-ök kollekciója
		/// </summary>
		public DiffWords Words			{ get; private set; }

		/// <summary>
		/// Ezért történt a módosítás
		/// </summary>
		public DiffOperationTypes DiffType										{ get; set; }

		/// <summary>
		/// Coverage states for fuzzybar painting.
		/// </summary>
		public CoverageTypes CoverageType										{ get; set; }

		/// <summary>
		/// C'tor
		/// </summary>
		/// <param name="diffType">Összefoglaló hogy milyen differencia keletkezett</param>
		public SegmentDifference(DiffOperationTypes diffType)
		{
			DiffType = diffType;
			Words = new DiffWords();
			CoverageType = CoverageTypes.Nothing;
            // A block starts as punctuation only; the first word that is not punctuation clears
            // this for good.
            OnlyPunctuation = true;
		}

        /// <summary>
        /// Szó hozzáadása
        /// az OnlyPunctuation és a MOVE esetét állítjuk be itt is.
        /// </summary>
        /// <param name="word"></param>
        public void AddWord(DiffWord word)
        {
            this.Words.AddWord(word);
            if (OnlyPunctuation && !word.Punctuation)
            {
                OnlyPunctuation = false;
            }

            // In a Move block, the first moved-away word that is not punctuation takes over the
            // block's type.
            if (DiffType == DiffOperationTypes.Move && !word.Punctuation && word.DiffType != DiffOperationTypes.Move)
            {
                DiffType = word.DiffType;
                return;
            }

            // A block that so far holds only punctuation becomes a Move block when a moved word is
            // added.
            if (DiffType != DiffOperationTypes.Move && OnlyPunctuation && word.DiffType == DiffOperationTypes.Move)
            {
                DiffType = DiffOperationTypes.Move;
            }
        }
        
		/// <summary>
		/// Descripes if the difference only contains punctuations or not
		/// </summary>
		public bool OnlyPunctuation { get; private set; }

		/// <summary>
		/// Visszaadja a módosítások összesített hosszát
		/// </summary>
		public int DiffLength
		{
			get
			{
				if ((this.Words == null) || (this.Words.Count == 0))
				{
					return 0;
				}
				else
				{
					// The span runs from the first word's start to the last word's end, gaps
					// included. For words at 2 (length 3) and 10 (length 4), it is 14 - 2 = 12.
					return (this.Words[this.Words.Count - 1].Start + this.Words[this.Words.Count - 1].Length) - this.Words[0].Start;
				}
			}
		}
	}

	public class SegmentDiffOperation
	{
		/// <summary>
		/// Ok amiért keletkezett az módosítás
		/// </summary>
		public DiffOperationTypes Type;

		/// <summary>
		/// Eredeti segment módosítás pozíciója
		/// </summary>
		public int OriginalPosition;

		/// <summary>
		/// Módosítandó segment módosítás pozíciója
		/// </summary>
		public int DestinationPosition;

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="originalPos"></param>
		/// <param name="destinationPos"></param>
		public SegmentDiffOperation(DiffOperationTypes type, int originalPos, int destinationPos)
		{
			// A position of -1 means the word has no counterpart on that side.
			DestinationPosition = destinationPos;
			OriginalPosition = originalPos;
			Type = type;
		}
	}
}
