using System;
using System.Collections;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable()]
    public class ProjectHistoryInfo
    {
        public string Name;
        public DateTime CreationDate;
        public DateTime ArchiveDate;
        public string FolderPath;
    }

    /// <summary>
    /// Collection of project history infos
    /// </summary>
    [Serializable()]
    public class ProjectHistoryInfoCollection : CollectionBase
    {
        /// <summary>
        /// For indexed access.
        /// </summary>
        /// <param name="index">Element Index</param>
        public ProjectHistoryInfo this[int index]
        {
            // Casting throws InvalidCastException if a non-ProjectHistoryInfo element somehow got
            // into List.
            get { return (ProjectHistoryInfo)this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// For named access.
        /// </summary>
        /// <param name="name">Element name</param>
        public ProjectHistoryInfo this[string name]
        {
            // Linear search that returns the first match by Name, so duplicate names hide later
            // entries. Returns null when nothing matches.
            get
            {
                // Throws NullReferenceException if a null entry is reached before a match, since
                // v.Name is read.
                foreach (ProjectHistoryInfo v in this.List)
                {
                    if (v.Name == name)
                    {
                        return v;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Add the value to the collection
        /// </summary>
        /// <param name="value">Value to add</param>
        /// <returns>Index of the value added</returns>
        public int Add(ProjectHistoryInfo value)
        {
            // Goes through OnValidate, so a null or wrongly typed value throws before it is
            // stored.
            return this.List.Add(value);
        }

        /// <summary>
        /// Get the position of the value in the collection.
        /// </summary>
        /// <param name="value">Value to look for</param>
        /// <returns>Index of the value, or -1 if not found</returns>
        public int IndexOf(ProjectHistoryInfo value)
        {
            // Uses reference or Equals comparison, not Name.
            return this.List.IndexOf(value);
        }

        /// <summary>
        /// Insert the value to the given position.
        /// </summary>
        /// <param name="index">Position index (insert before this position)</param>
        /// <param name="value">Value to insert</param>
        public void Insert(int index, ProjectHistoryInfo value)
        {
            this.List.Insert(index, value);
        }

        /// <summary>
        /// Remove element from the collection.
        /// </summary>
        /// <param name="value">Value to remove</param>
        public void Remove(ProjectHistoryInfo value)
        {
            // Removing a value that is not in the collection does nothing, but a null value is
            // still rejected by OnValidate.
            this.List.Remove(value);
        }

        /// <summary>
        /// Check if the collection contains the given value
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <returns>True : contains - False : not</returns>
        public bool Contains(string value)
        {
            // Compares by Name only, unlike Contains(ProjectHistoryInfo), which matches the
            // instance.
            foreach (ProjectHistoryInfo v in this.List)
            {
                if (v.Name == value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if it contains the given value
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <returns>True if it contains the value, false otherwise</returns>
        public bool Contains(ProjectHistoryInfo value)
        {
            return this.List.Contains(value);
        }

        protected override void OnInsert(int index, object value)
        {
            // An exact type check, so subclasses of ProjectHistoryInfo are rejected as well; null
            // throws NullReferenceException.
            if (value.GetType() != typeof(ProjectHistoryInfo))
            {
                throw new ArgumentException("value must be of type ProjectHistoryInfo.", "value");
            }
        }

        protected override void OnRemove(int index, object value)
        {
            if (value.GetType() != typeof(ProjectHistoryInfo))
            {
                throw new ArgumentException("value must be of type ProjectHistoryInfo.", "value");
            }
        }

        /// <summary>
        /// Only the new value is checked; oldValue is already in the list.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (newValue.GetType() != typeof(ProjectHistoryInfo))
            {
                throw new ArgumentException("value must be of type ProjectHistoryInfo.", "newValue");
            }
        }

        /// <summary>
        /// CollectionBase calls this before every insert, set and remove, so it is the main guard
        /// on element type.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (value.GetType() != typeof(ProjectHistoryInfo))
            {
                throw new ArgumentException("value must be of type ProjectHistoryInfo.", "value");
            }
        }

    }
}
