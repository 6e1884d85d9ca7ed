/*
 * Stores autocomplete candidates in a character trie in which every node on a recorded string's
 * path keeps an item holding the whole string and its hits. A lookup therefore only walks the
 * typed characters and reads the items at the node it reaches. Record keys the path
 * case-sensitively, RecordNotCaseSensitive uses lowercased characters, and RecordRepeated merges
 * hits with the same target text through addMatchToNode. Lookups follow exact characters, try the
 * other case one step at a time, or branch into both cases of each character. All lookups collect
 * through AddHitsToResults, which can drop overlapping termbase hits in favour of the longer one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;

namespace RentaZo.Translation
{
	public class ACPrefixTree
	{
		public ACPrefixTree()
		{
		}

		/// <summary>
		/// Each call adds a new item at every node along the path, so recording a string twice
		/// makes it appear twice in lookups; the root never gets items. Example: "cat" puts an item
		/// for "cat" at the nodes for c, ca and cat.
		/// </summary>
		public void Record(string str, object match)
		{
			if (string.IsNullOrEmpty(str))
			{
				throw new ArgumentException("Recorded string must be non-null, non-empty.");
			}
			Node currNode = root;
			for (int i = 0; i != str.Length; i++)
			{
				char currChar = str[i];
				currNode = currNode.GetNextNode(currChar, true);

				TextItem newTextItem = new TextItem(str, 0);
				newTextItem.AddHit(match);
				currNode.AddTextItem(newTextItem);
			}
		}

        public void RecordNotCaseSensitive(string str, object match)
        {
            if (string.IsNullOrEmpty(str))
            {
                throw new ArgumentException("Recorded string must be non-null, non-empty.");
            }
            Node currNode = root;
            for (int i = 0; i != str.Length; i++)
            {
                // Only the path is lowercased; the stored item keeps str as given, so lookups
                // return the original casing.
                char currChar = char.ToLower(str[i]);
                currNode = currNode.GetNextNode(currChar, true);

                TextItem newTextItem = new TextItem(str, 0);
                newTextItem.AddHit(match);
                currNode.AddTextItem(newTextItem);
            }
        }

		public void RecordRepeated(string str, object match, Segment source)
		{
			if (string.IsNullOrEmpty(str))
			{
				throw new ArgumentException("Recorded string must be non-null, non-empty.");
			}
			Node currNode = root;
			// The hit is wrapped once, and that same object is offered to every node on the path.
			TranslationHitData newHit = new TranslationHitData(match, source);
			for (int i = 0; i != str.Length; i++)
			{
				char currChar = str[i];
				currNode = currNode.GetNextNode(currChar, true);
				// We need to check if a hit contains another or not.
				addMatchToNode(ref currNode, str, newHit, source);
			}
		}

		/// <summary>
		/// Adds a new item only when no item at the node has a Text equal to the hit's target plain
		/// text. Then, for each item with that text, it decides whether to append the hit, swap it
		/// in for an existing one, or leave the list alone.
		/// </summary>
		private void addMatchToNode(ref Node node, string str, TranslationHitData newHit, Segment source)
		{
			bool add;
			if (!node.TextItems.Any(t => string.Compare(t.Text, newHit.GetText2.FinalView.PlainText, false) == 0))
			{
				// When str equals the target text, this new item already holds newHit, so the loop
				// below finds the same source span and leaves it with that single hit.
				TextItem myTI = new TextItem(str, 0);
				myTI.AddHit(newHit);
				node.AddTextItem(myTI);
			}
			bool replace = false;
			int h = 0;
			foreach (TextItem ti in node.TextItems)
			{
				if (string.Compare(ti.Text, newHit.GetText2.FinalView.PlainText, false) == 0)
				{
					// The text is the same...
					add = true;
					foreach (object o in ti.HitList)
					{
						TranslationHitData hit = new TranslationHitData(o, source);
						// Two hits count as duplicates when the stored source text they cover is
						// identical, compared case-sensitively; a duplicate stops the scan without
						// adding.
						string s1 = source.Text.StoredText.Substring(newHit.StartPosInSourceSegment.Value, newHit.LengthInSourceSegment);
						string s2 = source.Text.StoredText.Substring(hit.StartPosInSourceSegment.Value, hit.LengthInSourceSegment); 
						// The incoming hit replaces an existing one when exactly one of the two is
						// a MuseHit and the incoming hit's type has the lower minimum-character
						// setting.
						if (hit.OriginalHitType == TranslationHitTypes.MuseHit && newHit.OriginalHitType != TranslationHitTypes.MuseHit && ImmersiveEditorSettings.Instance.PredictiveTypingMinCharsMuse > ImmersiveEditorSettings.Instance.PredictiveTypingMinCharsNonMuse)
						{
							replace = true;
						}
						else if (newHit.OriginalHitType == TranslationHitTypes.MuseHit && hit.OriginalHitType != TranslationHitTypes.MuseHit && ImmersiveEditorSettings.Instance.PredictiveTypingMinCharsMuse < ImmersiveEditorSettings.Instance.PredictiveTypingMinCharsNonMuse)
						{
							replace = true;
						}
						// Any case-behaviour value other than 2 stops a further hit being appended
						// for the same text; only replacement can still change the list.
						if (ImmersiveEditorSettings.Instance.PredictiveTypingCaseBehavior != 2)
						{
							add = false;
						}
						if (string.Compare(s1, s2, false) == 0)
						{
							add = false;
							break;
						}
						// h stops advancing at the first hit that set replace, so it indexes the
						// hit that is overwritten.
						if (replace == false)
						{
							h++;
						}
					}
					if (add)
					{
						ti.AddHit(newHit);
					}
					else
					{
						if (replace)
						{
							ti.HitList[h] = newHit;
						}
					}
				}
			}
		}

		public void Clear()
		{
			// A fresh root discards every recorded string and hit.
			root = new Node();
		}

		/// <summary>
		/// Case-sensitive walk: any missing character yields an empty list, and so does an empty
		/// prefix, because the root holds no items.
		/// </summary>
		public IEnumerable<KeyValuePair<string,object>> GetPrefixMatches(string pref)
		{
			List<KeyValuePair<string,object>> results = new List<KeyValuePair<string,object>>();

			Node currNode = root;
			for (int i = 0; i != pref.Length; i++)
			{
				char currChar = pref[i];
				currNode = currNode.GetNextNode(currChar, false);
				if (currNode == null)
				{
					break;
				}
			}
			if (currNode == null)
			{
				return results;
			}
			// currNode is the last node in the current pref (so if we have
			// "almember" then it's in "m" currently).
			// Let's see if that node contains a complete term.
			AddHitsToResults(currNode, ref results);
			return results;
		}

        /// <summary>
        /// Follows one path, trying each typed character first as given and then in the other case;
        /// in a tree filled by RecordNotCaseSensitive, an upper typed character thus finds its
        /// lowercase key.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> GetPrefixMatchesNotCaseSensitiveWithLowercaseTree(string pref)
        {
            List<KeyValuePair<string, object>> results = new List<KeyValuePair<string, object>>();

            Node currNode = root;
            for (int i = 0; i != pref.Length; i++)
            {
                char currChar = pref[i];
                currNode = currNode.GetNextNodeNotCaseSensitive(currChar);
                if (currNode == null)
                {
                    break;
                }
            }
            if (currNode == null)
            {
                return results;
            }
            // currNode is the last node in the current pref (so if we have
            // "almember" then it's in "m" currently).
            // Let's see if that node contains a complete term.
            AddHitsToResults(currNode, ref results);
            return results;
        }


        /// <summary>
        /// Collects every node reachable by any upper/lower combination of pref, so "ab" can reach
        /// up to four nodes; a null or empty pref gives an empty list.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> GetPrefixMatchesNotCaseSensitive(string pref)
        {
            List<KeyValuePair<string, object>> results = new List<KeyValuePair<string, object>>();

            List<Node> currNodes = new List<Node>();
            Node currNode = root;
            if (!string.IsNullOrEmpty(pref))
            {
                getMyFinalNodes(currNode, pref[0], currNodes, 1, pref);
            }
            if (currNodes.Count == 0)
            {
                return results;
            }
            // For each node, look for matches and add them
            foreach (Node n in currNodes)
            {
                AddHitsToResults(n, ref results);
            }
            return results;
        }

		/// <summary>
		/// Only items with StartPos 0 contribute, which covers every item created in this class;
		/// non-termbase hits are always added.
		/// </summary>
		private void AddHitsToResults(Node node, ref List<KeyValuePair<string, object>> results)
		{
			foreach (TextItem ti in node.TextItems)
			{
				if (ti.StartPos == 0)
				{
					foreach (object o in ti.HitList)
					{
                        bool add = true;
                        // With the longest-match filter on, a new TBHit removes earlier TBHit
                        // results whose span it covers and is skipped if an earlier one covers it;
                        // spans of equal length never affect each other. Example: an existing hit
                        // at 5 with length 3 is removed by a new one at 4 with length 6.
                        if (LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled)
                        {
                            if (o is TBHit)
                            {
                                TBHit hit = o as TBHit;
                                for (int i = 0; i < results.Count; i++)
                                {
                                    if (results[i].Value is TBHit)
                                    {
                                        TBHit result = results[i].Value as TBHit;
                                        if (hit.LengthInSegment != result.LengthInSegment)
                                        {
                                            if ((hit.StartPosInSegment <= result.StartPosInSegment)
                                                && (hit.StartPosInSegment + hit.LengthInSegment >= result.StartPosInSegment + result.LengthInSegment))                                            {
                                                results.RemoveAt(i);
                                                // Steps back so the element that moved into index i
                                                // is checked too.
                                                i--;
                                            }
                                            else if ((hit.StartPosInSegment >= result.StartPosInSegment)
                                                && (hit.StartPosInSegment + hit.LengthInSegment <= result.StartPosInSegment + result.LengthInSegment))
                                            {
                                                add = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (add)
                        {
                            results.Add(new KeyValuePair<string, object>(ti.Text, o));
                        }
					}
				}
			}
		}

		/// <summary>
		/// This function gets all upper and lower cases of the current character and searches them in the tree.
		/// </summary>
		private void getMyFinalNodes(Node me, char c, List<Node> myNodes, int nextPos, string prefix)
		{
			// Recursion goes one level per prefix character and splits wherever both cases exist
			// in the tree; a character with no case variant, such as a digit, follows one path.
			// nextPos is the index of the next character to match.
			if (me == null)
			{
				return;
			}
			Node node1 = me.GetNextNode(c, false);
			char c2;
			if (char.IsUpper(c))
			{
				c2 = char.ToLower(c);
			}
			else
			{
				c2 = char.ToUpper(c);
			}
			Node node2;
			if (c2 == c)
			{
				node2 = null;
			}
			else
			{
				node2 = me.GetNextNode(c2, false);
			}
			if (nextPos == prefix.Length)
			{
				if (node1 != null)
				{
					myNodes.Add(node1);
				}
				if (node2 != null)
				{
					myNodes.Add(node2);
				}
				return;
			}
			getMyFinalNodes(node1, prefix[nextPos], myNodes, nextPos + 1, prefix);
			getMyFinalNodes(node2, prefix[nextPos], myNodes, nextPos + 1, prefix);
		}


        /// <summary>
        /// Same splicing as the transformer's helper: typed characters, then the match from index
        /// prefix.Length on.
        /// </summary>
        private string appendPrefixAndHit(string prefix, string matchText)
        {
            return prefix + matchText.Substring(prefix.Length, matchText.Length - prefix.Length);
        }

        private bool hasUpper(string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                return false;
            }
            for (int i = 0; i < prefix.Length; i++)
            {
                if (Char.IsUpper(prefix[i]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool isWholeUpper(string s)
        {
            // Whitespace counts as upper here, and an empty string returns true because All holds
            // for an empty sequence.
            bool isUpper = s.All<char>(c => Char.IsUpper(c) || Char.IsWhiteSpace(c));
            return isUpper;
        }

		/// <summary>
		/// One candidate string at a node together with the hits recorded for it; HitList returns
		/// the list itself, so callers can overwrite entries by index.
		/// </summary>
		private class TextItem
		{
			public readonly string Text;

			private List<object> hitList;

			public readonly int StartPos;

			public List<Object> HitList
			{
				get { return hitList; }
			}

			public TextItem(string text, int startPos)
			{
				this.Text = text;
				this.hitList = new List<object>();
				this.StartPos = startPos;
			}

			public void AddHit(object hit)
			{
				hitList.Add(hit);
			}
		}

		private class Node
		{
			/// <summary>
			/// With createIfNeeded false, a missing child gives null and nothing is allocated;
			/// otherwise the child map is created lazily and the new node is stored under c.
			/// </summary>
			public Node GetNextNode(char c, bool createIfNeeded)
			{
				Node produced;
                if (nextNodes == null || !nextNodes.TryGetValue(c, out produced))
                {
                    if (!createIfNeeded)
                    {
                        return null;
                    }
                    if (nextNodes == null)
                    {
                        nextNodes = new Dictionary<char, Node>();
                    }
                    produced = new Node();
                    nextNodes[c] = produced;
                }
				return produced;
			}

            public Node GetNextNodeNotCaseSensitive(char c)
            {
                Node produced;
                char newChar;
                // The exact character is tried before its other-case form, so when both children
                // exist the exact one is returned.
                newChar = char.IsUpper(c) ? char.ToLower(c) : char.ToUpper(c);
                if (nextNodes == null || (!nextNodes.TryGetValue(c, out produced) && !nextNodes.TryGetValue(newChar, out produced)))
                {
                    return null;
                }
                return produced;
            }

			public void AddTextItem(TextItem ti)
			{
				this.textItems.Add(ti);
			}

			public IEnumerable<TextItem> TextItems
			{
				get { return this.textItems; }
			}

			private List<TextItem> textItems = new List<TextItem>();
			public int TextItemCount
			{
				get { return this.textItems.Count; }
			}

            /// <summary>
            /// Null until the first child is created, which keeps leaf nodes without a dictionary.
            /// </summary>
            private Dictionary<char, Node> nextNodes;
        }

        private Node root = new Node();
	}
}
