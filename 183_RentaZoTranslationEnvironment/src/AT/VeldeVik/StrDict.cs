/*
 * Keeps two parallel string arrays, keys in Index and values in Value, where slot i of one belongs
 * to slot i of the other, and finds entries by a linear scan using case-sensitive string equality.
 * A value can hold a list of fields joined by a separator character, '|' by default. The list
 * helpers read a value, split it, rework the fields and write the joined result back through
 * SetValueByIndex, so they change only keys that are already present.
 */
using System;

namespace AT.VeldeVik
{
    public class StrDict
    {
        /// <summary>
        /// Keys. Value must have at least as many slots, because every lookup indexes Value with a
        /// position found in Index.
        /// </summary>
        private string[] Index;
        private string[] Value;

        public StrDict()
        {
            Index = new string[] { };
            Value = new string[] { };
        }

        /// <summary>
        /// Scans every slot without stopping early, so with duplicate keys the last match wins; an
        /// absent key gives the empty string, not null.
        /// </summary>
        public string GetValueByIndex(string index)
        {
            string sstr = "";
            for (int i = 0; i <= Index.GetUpperBound(0); i++)
            {
                if (Index[i] == index)
                {
                    sstr = Value[i];
                }
            }

            return sstr;
        }

        /// <summary>
        /// Overwrites every slot whose key matches. An absent key is ignored, so this never adds an
        /// entry.
        /// </summary>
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

        /// <summary>
        /// Grows the array by one slot only when it is empty or its last slot is filled, copying
        /// the old items across; a null last slot is reused instead of growing.
        /// </summary>
        private void Extend(ref string[] myArray)
        { 
            //Extend the array for one more item if no empty items are left.
            if (myArray.Length == 0 || myArray[myArray.Length - 1] != null)
            {
                string[] newArray = new string[myArray.Length + 1];
                //Same as Redim Preserve in ASP
                for (int i = 0; i <= myArray.GetUpperBound(0); i++)
                {
                    newArray[i] = myArray[i];
                }

                myArray = newArray;
            }
        }

        /// <summary>
        /// Builds a copy of the keys by extending and then writing the last slot at each step. A
        /// null key leaves a null last slot, which the next step reuses rather than grows: keys
        /// {"a", null, "b"} give {"a", "b"}.
        /// </summary>
        public string[] GetIndexArray()
        {
            string[] indexarray = new string[] { };

            for (int i = 0; i <= Index.GetUpperBound(0); i++)
            {
                Extend(ref indexarray);
                indexarray[indexarray.GetUpperBound(0)] = Index[i];
            }

            return indexarray;
        }

        public string[] GetValueArrayByIndex(string index)
        {
            string[] valuearray = GetValueArrayByIndex(index, '|');

            return valuearray;
        }

        /// <summary>
        /// Splits the stored value; a missing key yields a one-element array holding the empty
        /// string, because splitting "" returns [""].
        /// </summary>
        public string[] GetValueArrayByIndex(string index, char separator)
        {
            string valuelist = GetValueByIndex(index);
            string[] valuearray = valuelist.Split(separator);

            return valuearray;
        }

        public void EscapeSeparatedValueList(string index)
        {
            EscapeSeparatedValueList(index, '|');
        }

        /// <summary>
        /// Applies Regex.Escape to each field so it matches literally as a pattern, then rejoins
        /// the fields, putting the separator before a field only once the built text is non-empty.
        /// </summary>
        public void EscapeSeparatedValueList(string index, char separator)
        {
            string originalvaluelist = GetValueByIndex(index);
            string escapedvaluelist = "";

            foreach (string valuefield in originalvaluelist.Split(separator))
            {
                string escapedvaluefield = System.Text.RegularExpressions.Regex.Escape(valuefield);

                if (escapedvaluelist == "")
                {
                    escapedvaluelist = escapedvaluefield;
                }
                else
                {
                    escapedvaluelist += separator + escapedvaluefield;
                }
            }

            SetValueByIndex(index, escapedvaluelist);
        }

        public void UnEscapeSeparatedValueList(string index)
        {
            UnEscapeSeparatedValueList(index, '|');
        }

        /// <summary>
        /// Reverses the escaping field by field with Regex.Unescape and rejoins with the same rule
        /// as the escaping method.
        /// </summary>
        public void UnEscapeSeparatedValueList(string index, char separator)
        {
            string originalvaluelist = GetValueByIndex(index);
            string unescapedvaluelist = "";

            foreach (string valuefield in originalvaluelist.Split(separator))
            {
                string unescapedvaluefield = System.Text.RegularExpressions.Regex.Unescape(valuefield);

                if (unescapedvaluelist == "")
                {
                    unescapedvaluelist = unescapedvaluefield;
                }
                else
                {
                    unescapedvaluelist += separator + unescapedvaluefield;
                }
            }

            SetValueByIndex(index, unescapedvaluelist);
        }

        public void SortSeparatedValuesByLength(string index)
        {
            SortSeparatedValuesByLength(index, '|');
        }

        /// <summary>
        /// Bubble sort by descending length: n passes over adjacent pairs, swapping only when the
        /// left field is strictly shorter, so equal-length fields keep their order. "a|ccc|bb|dd"
        /// becomes "ccc|bb|dd|a".
        /// </summary>
        public void SortSeparatedValuesByLength(string index, char separator)
        {
            string[] valuelist = GetValueArrayByIndex(index, separator);

            for (int i = 0; i <= valuelist.Length - 1; i++)
            {
                for (int j = 0; j <= valuelist.Length - 2; j++)
                {
                    if (valuelist[j].Length < valuelist[(j + 1)].Length)
                    {
                        //Swap places.
                        string dummy = valuelist[j];
                        valuelist[j] = valuelist[(j + 1)];
                        valuelist[(j + 1)] = dummy;
                    }
                }
            }

            string sortedvaluelist = "";

            foreach (string valuefield in valuelist)
            {
                if (sortedvaluelist == "")
                {
                    sortedvaluelist = valuefield;
                }
                else
                {
                    sortedvaluelist += separator + valuefield;
                }
            }

            SetValueByIndex(index, sortedvaluelist);
        }        

        public void SortSeparatedValuesAndTiedValuesByLength(string index, ref string tiedvaluelist)
        {
            SortSeparatedValuesAndTiedValuesByLength(index, ref tiedvaluelist, '|');
        }

        /// <summary>
        /// Sorts like SortSeparatedValuesByLength and repeats each swap on the fields of
        /// tiedvaluelist, so position i stays paired in both lists. tiedvaluelist must split into
        /// at least as many fields as the stored value, or a swap indexes past its end; any extra
        /// tied fields stay at the end. The sorted tied list is returned through the ref parameter.
        /// </summary>
        public void SortSeparatedValuesAndTiedValuesByLength(string index, ref string tiedvaluelist, char separator)
        {
            string[] valuelist = GetValueArrayByIndex(index, separator);
            string[] tiedvalues = tiedvaluelist.Split(separator);

            for (int i = 0; i <= valuelist.Length - 1; i++)
            {
                for (int j = 0; j <= valuelist.Length - 2; j++)
                {
                    if (valuelist[j].Length < valuelist[(j + 1)].Length)
                    {
                        //Swap places.
                        string dummy = valuelist[j];
                        valuelist[j] = valuelist[(j + 1)];
                        valuelist[(j + 1)] = dummy;
                        dummy = tiedvalues[j];
                        tiedvalues[j] = tiedvalues[(j + 1)];
                        tiedvalues[(j + 1)] = dummy;
                    }
                }
            }

            string sortedvaluelist = "";
            string sortedtiedvaluelist = "";

            foreach (string valuefield in valuelist)
            {
                if (sortedvaluelist == "")
                {
                    sortedvaluelist = valuefield;
                }
                else
                {
                    sortedvaluelist += separator + valuefield;
                }
            }

            foreach (string tiedvaluefield in tiedvalues)
            {
                if (sortedtiedvaluelist == "")
                {
                    sortedtiedvaluelist = tiedvaluefield;
                }
                else
                {
                    sortedtiedvaluelist += separator + tiedvaluefield;
                }
            }

            SetValueByIndex(index, sortedvaluelist);
            tiedvaluelist = sortedtiedvaluelist;
        }

        //Returns true if IndexToSearchFor is in StrDict's indexes.
        public bool ContainsIndex(string IndexToSearchFor)
        {
            // Returns on the first match, using the same equality test as the lookups.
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
