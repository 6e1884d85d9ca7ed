using System;
using System.Collections;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// RuleCollection. A CollectionBase override.
    /// </summary>
    [Serializable]
    public class RuleCollection: CollectionBase
    {
        #region Public functions and properties
        /// <summary>
        /// Defines the indexer to access the collection
        /// </summary>
        public Rule this[int index] { 
            get { return (Rule) List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds the given Rule to the collection.
        /// </summary>
        /// <param name="value">The value to add.</param>
        public int Add(Rule value)
        {
            return List.Add((object)value);
        }
               
        /// <summary>
        /// Two rules are equal when their text and their Break flag are equal, not when they are
        /// the same reference.
        /// </summary>
        public bool Contains(Rule value)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].AfterBreak == value.AfterBreak && this[i].BeforeBreak == value.BeforeBreak && this[i].Break == value.Break)
                    return true;
            }
            return false;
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
        #endregion


        #region CollectionBase derived functions (called during some operations on the collection)


        /// <summary>
        /// Validates the item to remove
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            // Insertions are still type-checked through OnValidate, which CollectionBase calls.
            if (value.GetType() != typeof(Rule))
                throw new ArgumentException( "Value must be of type Rule.", "value");
        }

        /// <summary>
        /// Validates the old and new values
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (newValue.GetType() != typeof(Rule))
                throw new ArgumentException("Value must be of type Rule.", "newValue");
        }

        /// <summary>
        /// Called during validation operations (Add, Remove, set)
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (value.GetType() != typeof(Rule))
                throw new ArgumentException("Value must be of type Rule.", "value");
        }
        #endregion
    }
}
