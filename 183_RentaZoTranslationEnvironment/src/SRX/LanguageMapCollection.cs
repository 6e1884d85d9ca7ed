using System;
using System.Collections;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// LanguageMapCollection. A CollectionBase override.
    /// </summary>
    [Serializable]
    public class LanguageMapCollection : CollectionBase
    {
        #region Public functions and properties
        /// <summary>
        /// Defines the indexer to access the collection
        /// </summary>
        public LanguageMap this[int index] { 
            // The cast throws if the stored item is not a LanguageMap; the validation overrides
            // below keep out any other type.
            get { return (LanguageMap) List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds the given LanguageMap to the collection.
        /// </summary>
        /// <param name="value">The value to add.</param>
        public int Add(LanguageMap value)
        {
            return List.Add((object)value);
        }
        
        public int IndexOf(LanguageMap value)
        {
            return List.IndexOf((object)value);
        }
        
        public void Insert(int index, LanguageMap value)
        {
            List.Insert(index, (object)value);
        }

        /// <summary>
        /// Converts the collection to an array
        /// </summary>
        public object[] ToArray()
        {
            object[] arr = new object[List.Count];
            List.CopyTo(arr, 0);
            return arr;
        }

        /// <summary>
        /// Returns the last map and throws when the collection is empty.
        /// </summary>
        public LanguageMap Current 
        { 
            get { return this[this.Count-1]; }
        }
        #endregion


        #region CollectionBase derived functions (called during some operations on the collection)

        /// <summary>
        /// Validates the item to insert
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            // Only the exact type LanguageMap is accepted; subclasses are rejected too.
            if (value.GetType() != typeof(LanguageMap))
                throw new ArgumentException( "Value must be of type LanguageMap.", "value");
        }

        /// <summary>
        /// Validates the item to remove
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            if (value.GetType() != typeof(LanguageMap))
                throw new ArgumentException( "Value must be of type LanguageMap.", "value");
        }

        /// <summary>
        /// Validates the old and new values
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (newValue.GetType() != typeof(LanguageMap))
                throw new ArgumentException("Value must be of type LanguageMap.", "newValue");
        }

        /// <summary>
        /// Called during validation operations (Add, Remove, set)
        /// </summary>
        protected override void OnValidate(object value)
        {
            // A null value throws NullReferenceException here, not ArgumentException.
            if (value.GetType() != typeof(LanguageMap))
                throw new ArgumentException("Value must be of type LanguageMap.", "value");
        }
        #endregion
    }
}
