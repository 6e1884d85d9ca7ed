using System.Collections.Generic;

namespace RentaZo.Translation.Storage
{
    /// <summary>
    /// A storage store operation result;
    /// part of the loader storage API.
    /// </summary>
    public class SaveResult
    {
        /// <summary>
        /// Set from outside; Combine ORs it across results.
        /// </summary>
        public bool HasChangesForServerSync;

        /// <summary>
        /// Indicates the edited range from and to based on qty level.
        /// </summary>
        public int FirstModifiedRow = -1, LastModifiedRow = -1;

        /// <summary>
        /// Documents items have been added, removed, moved or edited in or was the target document.
        /// </summary>
        public HashSet<System.Guid> DocumentsAffectedBySave = new HashSet<System.Guid>();

        /// <summary>
        /// Pass -1 for a bound with no modified row.
        /// </summary>
        public SaveResult(int firstModified, int lastModified)
        {
            this.FirstModifiedRow = firstModified;
            this.LastModifiedRow = lastModified;
        }

        /// <summary>
        /// Merging another SaveResult into the current one.
        /// </summary>
        public void Combine(SaveResult other)
        {
            this.HasChangesForServerSync |= other.HasChangesForServerSync;
            // A -1 first row means no modified row, so it never replaces a set first row
            // and is replaced by any set first row.
            if (other.FirstModifiedRow != -1 && (this.FirstModifiedRow == -1 || this.FirstModifiedRow > other.FirstModifiedRow))
            {
                this.FirstModifiedRow = other.FirstModifiedRow;
            }

            // Taking the larger index ignores a -1 last row unless both are -1.
            if (this.LastModifiedRow < other.LastModifiedRow)
            {
                this.LastModifiedRow = other.LastModifiedRow;
            }

            foreach (System.Guid g in other.DocumentsAffectedBySave)
            {
                this.DocumentsAffectedBySave.Add(g);
            }
        }
    }
}
