/*
 * Groups pending spelling or grammar check requests that share the same text, keyed by item ID, so
 * one result can answer all of them. The base class holds the text and a dictionary of requests,
 * and the grammar and spelling subclasses confirm that an item's text equals the stored text
 * before adding it. Each subclass also holds a result that can be assigned exactly once; callers
 * add and remove requests by ID and use HasItems to see whether any are still waiting.
 */
using System;
using System.Collections.Generic;
using RentaZo.Controls.EditBox;

namespace RentaZo.Translation.SpellingGrammar
{
    public class ConnectedChackableDataStore
    {
        protected string toBeAnalyzed;
        /// <summary>
        /// Keyed by item ID; holds the request data for every item whose text matches toBeAnalyzed.
        /// </summary>
        private Dictionary<UInt32, ActiveSpellingProvider.DataToCheck> items = new Dictionary<UInt32, ActiveSpellingProvider.DataToCheck>();

        public ConnectedChackableDataStore(string toBeAnalyzed)
        {
            this.toBeAnalyzed = toBeAnalyzed;
        }

        public bool HasItems
        {
            get { return items.Count > 0; }
        }

        protected void AddNewItem(UInt32 id, ActiveSpellingProvider.DataToCheck dataToCheck)
        {
            // A repeated ID is ignored, so the first request added under that ID is the one kept.
            if (!items.ContainsKey(id))
            {
                items.Add(id, dataToCheck); 
            }
        }

        public void RemoveItem(UInt32 id)
        {
            items.Remove(id);
        }

    }

    public class GrammarQueueOfSame : ConnectedChackableDataStore
    {
        private GrammarResult result;
        private bool resultSet;

        public GrammarResult Result
        {
            get { return result; }
            set
            {
                // resultSet makes this one-shot even for null: assigning null and then a real
                // result throws on the second assignment.
                if (this.result == null && !resultSet)
                {
                    result = value;
                    resultSet = true;
                }
                else
                {
                    throw new Exception("Grammar result can be set just once.");
                }
            }
        }

        public GrammarQueueOfSame(string toBeAnalyzed)
            : base(toBeAnalyzed) 
        { 
        }

        public void AddNewItem(ActiveSpellingProvider.DataToCheck dataToCheck)
        {
            // Uses ordinary string equality, so text differing only in case or whitespace is
            // rejected with an exception.
            if (dataToCheck.GrammarItem.ItemText != toBeAnalyzed)
            {
                throw new Exception("The given grammar item does not belong in this collection!");
            }
            AddNewItem(dataToCheck.GrammarItem.ItemID, dataToCheck);
        }
    }

    public class SpellingQueueOfSame : ConnectedChackableDataStore
    {
        private SpellingResult result;
        private bool resultSet;

        public SpellingResult Result
        {
            get { return result; }
            set
            {
                if (this.result == null && !resultSet)
                {
                    result = value;
                    resultSet = true;
                }
                else
                {
                    throw new Exception("Spelling result can be set just once.");
                }
            }
        }

        public SpellingQueueOfSame(string toBeAnalyzed)
            : base(toBeAnalyzed)
        {
        }

        public void AddNewItem(SpellingItem item, ActiveSpellingProvider.DataToCheck dataToCheck)
        {
            if (item.ItemText != toBeAnalyzed)
            {
                throw new Exception("The given spelling item does not belong in this collection!");
            }
            // Negative IDs are rejected up front; Convert.ToUInt32 would otherwise throw
            // OverflowException for them.
            if (item.ItemID < 0)
            {
                throw new Exception("The spelling id of the given item is negative!");
            }
            AddNewItem(Convert.ToUInt32(item.ItemID), dataToCheck);
        }

        /// <summary>
        /// Overloads the base RemoveItem(UInt32) for the spelling item's int IDs, applying the same
        /// negative check before converting.
        /// </summary>
        public void RemoveItem(int id)
        {
            if (id < 0)
            {
                throw new Exception("The spelling id of the given item is negative!");
            }
            RemoveItem(Convert.ToUInt32(id));
        }

    }
}
