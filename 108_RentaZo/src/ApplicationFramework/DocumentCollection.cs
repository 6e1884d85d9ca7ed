/*
 * A typed list of Document objects built on CollectionBase. The typed indexer and the Add,
 * IndexOf, Insert, Remove and Contains methods pass straight through to the inner List, and the
 * overridden hooks reject any value that is not a Document. A second Contains overload looks a
 * document up by its Name rather than by reference.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// A collection of documents (unlike Container, this keeps only Documents).
	/// </summary>
	public class DocumentCollection : CollectionBase 
	{
		#region Item property

		public Document this[int index]
		{
			get 
			{
				// The cast cannot fail for stored items, because every path that adds or replaces
				// an item goes through the type checks below.
				return (Document)(this.List[index]);
			}
			set
			{
				this.List[index] = value;
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Returns the zero-based position the document was stored at, which equals the Count
		/// before the call.
		/// </summary>
		public int Add(Document value) 
		{
			return(this.List.Add(value));
		}

		public int IndexOf(Document value) 
		{
			return(this.List.IndexOf(value));
		}

		public void Insert(int index, Document value) 
		{
			this.List.Insert(index, value);
		}
        
		public void Remove(Document value) 
		{
			this.List.Remove(value);
		}

		public bool Contains(Document value) 
		{
			// If value is not of type Document, this 
			// will return false.
			return(List.Contains(value));
		}
		#endregion

        /// <summary>
        /// Does a linear scan that compares each document's Name with ordinal string equality. A
        /// null value matches only a document whose Name is null, and an empty collection returns
        /// false.
        /// </summary>
        public bool Contains(string value)
        {
            foreach (Document d in List)
            {
                if (d.Name == value)
                    return true;
            }
            return false;
        }

		#region Overridden methods
		/// <summary>
		/// CollectionBase calls this before the item is added, so throwing here leaves the
		/// collection unchanged.
		/// </summary>
		protected override void OnInsert(int index, Object value) 
		{
			// Accepts Document and any type derived from it.
			Type t = System.Type.GetType("RentaZo.ApplicationFramework.Document");
            // A null value fails this check too.
            if (!(value is Document))
                throw new System.ArgumentException("value must be of type Document.", "value");
		}

		protected override void OnRemove(int index, Object value) 
		{
            Type t = System.Type.GetType("RentaZo.ApplicationFramework.Document");
            if (!(value is Document))
                throw new System.ArgumentException("value must be of type Document.", "value");
		}

		protected override void OnSet(int index, Object oldValue, 
			Object newValue) 
		{
            Type t = System.Type.GetType("RentaZo.ApplicationFramework.Document");
            if (!(newValue is Document))
                throw new System.ArgumentException("value must be of type Document.", "value");
		}

		/// <summary>
		/// CollectionBase runs this before insert, remove and set, so this check alone lets only
		/// Document instances, subclasses included, reach the list.
		/// </summary>
		protected override void OnValidate(Object value) 
		{
            Type t = System.Type.GetType("RentaZo.ApplicationFramework.Document");
            if (!(value is Document))
                throw new System.ArgumentException("value must be of type Document.", "value");
		}
		#endregion
    }
}
