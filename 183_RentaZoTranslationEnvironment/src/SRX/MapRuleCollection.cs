using System;
using System.Collections;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// MapRuleCollection. A CollectionBase override.
    /// </summary>
    [Serializable]
    public class MapRuleCollection : CollectionBase
    {
        #region Public functions and properties
        /// <summary>
        /// Defines the indexer to access the collection
        /// </summary>
        public MapRule this[int index] { 
            // The cast throws if the stored item is not a MapRule; the validation overrides below
            // keep out any other type.
            get { return (MapRule) List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds the given MapRule to the collection.
        /// </summary>
        /// <param name="value">The value to add.</param>
        public int Add(MapRule value)
        {
            return List.Add((object)value);
        }
        
        public int IndexOf(MapRule value)
        {
            return List.IndexOf((object)value);
        }
        
        public void Insert(int index, MapRule value)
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
        public MapRule Last 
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
            // Only the exact type MapRule is accepted; subclasses are rejected too.
            if (value.GetType() != typeof(MapRule))
                throw new ArgumentException( "Value must be of type MapRule.", "value");
        }

        /// <summary>
        /// Validates the item to remove
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            if (value.GetType() != typeof(MapRule))
                throw new ArgumentException( "Value must be of type MapRule.", "value");
        }

        /// <summary>
        /// Validates the old and new values
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (newValue.GetType() != typeof(MapRule))
                throw new ArgumentException("Value must be of type MapRule.", "newValue");
        }

        /// <summary>
        /// Called during validation operations (Add, Remove, set)
        /// </summary>
        protected override void OnValidate(object value)
        {
            // A null value throws NullReferenceException here, not ArgumentException.
            if (value.GetType() != typeof(MapRule))
                throw new ArgumentException("Value must be of type MapRule.", "value");
        }
        #endregion
    }
}
