#region Using directives

using System;

using RentaZo.Common.ResFx;

#endregion

namespace RentaZo.Muse.GUI.Legacy {
    /// <summary>
    /// A typesafe CollectionBase for MuseProjectInfo objects.
    /// </summary>
    internal class MuseProjectInfoCollection : ProjectInfoCollection {

        /// <summary>
        /// Typesafe indexer by int.
        /// </summary>
        /// <param name="index">The zero-based index of the location of the element to get or set.</param>
        public new MuseProjectInfo this[int index] {
            get { return (MuseProjectInfo)base.List[index]; }
            set { base.List[index] = value; }
        }

        /// <summary>
        /// Typesafe indexer by GUID.
        /// </summary>
        /// <param name="guid">GUID of the resource</param>
        /// <returns>the corresponding MuseProjectInfo element, or null.</returns>
        public MuseProjectInfo this[Guid guid] {
            get {
                foreach (MuseProjectInfo item in this) {
                    // Matches on the GUID of the attached global info, not on a GUID of the
                    // project entry itself.
                    if (item.GlobalInfo.Guid == guid)
                        return item;
                }
                return null;
            }
        }

        /// <summary>
        /// Typesafe Add method.
        /// </summary>
        /// <param name="value">The MuseProjectInfo element to be added to the end of the collection.</param>
        /// <returns>The position in which the new element was inserted.</returns>
        public override int Add(ResourceProjectInfo value) {
            // Unlike the global collection, duplicates are not checked here; the type check in
            // OnInsert still rejects anything that is not exactly MuseProjectInfo.
            return base.List.Add(value);
        }

        /// <summary>
        /// Typesafe IndexOf method.
        /// </summary>
        /// <param name="value">the MuseProjectInfo element to locate in the collection.</param>
        /// <returns>The index of value if found in the collection; otherwise, -1.</returns>
        public int IndexOf(MuseProjectInfo value) {
            return base.List.IndexOf(value);
        }

        /// <summary>
        /// Typesafe Insert method.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The MuseProjectInfo element to insert.</param>
        public void Insert(int index, MuseProjectInfo value) {
            base.List.Insert(index, value);
        }

        /// <summary>
        /// Typesafe Remove method.
        /// </summary>
        /// <param name="value">The MuseProjectInfo element to remove from the collection.</param>
        public override void Remove(ResourceProjectInfo value) {
            base.List.Remove(value);
        }

        /// <summary>
        /// Performes additional custom processes before inserting a new element into the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
        protected override void OnInsert(int index, object value) {
            // Exact type match: subclasses are rejected and a null value throws
            // NullReferenceException.
            if (value.GetType() != typeof(MuseProjectInfo))
                throw new ArgumentException("value must be of type MuseProjectInfo.", "value");
        }


        /// <summary>
        /// Performes additional custom processes before removing an element from the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove from index.</param>
        protected override void OnRemove(int index, object value) {
            if (value.GetType() != typeof(MuseProjectInfo))
                throw new ArgumentException("value must be of type MuseProjectInfo.", "value");
        }

        /// <summary>
        /// Performs additional custom processes when setting a value in the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which oldValue can be found.</param>
        /// <param name="oldValue">The value to replace with newValue.</param>
        /// <param name="newValue">The new value of the element at index.</param>
        protected override void OnSet(int index, object oldValue, object newValue) {
            if (newValue.GetType() != typeof(MuseProjectInfo))
                throw new ArgumentException("value must be of type MuseProjectInfo.", "newValue");
        }

        /// <summary>
        /// Overrides the Validate method of the System.Collections.CollectionBase abtract base class.
        /// </summary>
        /// <param name="value">The new value to be set on insert, remove, set or validate operation.</param>
        protected override void OnValidate(object value) {
            if (value.GetType() != typeof(MuseProjectInfo))
                throw new ArgumentException("value must be of type MuseProjectInfo.", "value");
        }
    }
}
