/*
 * Represents a TTX UT tag as its raw text plus attributes held in parallel name and value lists.
 * Clone copies the lists so they can be edited separately, and ConvertToITag goes through
 * InternalUT. The internal methods compare two UTs while ignoring Type and edge attributes, strip
 * named attributes, and drop start, end and angle markers from self-closing tags.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace RentaZo.DocConverters.TTX
{
    public class UT
    {
        #region Members
        public ArrayList attNames;
        public ArrayList attValues;
        public string text;
        #endregion

        #region Constructor
        public UT()
        {
            attNames = new ArrayList();
            attValues = new ArrayList();
            text = string.Empty;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// ArrayList.Clone is shallow: the lists are new, but their entries are the same objects.
        /// </summary>
        public UT Clone()
        {
            UT clone = new UT();
            clone.text = text;
            clone.attNames = (ArrayList)attNames.Clone();
            clone.attValues = (ArrayList)attValues.Clone();
            return clone;
        }

        public RentaZo.Common.ITag ConvertToITag()
        {
            InternalUT iut = InternalUT.UT2InternalUT(this);
            return iut.ConvertToITag();
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Returns null when the texts differ, when any attribute of ut (name and value) is missing
        /// here, or when this UT has an extra attribute other than Type, RightEdge or LeftEdge,
        /// compared case-insensitively. Otherwise returns the names of those extra attributes,
        /// empty when the sets match. Example: this has Type=start and x=1 and ut has x=1, so the
        /// result is [Type].
        /// </summary>
        internal List<string> CompareWithoutTypeAttribute(UT ut)
        {
            if (text != ut.text)
            {
                return null;
            }
            for (int i = 0; i < ut.attNames.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < attNames.Count; j++)
                {
                    if ((ut.attNames[i].ToString() == attNames[j].ToString()) && (ut.attValues[i].ToString() == attValues[j].ToString()))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return null;
                }
            }
            List<string> temp = new List<string>();
            foreach (Object item in attNames)
            {
                temp.Add(item as string);
            }
            // Each name of ut removes one occurrence, so only the names this UT has beyond ut
            // remain.
            foreach (string item in ut.attNames)
            {
                temp.Remove(item);
            }
            foreach (string item in temp)
            {
                if ((item.ToLower(System.Globalization.CultureInfo.InvariantCulture) != "type") && (item.ToLower(System.Globalization.CultureInfo.InvariantCulture) != "rightedge") && (item.ToLower(System.Globalization.CultureInfo.InvariantCulture) != "leftedge"))
                {
                    return null;
                }
            }
            return temp;
        }

        /// <summary>
        /// Walks backwards so RemoveAt keeps the indexes of both parallel lists valid.
        /// </summary>
        internal void RemoveTypeAttribute(List<string> attstoremove)
        {
            for (int i = attNames.Count - 1; i >= 0; i--)
            {
                if (attstoremove.Contains(attNames[i].ToString()))
                {
                    attNames.RemoveAt(i);
                    attValues.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Acts only on a text ending in "/&amp;gt;", the escaped end of a self-closing tag. If any
        /// RightEdge or LeftEdge is "split", nothing changes. Otherwise edge attributes equal to
        /// "angle" and Type attributes equal to "start" or "end" are removed. These matches are
        /// case-sensitive, unlike those in CompareWithoutTypeAttribute.
        /// </summary>
        internal void ClearEmtyTags()
        {
            bool isEmptyTag = false;
            if ((text.Length >= 5) && (text.LastIndexOf("/&gt;") == text.Length - 5))
            {
                isEmptyTag = true;
            }

            if (!isEmptyTag)
            {
                return;
            }
            for (int i = 0; i < attNames.Count; i++)
            {
                if ((Object.Equals(attNames[i], "RightEdge")) || (Object.Equals(attNames[i], "LeftEdge")))
                {
                    if (Object.Equals(attValues[i], "split"))
                    {
                        return;
                    }
                }
            }
            for (int i = attNames.Count - 1; i >= 0; i--)
            {
                if ((Object.Equals(attNames[i], "RightEdge")) || (Object.Equals(attNames[i], "LeftEdge")))
                {
                    if (Object.Equals(attValues[i], "angle"))
                    {
                        attValues.RemoveAt(i);
                        attNames.RemoveAt(i);
                        // continue is needed because index i no longer holds the removed
                        // attribute; the check below would read the wrong entry or run past the
                        // end.
                        continue;
                    }
                }
                if ((Object.Equals(attValues[i], "start")) || (Object.Equals(attValues[i], "end")))
                {
                    if (Object.Equals(attNames[i], "Type"))
                    {
                        attValues.RemoveAt(i);
                        attNames.RemoveAt(i);
                    }
                }
            }
        }
        #endregion
    }
}
