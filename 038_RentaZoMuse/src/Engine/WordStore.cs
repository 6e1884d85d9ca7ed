/*
 * Collects word frequencies from segments, keyed by the hash of each word's text, and then trims
 * and marks them. AddWords runs once per segment and updates the shared statistics counters.
 * NormaliseWords then folds capitalised forms into their lower-case forms, flags keywords and
 * drops the tail of the frequency-sorted list, and DumpResults writes what is left. CompactSave
 * and the ByteBuffer constructor write and read the lower-case flag and the hash-to-item map in
 * the same order.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System.IO;

namespace RentaZo.Muse.Engine
{
	internal class WordStore : ICompactSerializable
	{
		#region ctor, and fields and properties

		/// <summary>
		/// Shared statistics object: its counters add up across all AddWords calls, and
		/// NormaliseWords uses them to get the total word volume.
		/// </summary>
		private WordProcessingDetails statistics;
		bool forceLowerCaseNormalization;

        /// <summary>
        /// Builds a new list from the current entries, ordered by HashKeySorter's own comparison.
        /// </summary>
        private List<HashKeySorter> createFequencySortedKeyList()
        {
            List<HashKeySorter> freqSortedWordKeys = new List<HashKeySorter>();
		    foreach(int key in myWords.Keys)
				freqSortedWordKeys.Add(new HashKeySorter(key, myWords[key].frequency));
			freqSortedWordKeys.Sort();
            return freqSortedWordKeys;
        }

		private Dictionary<int, WordItem> myWords = new Dictionary<int, WordItem>();
		public WordStore(WordProcessingDetails myStatistics, bool forceLowerCase=false)
		{
			statistics = myStatistics;
			forceLowerCaseNormalization = forceLowerCase;
		}

		public bool ContainsKey(int key)
		{
			return myWords.ContainsKey(key);
		}

		public bool IsKeyWord(int key)
		{
			// The dictionary indexer throws for an absent key, so check ContainsKey first.
			return myWords[key].isKeyWord;
		}

		#endregion

		#region adding words from a segment

		public void AddWords(Segment s)
		{
			//first the word break
			AnalyzedSegment asg = AnalyzedSegment.BuildWordsForTM(s.FinalView);
			for(int i=0;i<asg.Words.Length;i++)
			{
				statistics.allAddedWordCount++;
			    // Entity words are counted under hapaxCount and, like punctuation, are never
			    // stored.
			    if (asg.EntityWordInfos[i] != EntityWordInfo.NotEntity)
			    {
			        statistics.hapaxCount++;
			        continue;
			    }
			    if (asg.Words[i].Punctuation)
				{
					statistics.punctuationCount++;
					continue;
				}
				string wordText = s.FinalView.PlainText.Substring(asg.Words[i].Start, asg.Words[i].Length);
				if(forceLowerCaseNormalization)
					wordText = wordText.ToLower();
				int hash = StringHasher.GetHash(wordText);
				if(!myWords.ContainsKey(hash))
				{
					WordItem wi = new WordItem(); 
					// This hash links the form to its lower-case form for normaliseCapitalisation.
					// With forced lower case it equals the key, so nothing gets merged.
					wi.lowerCaseHash = StringHasher.GetHash(wordText.ToLower());
					wi.frequency = 1;
					wi.text = wordText;
					myWords.Add(hash, wi);
				}
				else
					myWords[hash].frequency ++;
			}
		}
		#endregion

		#region normalise and dump
		/// <summary>
		/// Generic procedure for normalising the collected words
		/// </summary>
		public void NormaliseWords(MuseProgressHelper myProgressContext, int diffFreq, int freqWordVolCutPercent, int keyWordVolCutPercent)
		{
			statistics.allWordTypesBeforeNormalisation = myWords.Keys.Count;
			normaliseCapitalisation(diffFreq);
			statistics.allWordTypesAfterNormalisation = myWords.Keys.Count;
			List<HashKeySorter> freqSortedWordKeys = createFequencySortedKeyList();
			
			// The volume base leaves out entities and punctuation, so it matches the words
			// actually stored.
			int totalWordCnt = statistics.allAddedWordCount - statistics.hapaxCount - statistics.punctuationCount;
			int collectedWordCount = 0;
			int lastWordFrequency = -1;
			int state = 0; //before freq cutoff=0 , after freq cutoff=1, after keyword cutoff=2
			int keyWordCount = 0;
			int cnt = 0;
			// Entries can be removed inside this loop because it runs over the separate sorted
			// list, not over the dictionary.
			foreach(HashKeySorter si in freqSortedWordKeys)
			{
				// Cancellation is checked every 1000 entries. Returning early leaves the removal
				// partial and leaves keywordTypeCnt and wordTypeCnt unset.
				if(cnt++ % 1000 == 0 && myProgressContext.CheckCancelAndSetProgress(cnt, freqSortedWordKeys.Count))
					return;
				collectedWordCount += si.frequency;
				if(state == 2) //after keyword cutoff: remove all trailing elements
					myWords.Remove(si.hashKeyInOriginal);
				else
				{
					// Cutoffs are tested only when the frequency changes, so each word in a run of
					// equal frequency gets the same outcome as the first word of that run.
					if(lastWordFrequency == si.frequency)
					{
						if(state == 1) //we are in keyword mode
						{
							myWords[si.hashKeyInOriginal].isKeyWord = true;
							keyWordCount++;
						}
					}
					else
					{
						lastWordFrequency = si.frequency;
						// With totalWordCnt 1000, freqWordVolCutPercent 20 and
						// keyWordVolCutPercent 90, a running volume of 250 gives 25 and marks
						// keywords, and a volume of 900 gives 90 and starts removal.
						int actualPercent = collectedWordCount * 100 / totalWordCnt;
						if(actualPercent >= keyWordVolCutPercent) // actual frequency cutoff border
						{
							statistics.highestRemovedWordFrequency = lastWordFrequency;
							myWords.Remove(si.hashKeyInOriginal);//remove this element
							state = 2;//set mode after key cutoff --> remove all trailing elements
						}
						else if(actualPercent >= freqWordVolCutPercent) 
						{
							myWords[si.hashKeyInOriginal].isKeyWord = true;
							keyWordCount++;
							state = 1; //we are in key word mode
						}
					}
				}
			}
			statistics.keywordTypeCnt = keyWordCount;
			statistics.wordTypeCnt = myWords.Count;
		}


		private void normaliseCapitalisation(int diffFreq)
		{
			//let's try to normalise the case: 
			List<int> emptiedKeys = new List<int>();
			foreach(int hash in myWords.Keys)
			{
				WordItem i = myWords[hash];
				if(hash==i.lowerCaseHash)
					continue;
				if(!myWords.ContainsKey(i.lowerCaseHash))
					continue;
				WordItem low = myWords[i.lowerCaseHash];
				// This is an integer ratio: a lower-case frequency of 7 against a capitalised 2
				// gives 3, so with diffFreq 3 the capitalised form is merged and the lower-case
				// frequency becomes 9.
				if((low.frequency / i.frequency) >= diffFreq)
				{
					low.frequency += i.frequency ;
					i.frequency = 0;
					// Removal waits until after the loop because removing from the dictionary
					// while enumerating its keys throws.
					emptiedKeys.Add(hash);
				}
			}
			foreach(int key in emptiedKeys)
				myWords.Remove(key);
		}

		/// <summary>
		/// Dumps the result to the given writer
		/// </summary>
		public void DumpResults(TextWriter logStream)
		{
		    List<HashKeySorter> freqSortedWordKeys = createFequencySortedKeyList();
			int totalWordCnt = 0;
			
			// Percentages use the frequencies of the entries left after normalisation, not the
			// original volume.
			foreach(KeyValuePair<int, WordItem> i in myWords)
			    totalWordCnt += i.Value.frequency;
			int sumFreq;
			sumFreq = 0;
			foreach (HashKeySorter hksi in freqSortedWordKeys)
			{
			    WordItem witem = myWords[hksi.hashKeyInOriginal];
			    sumFreq += witem.frequency;
			    // Each line is frequency;cumulative percent;text, with an asterisk added for
			    // keywords.
			    logStream.Write(witem.frequency.ToString() + ";" + (sumFreq*100/totalWordCnt).ToString()+"%;" + witem.text);
			    if(witem.isKeyWord) logStream.Write("*");
			    logStream.WriteLine();
			}
			statistics.DumpResults(logStream);
		}
		#endregion
		#region serialize/deserialize 

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
			// Flag 1 records forced lower case. The statistics object is not part of the saved
			// data.
			if(forceLowerCaseNormalization) helper.SetFlag(1);;
            helper.SaveFlags();
			// The count comes first, then key and item pairs, which is the order the ByteBuffer
			// constructor reads.
			buf.WriteInt(myWords.Count);
			foreach (int key in myWords.Keys)
			{
				buf.WriteInt(key);
				myWords[key].CompactSave(buf);
			}
		}

		public WordStore(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);
			forceLowerCaseNormalization = helper.IsFlagSet(1);;
			int i=buf.ReadInt();
			while(i-- >0)
			{
				int key = buf.ReadInt();
				myWords.Add(key, new WordItem(buf));
			}
			// When the helper reports a skip region, reading moves to its end.
			if (helper.GetSkipBytes())
				helper.SkipToEndOfSkipRegion();
		}

		#endregion
	}
}
