using System;
using System.Collections;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// LanguageRuleCollection. A CollectionBase override.
    /// </summary>
    [Serializable]
    public class LanguageRuleCollection : CollectionBase
    {
        #region Public functions and properties
        
        /// <summary>
        /// Defines the indexer to access the collection
        /// </summary>
        public LanguageRule this[int index] { 
            // The cast throws if the stored item is not a LanguageRule; the validation overrides
            // below keep out any other type.
            get { return (LanguageRule) List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds the given LanguageRule to the collection.
        /// </summary>
        /// <param name="value">The value to add.</param>
        public int Add(LanguageRule value)
        {
            return List.Add((object)value);
        }
        
        public int IndexOf(LanguageRule value)
        {
            return List.IndexOf((object)value);
        }
        
        public void Insert(int index, LanguageRule value)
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
        /// Throws ArgumentOutOfRangeException when the collection is empty.
        /// </summary>
        public LanguageRule Last 
        { 
            get { return this[this.Count-1]; }
        }

        /// <summary>
        /// Returns the first rule whose name matches exactly and case-sensitively, or null if none
        /// matches.
        /// </summary>
        public LanguageRule GetLanguageRuleByName(string name)
        {
            for(int i=0;i<this.Count;i++)
            {
                if(this[i].LanguageRulename==name)
                {
                    return this[i];
                }
            }
            return null;
        }
        #endregion


        #region CollectionBase derived functions (called during some operations on the collection)


        /// <summary>
        /// Validates the item to insert
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            // Only the exact type LanguageRule is accepted; subclasses are rejected too.
            if (value.GetType() != typeof(LanguageRule))
                throw new ArgumentException( "Value must be of type LanguageRule.", "value");
        }

        /// <summary>
        /// Validates the item to remove
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            if (value.GetType() != typeof(LanguageRule))
                throw new ArgumentException( "Value must be of type LanguageRule.", "value");
        }

        /// <summary>
        /// Validates the old and new values
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (newValue.GetType() != typeof(LanguageRule))
                throw new ArgumentException("Value must be of type LanguageRule.", "newValue");
        }

        /// <summary>
        /// Called during validation operations (Add, Remove, set)
        /// </summary>
        protected override void OnValidate(object value)
        {
            // A null value throws NullReferenceException here, not ArgumentException.
            if (value.GetType() != typeof(LanguageRule))
                throw new ArgumentException("Value must be of type LanguageRule.", "value");
        }
        #endregion
    }
}
