using System.Text.RegularExpressions;
using System;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	/// <summary>
	/// A string-to-string map kept in two parallel arrays. Lookups are linear and the arrays grow
	/// by one element on each new key.
	/// </summary>
	public class StrDict
	{
		private string[] Index;
		private string[] Value;

		public StrDict()
		{
			Index = new string[0];
			Value = new string[0];
		}

		/// <summary>
		/// Adds a new index and value to the structure
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="value">Value</param>
		public void Add(string index, string value)
		{
			// Adding an existing key appends value to that key's current value instead of
			// replacing it; for example, "a" then "b" gives "ab".
			bool b = false;

			for (int i = 0; i <= Index.GetUpperBound(0); i++)
			{
			    if (Index[i] == index)
			    {
					Value[i] += value;
					b = true;
				}
			}

		    if (b) 
				return;

		    Extend(ref Index);
		    Extend(ref Value);

		    Index[Index.GetUpperBound(0)] = index;
		    Value[Value.GetUpperBound(0)] = value;
		}

		/// <summary>
		/// Gets the value of the pair, which given index is 'index'
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>Value</returns>
		public string GetValueByIndex(string index)
		{
			// Returns "" for an unknown key. With duplicate keys the last match wins, though Add
			// never creates duplicates.
			string s = "";

			for (int i = 0; i <= Index.GetUpperBound(0); i++)
			{
			    if (Index[i] == index)
			    {
			        s = Value[i];
			    }
			}

			return s;
		}


		/// <summary>
		/// Sets the value of the pair, which given index is 'index'
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="value">New value</param>
		public void SetValueByIndex(string index, string value)
		{
		    for (int i = 0; i <= Index.GetUpperBound(0); i++)
			{
				if (Index[i] == index)
				{
					Value[i] = value;
				}
			}
		}

		private void Extend(ref string[] myArray)
		{
		    // Grows the array only when it is empty or its last slot is filled, so a trailing null
		    // slot is reused.
		    if (myArray.Length == 0 || myArray[myArray.Length - 1] != null)
		    {
		        string[] tempArray = new string[myArray.Length + 1];
		        for (int i = 0; i <= myArray.GetUpperBound(0); i++)
		        {
		            tempArray[i] = myArray[i];
		        }

		        myArray = tempArray;
		    }
		}


		/// <summary>
		/// Returns an array of the indexes
		/// </summary>
		/// <returns>holds the string array of indexes</returns>
		public string[] GetIndexArray()
		{
			// Copies each key into a new array one at a time. For this to work, Index must contain
			// no null entries, so Extend can tell a used slot from a free one.
			string[] s = new string[0];

			for (int i = 0; i <= Index.GetUpperBound(0); i++)
			{
			    Extend(ref s);
			    s[s.GetUpperBound(0)] = Index[i];
			}

			return s;
		}

		/// <summary>
		/// Returns the values in an array, if the Value separator is '|'
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>Value</returns>
		public string[] GetValueArrayByIndex(string index)
		{
			string[] s = GetValueArrayByIndex(index, '|');

			return s;
		}

		/// <summary>
		/// Gets the value of the pair, which given index is 'index'
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="separator">separator chr</param>
		/// <returns>Value</returns>
		public string[] GetValueArrayByIndex(string index, char separator)
		{
			string value = GetValueByIndex(index);

			// An unknown key gives "", which splits into one empty element.
			string[] s = value.Split(separator);

			return s;
		}

		/// <summary>
		/// Escape all values(split by |), where the index is equal to a given value
		/// </summary>
		/// <param name="index">index which contains the values to escape</param>
		public void EscapeSeparatedValueList(string index)
		{
			EscapeSeparatedValueList(index, '|');
		}

		/// <summary>
		/// Escape all values(split by given seperator), where the index is equal to a given value
		/// </summary>
		/// <param name="index">index which contains the values to escape</param>
		/// <param name="separator">seperator used to split list</param>
		public void EscapeSeparatedValueList(string index, char separator)
		{
			string value = GetValueByIndex(index);
			string escaped = "";

			string[] temp = value.Split(separator);

			for (int i = 0; i < temp.Length; i++)
			{
				string step = Regex.Escape(temp[i]);
				// The first element is written without a leading separator, even when it is
				// empty.
				if (i == 0)
				{
					escaped = step;
				}
				else
				{
					escaped = escaped + separator + step;
				}
			}
			SetValueByIndex(index, escaped);
		}

		/// <summary>
		/// Unescape all values(split by |), where the index is equal to a given value
		/// </summary>
		/// <param name="index">index which contains the values to unescape</param>
		public void UnEscapeSeparatedValueList(string index)
		{
			UnEscapeSeparatedValueList(index, '|');
		}

		/// <summary>
		/// UnEscape all values(split by given seperator), where the index is equal to a given value
		/// </summary>
		/// <param name="index">index which contains the values to unescape</param>
		/// <param name="separator">seperator used to split list</param>
		public void UnEscapeSeparatedValueList(string index, char separator)
		{
			string value = GetValueByIndex(index);
			string unescaped = "";

			string[] temp = value.Split(separator);

			for (int i = 0; i < temp.Length; i++)
			{
				string step = Regex.Unescape(temp[i]);
				if (i == 0)
				{
					unescaped = step;
				}
				else
				{
					unescaped = unescaped + separator + step;
				}
			}
			SetValueByIndex(index, unescaped);
		}

		/// <summary>
		/// Sorting all values(split by |) in an index list by length
		/// </summary>
		/// <param name="index">index which contains the values to sort</param>
		public void SortSeparatedValuesByLength(string index)
		{
			SortSeparatedValuesByLength(index, '|');
		}

		/// <summary>
		/// Sorting all values(split by given seperator) in an index list by length
		/// </summary>
		/// <param name="index">index which contains the values to sort</param>
		/// <param name="separator">seperator used to split list</param>
		public void SortSeparatedValuesByLength(string index, char separator)
		{
			string[] temp = GetValueArrayByIndex(index, separator);

			//bubblesorting to keep at least some stability...
			for (int j = 0; j <= temp.Length - 1; j++)
			{
				// Sorts by descending length. Equal-length entries are never swapped, so their
				// order is kept.
				for (int i = 0; i <= temp.Length - 2; i++)
				{
					if (temp[i].Length < temp[i + 1].Length)
					{
						string swaptemp = temp[i];
						temp[i] = temp[i + 1];
						temp[i + 1] = swaptemp;
					}
				}
			}
			string step = "";

			foreach (string s in temp)
			{
				if (step == "")
				{
					step = s;
				}
				else
				{
					step = step + separator + s;
				}
			}

			SetValueByIndex(index, step);
		}


		/// <summary>
		/// Sorting all values(split by |) in an index list by length
		/// </summary>
		/// <param name="index">index which contains the values to sort</param>
		/// <param name="tiedvaluelist">to sort along</param>
		public void SortSeparatedValuesAndTiedValuesByLength(string index, ref string tiedvaluelist)
		{
			SortSeparatedValuesAndTiedValuesByLength(index, ref tiedvaluelist, '|');
		}

		/// <summary>
		/// Sorting all values(split by given seperator) in an index list by length &lt; also sorts tiedvaluelist parallel
		/// </summary>
		/// <param name="index">index which contains the values to sort</param>
		/// <param name="separator">seperator used to split list</param>
		/// <param name="tiedvaluelist">to sort along</param>
		public void SortSeparatedValuesAndTiedValuesByLength(string index, ref string tiedvaluelist, char separator)
		{
			string[] value = GetValueArrayByIndex(index, separator);
			// tiedvaluelist must split into at least as many parts as the value list, because it
			// is swapped at the same positions.
			string[] tiedvarray = tiedvaluelist.Split(separator);

			//bubblesorting to keep at least some stability...
			for (int j = 0; j <= value.Length - 1; j++)
			{
			    for (int i = 0; i <= value.Length - 2; i++)
			    {
			        if (value[i].Length < value[i + 1].Length)
			        {
			            string swaptemp = value[i];
			            value[i] = value[i + 1];
			            value[i + 1] = swaptemp;

			            swaptemp = tiedvarray[i];
			            tiedvarray[i] = tiedvarray[i + 1];
			            tiedvarray[i + 1] = swaptemp;
			        }
			    }
			}



			string valuestep = "";
			string restep = null;

			foreach (string s in value)
			{
				if (valuestep == "")
				{
					valuestep = s;
				}
				else
				{
					valuestep = valuestep + separator + s;
				}
			}

			foreach (string s in tiedvarray)
			{

				if (restep == null)
				{
					restep = s;
				}
				else
				{
					restep = restep + separator + s;
				}
			}

			SetValueByIndex(index, valuestep);
			tiedvaluelist = restep;
		}

        public bool ContainsIndex ( string IndexToSearchFor)
        {
            for (int i = 0; i <= Index.GetUpperBound(0); i++)
            {
                if (Index[i] == IndexToSearchFor)
                {
                    return true;
                }
            }
            return false;

        }
	}
}
