/*
 * Scope item base that adds an optional last-modified time to the id and name.
 */
#nullable enable
using System;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    internal abstract class LastModifiedScopeItem : ScopeItem
    {
        protected LastModifiedScopeItem(Guid id, string name, DateTime? lastModified) :
            base(id, name)
        {
            // A DateTime.MinValue argument is stored as null.
            LastModified = lastModified == default(DateTime) ? null : lastModified;
        }

        public DateTime? LastModified { get; }
    }
}
