/*
 * Keeps a typed list of Text elements together with a cached concatenation of their non-whitespace
 * texts. Add appends to the cache directly, while Insert and the removal methods rebuild it
 * through calcFullText, so FullText matches the list as long as items change only through these
 * methods. Join, Add(TextCollection) and SplitByTab build collections through Add, and ToList
 * splits a collection into groups at whitespace elements.
 */
using System;
using System.Collections;
using System.Text;

namespace RentaZo.DocConverters.TTX
{
	public class TextCollection: CollectionBase
	{
		private StringBuilder fullText = new StringBuilder();
		public string FullText
		{
			get
			{
				return fullText.ToString();
			}
		}

		/// <summary>
		/// Rebuilt on each call and includes whitespace elements, unlike FullText.
		/// </summary>
		public StringBuilder FullTextWithWS
		{
			get
			{
				StringBuilder retVal = new StringBuilder();
				for (int i = 0; i<this.Count;i++)
				{
					retVal.Append(this[i].text);
				}
				return retVal;
			}
		}

		public TextCollection SplitByTab()
		{
			TextCollection retVal = new TextCollection();
			for(int i=0; i<this.Count; i++)
			{
				TextCollection textcoll = this[i].SplitByTab();
				foreach(Text item in textcoll)
					retVal.Add(item);
			}
			return retVal;
		}

		public Text this[int index]
		{
			get
			{
				return (Text)List[index];
			}
		}

		public int Add(Text value)
		{
           
                int id = List.Add(value);
                if (!value.wsText)
                {
                   fullText.Append(value.text); 
                }
                return id;       
		}

		public void Insert(int index, Text value)
		{
			List.Insert(index, value);
			calcFullText();
		}

		public void RemoveAt(int index)
		{
			List.RemoveAt(index);
			calcFullText();
		}

		public void Remove(Text t)
		{
			List.Remove(t);
			calcFullText();
		}

		/// <summary>
		/// Declared with new, so it resets the cache only when called through a TextCollection
		/// reference.
		/// </summary>
		public new void Clear()
		{
			List.Clear();
			fullText.Remove(0,fullText.Length);
		}

		private void calcFullText()
		{
			fullText.Remove(0,fullText.Length);
			for(int i=0; i!=this.Count; i++)
			{
				if (!this[i].wsText)
					fullText.Append(this[i].text);
			}
		}

		public bool Contains(Text value)
		{
			return List.Contains(value);
		}

		public void Add(TextCollection tc)
		{
			for (int i = 0; i < tc.Count; i++)
			{
				this.Add(tc[i]);
			}
		}

		public static TextCollection Join (TextCollection tc1, TextCollection tc2)
		{
			TextCollection returnValue = new TextCollection ();
			for (int i = 0; i < tc1.Count; i++)
			{
				returnValue.Add (tc1[i]);
			}
			for (int i = 0; i < tc2.Count; i++)
			{
				returnValue.Add (tc2[i]);
			}
			return returnValue;
		}

		/// <summary>
		/// Each whitespace element that is neither first nor last starts a new group, while the
		/// first and last elements always join the current group. Example: [A][ws][B][ws][C] gives
		/// [A], [ws B], [ws C]; an empty collection gives an empty array.
		/// </summary>
		public static TextCollection[] ToList (TextCollection t)
		{
			TextCollection tempcol = new TextCollection ();
			ArrayList al = new ArrayList ();
			for (int i = 0; i < t.Count; i++)
			{
				if (i == 0 || i == t.Count-1) {
					tempcol.Add (t[i]);
				} else {
					if (t[i].wsText) {
						al.Add (tempcol);
						tempcol = new TextCollection ();
						tempcol.Add (t[i]);
					} else {
						tempcol.Add (t[i]);
					}
				}
			}
			if (tempcol.Count != 0) 
			{
				al.Add (tempcol);
			}
			TextCollection[] retVal = new TextCollection[al.Count];
			al.CopyTo (retVal);
			return retVal;
		}
	}
}
