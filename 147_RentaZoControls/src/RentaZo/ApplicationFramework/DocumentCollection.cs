using System;
using System.Collections;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// A typed collection of RentaZo.ApplicationFramework.Document objects.
    /// </summary>
    public class DocumentCollection : CollectionBase
    {
        /// <summary>Gets or sets a document object.</summary>
        public Document this[int index]
        {
            get { return (Document) List[index]; }
            set { List[index] = value; }
        }
        
        /// <summary>
        /// Attaches a new document to the collection.
        /// </summary>
        /// <param name="value">A document object.</param>
        /// <returns>The returned value is the position where the document 
        /// was added</returns> 
        public int Add(Document value)
        {
            return List.Add(value);
        }
        
        /// <summary>
        /// Returns the position of a document in the collection.
        /// </summary>
        /// <param name="value">A document object.</param>
        /// <returns></returns> 
        public int IndexOf(Document value)
        {
            return List.IndexOf(value);
        }
        
        /// <summary>
        /// Inserts a document at a specific position in the collection.
        /// </summary>
        /// <param name="index">Position to be inserted.</param>
        /// <param name="value">A document object.</param>
        public void Insert(int index, Document value)
        {
            List.Insert(index, value);
        }
        
        /// <summary>
        /// Removes a document from the collection. 
        /// </summary>    
        /// <param name="value">A document object.</param>  
        public void Remove(Document value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Returns whether a specified document is in the collection.
        /// </summary>    
        /// <param name="value">A document object.</param>  
        public bool Contains(Document value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Matches by Name with ordinal equality, including both being null, and returns on the
        /// first match.
        /// </summary>
        public bool Contains(string value)
        {
            foreach (Document doc in List)
                if(doc.Name == value)
                    return true;
            return false;
        }

        protected override void OnInsert(int index, object value)
        {
            // Any type derived from Document is accepted, at any depth; a null value is not.
            if (!(value is Document))
                throw new ArgumentException("value must be of type Document.", "value");
        }

        protected override void OnRemove(int index, object value)
        {
            if (!(value is Document))
                throw new ArgumentException("value must be of type Document.", "value");
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (!(newValue is Document))
                throw new ArgumentException("value must be of type Document.", "value");
        }

        protected override void OnValidate(object value)
        {
            if (!(value is Document))
                throw new ArgumentException("value must be of type Document.", "value");
        }
    }
}
