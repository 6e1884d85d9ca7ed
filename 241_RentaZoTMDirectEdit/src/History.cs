/*
 * Records edits to a token sequence as a list of HistoryItem records and maps positions between a
 * real index space and a virtual one that skips deleted items. Lookups use a binary search on
 * Index through HistoryItemComparer, so the list must stay sorted by Index. EntryTagList is a
 * typed list that pairs an int key with a TMEntry.
 */
using System;
using System.Collections;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMDirectEdit
{
    public class History : ArrayList
    {
        new public HistoryItem this[int index]
        {
            get
            {
                return (HistoryItem)(base[index]);
            }
        }
        
        /// <summary>
        /// Returns the position of the item whose Index equals index, or the bitwise complement of
        /// its insertion point, as ArrayList.BinarySearch does.
        /// </summary>
        public int BinarySearch(int index)
        {
            return BinarySearch(index, historyItemComparer);
        }
        
        /// <summary>
        /// Returns end - begin plus the State values of items whose Index lies in [begin, end), and
        /// the negated count when the bounds are reversed; begin 2 and end 5 with no items gives 3.
        /// </summary>
        public int CountItemsInInterval(int begin, int end)
        {
            if (begin > end)
                return -CountItemsInInterval(end, begin);
            
            int b = ItemsBefore(begin);
            int e = ItemsBefore(end);
            int result = end - begin;
            for (int i = b; i < e; i++)
                result += this[i].State;
            return result;
        }

        /// <summary>
        /// Turns either search result into the position where index sits or would be inserted.
        /// </summary>
        public int ItemsBefore(int index)
        {
            int i = BinarySearch(index);
            if (i < 0)
                return ~i;
            return i;
        }

        public HistoryItem Find(int index)
        {
            int i = BinarySearch(index);
            if (i < 0)
                return null;
            return this[i];
        }

        /// <summary>
        /// Walks items in order, decrementing distance for each Deleted item passed, so subtracting
        /// it shifts the result past deletions; for example, one Deleted item at 3 with allCount 10
        /// maps virtual 2 to 2 and virtual 5 to 6.
        /// </summary>
        public int Virtual2Real(int virtualIndex, int allCount)
        {
            int index = -1;
            int distance = 0;
            int j = 0;
            HistoryItem item;
            bool bContinue = true;
            
            // The first New item stops the walk, and j is stepped back so that it points at that
            // item.
            while (j < Count && bContinue != false)
            {
                item = this[j++];
                index = item.Index;
                
                if (item.State == TokenState.Deleted)
                {
                    if (index + distance > virtualIndex)
                        return virtualIndex - distance;
                    distance--;
                }
                else if (item.State == TokenState.New)
                {
                    bContinue = false;
                    j--;
                }
                else if (index + distance >= virtualIndex)
                    return virtualIndex - distance;
            }
            
            // Virtual positions past the surviving original range index into the items from the
            // first New item onward.
            if (virtualIndex >= allCount + distance)
                return this[virtualIndex - allCount - distance + j].Index;
            
            return virtualIndex - distance;
        }
        
        /// <summary>
        /// Counts Deleted items whose Index is below allCount; real positions beyond allCount then
        /// add one for each further item below realIndex.
        /// </summary>
        public int Real2Virtual(int realIndex, int allCount)
        {
            int i = 0;
            int distance = 0;
            HistoryItem item;
            while (i < Count && ((item = this[i]).Index < allCount))
            {
                if (item.State == TokenState.Deleted)
                    distance++;
                i++;
            }
            if (realIndex < allCount)
                return realIndex - distance;
            // For example, one Deleted item below allCount 10 and items at 10 and 11 map real 12
            // to 11.
            int result = allCount - distance;
            while (i < Count && ((item = this[i]).Index < realIndex))
            {
                result ++;
                i++;
            }
            return result;
        }

        HistoryItemComparer historyItemComparer = new HistoryItemComparer();
    }

    public class HistoryItemComparer: IComparer
    {
        /// <summary>
        /// Expects a HistoryItem as x and an int key as y, and the sign of the difference gives the
        /// order.
        /// </summary>
        public int Compare(object x, object y)
        {
            return ((HistoryItem)x).Index - (int)y;                          
        }
    }

    public class HistoryItem
    {
        public int Index = TokenState.UnknownIndex;
        public int Key = TokenState.UnknownIndex;
        public TMEntry Entry;
        public bool SourceChanged = false;
        public int State = TokenState.Unchanged;
        
        public override string ToString()
        {
            return "index: " + Index.ToString()
                + "\tkey: " + Key.ToString()
                + "\tstate: " + State.ToString();
        }
    }
	
    
    public class EntryTag
    {
        public int Key = TokenState.UnknownIndex;
        public TMEntry Entry;
        
        public EntryTag(int key, TMEntry entry)
        {
            Key = key;
            Entry = entry;
        }
    }


    public class EntryTagList: ArrayList
    {
        new public EntryTag this[int index]
        {
            get
            {
                return (EntryTag)(base[index]);
            }
        }

        public void Add(int key, TMEntry entry)
        {
            Add(new EntryTag(key, entry));
        }
        
        public void Insert(int index, int key, TMEntry entry)
        {
            Insert(index, new EntryTag(key, entry));
        }
    }
}
