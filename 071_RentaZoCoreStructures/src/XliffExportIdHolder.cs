/*
 * Assigns numeric ids to inline tags, structural tag ids and formatting names, all drawn from one
 * shared counter that starts at 1. While the source is being processed, each request stores its
 * value under a fresh id. After TargetUnderProcessing, a request looks for a stored entry with an
 * equal value, removes it and returns its id, so matching target items reuse the source's ids. For
 * example, source tag A gets 1 and formatting "b" gets 2; in the target, "b" gets 2 again and an
 * unmatched tag gets 3.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.CoreStructures
{
    public class XliffExportIdHolder
    {
        int currentId;
        Dictionary<int, InlineTag> ITagIdList;
        Dictionary<int, int> structuralTagIdList;
        Dictionary<int, string> formattingIdList;
        bool sourceUnderProcessing;
        public int lastUsedReferenceId;

	/// <summary>
	/// Nothing switches back to source mode, so an instance serves one source pass followed by one
	/// target pass.
	/// </summary>
	public void TargetUnderProcessing() {
            sourceUnderProcessing = false;
        }

        public XliffExportIdHolder()
        {
            currentId = 1;
            ITagIdList = new Dictionary<int, InlineTag>();
            structuralTagIdList = new Dictionary<int, int>();
            formattingIdList = new Dictionary<int, string>();
            sourceUnderProcessing = true;
        }

        public int GetIdForITag(InlineTag iTag)
        {
            if (sourceUnderProcessing == true)
                return addNewITagToListAndReturnId(iTag);
            else
                return removeITagFromListAndReturnId(iTag);
           
        }
        int addNewITagToListAndReturnId(InlineTag iTag)
        {
            ITagIdList.Add(currentId, iTag);
            currentId++;
            return currentId - 1;
        }
        /// <summary>
        /// Equality comes from InlineTag.Equals, and a matched entry is removed, so two equal
        /// target tags take two different stored ids.
        /// </summary>
        int removeITagFromListAndReturnId(InlineTag iTag)
        {
            foreach (KeyValuePair<int, InlineTag> i in ITagIdList)
            {
                if (i.Value.Equals(iTag))
                {
                    // Returning right after the removal leaves the loop before the enumerator
                    // advances over the changed dictionary.
                    ITagIdList.Remove(i.Key);
                    return i.Key;
                }
            }
            // With no match, a fresh id comes from the shared counter, so it cannot equal any id
            // already issued.
            currentId++;
            return currentId - 1;
        }
        public int GetIdForSTag(int sTagId)
        {
            if (sourceUnderProcessing == true)
                return addNewSTagToListAndReturnId(sTagId);
            else
                return removeSTagFromListAndReturnId(sTagId);

        }
        int addNewSTagToListAndReturnId(int sTagId)
        {
            structuralTagIdList.Add(currentId, sTagId);
            currentId++;
            return currentId - 1;
        }
        int removeSTagFromListAndReturnId(int sTagId)
        {
            foreach (KeyValuePair<int, int> i in structuralTagIdList)
            {
		if (i.Value.Equals(sTagId)) {
            structuralTagIdList.Remove (i.Key);
            return i.Key;
		}
            }
            currentId++;
            return currentId - 1;
        }
        public int GetIdForFormatting(string formattingName)
        {
            if (sourceUnderProcessing == true)
                return addNewFormattingAndReturnId(formattingName);
            else
                return removeFormattingAndReturnId(formattingName);

        }
        int addNewFormattingAndReturnId(string formattingName)
        {
            formattingIdList.Add(currentId, formattingName);
            currentId++;
            return currentId - 1;
        }
        int removeFormattingAndReturnId(string formattingName)
        {
            foreach (KeyValuePair<int, string> i in formattingIdList)
            {
                if (i.Value.Equals(formattingName))
                {
                    formattingIdList.Remove(i.Key);
                    return i.Key;
                }
            }
            currentId++;
            return currentId - 1;
        }

        /// <summary>
        /// This counter is separate from currentId; it is pre-incremented, so starting from 0 the
        /// first call returns 1.
        /// </summary>
        internal int GetNextReferenceId()
        {
            return ++lastUsedReferenceId;
        }
    }
}
