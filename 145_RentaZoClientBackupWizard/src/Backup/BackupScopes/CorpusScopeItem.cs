using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    /// <summary>
    /// Represents a corpus.
    /// </summary>
    internal class CorpusScopeItem : ScopeItem
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="id">The id of the item.</param>
        /// <param name="name">A non-null-able display name of the item.</param>
        /// <param name="languages">The languages of the corpus.</param>
        /// <param name="lastModified">The time the corpus was lst modified.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <c>null</c>.</exception>
        public CorpusScopeItem(Guid id, string name, IReadOnlyCollection<string> languages, DateTime? lastModified)
            : base(id, name)
        {
            // A null language list becomes empty so tooltips and bindings never see null.
            Languages = languages ?? Array.Empty<string>();
            // The default DateTime, meaning no recorded time, is stored as null so the view can
            // show the date as absent.
            LastModified = lastModified == default(DateTime) ? null : lastModified;
        }

        /// <summary>
        /// Creates a new scope iten from a corpus info.
        /// </summary>
        /// <param name="corpusInfo">The corpus info the item represents.</param>
        public CorpusScopeItem(CorpusInfo corpusInfo) : this(
            corpusInfo.Guid,
            corpusInfo.Name,
            corpusInfo.Languages.Select(l => new Language(l).DisplayName).ToArray(),
            corpusInfo.LastModified)
        {
        }

        /// <summary>
        /// Makes a copy of <paramref name="other"/>.
        /// </summary>
        public CorpusScopeItem(CorpusScopeItem other)
            : this(other.Id, other.Name, other.Languages, other.LastModified)
        {
            // The copy keeps selection and disabled state so the page starts from the scope's
            // current choices.
            IsSelected = other.IsSelected;
            IsDisabled = other.IsDisabled;
        }

        /// <summary>
        /// Gets the languages of the corpus.
        /// </summary>
        public IReadOnlyCollection<string> Languages { get; }

        /// <summary>
        /// Gets the time the corpus was last modified.
        /// </summary>
        public DateTime? LastModified { get; }

        /// <summary>
        /// The tooltip is built from the display names, not from the raw corpus codes.
        /// </summary>
        public override string ToolTip => LanguageCollectionToStringConverter.GetToolTip(Languages);

        /// <summary>
        /// Clones the current item.
        /// </summary>
        public override ScopeItem Clone()
        {
            return new CorpusScopeItem(this);
        }
    }
}
