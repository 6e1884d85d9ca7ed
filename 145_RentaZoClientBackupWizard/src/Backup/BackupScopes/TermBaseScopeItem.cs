/*
 * Termbase item for the backup scope that holds its language display names and last-modified time.
 * Its tooltip is built from the languages, and Clone goes through the copy constructor.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.Languages;
using RentaZo.Termbase.Common;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    internal class TermBaseScopeItem : LastModifiedScopeItem
    {
        public TermBaseScopeItem(Guid id, string name, IReadOnlyCollection<string> languages, DateTime? lastModified)
            : base(id, name, lastModified)
        {
            Languages = languages ?? Array.Empty<string>();
        }

        /// <summary>
        /// Entries in tbInfo.Languages are cast to strings and turned into Language display names.
        /// </summary>
        public TermBaseScopeItem(TBGlobalInfo tbInfo) : this(tbInfo.Guid, tbInfo.Name, tbInfo.Languages.Cast<string>()
            .Select(l => new Language(l).DisplayName).ToArray()
            , tbInfo.LastModified)
        {
        }

        public TermBaseScopeItem(TermBaseScopeItem other) : this(other.Id, other.Name, other.Languages, other.LastModified)
        {
            // Carries over selection and disabled state, since the chained constructor starts the
            // item selected and enabled.
            IsSelected = other.IsSelected;
            IsDisabled = other.IsDisabled;
        }

        public IReadOnlyCollection<string> Languages { get; }

        public override string ToolTip => LanguageCollectionToStringConverter.GetToolTip(Languages);

        public override ScopeItem Clone()
        {
            return new TermBaseScopeItem(this);
        }
    }
}
