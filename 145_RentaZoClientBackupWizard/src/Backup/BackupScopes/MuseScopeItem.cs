using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.Languages;
using System;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    /// <summary>
    /// Represents a muse.
    /// </summary>
    internal class MuseScopeItem : ScopeItem
    {
        /// <summary>
        /// Creates a new scope item.
        /// </summary>
        /// <param name="id"><inheritdoc cref="ScopeItem.Id" path="/summary"/></param>
        /// <param name="name"><inheritdoc cref="ScopeItem.Name" path="/summary"/></param>
        /// <param name="sourceLanguage">The source language display name of the muse.</param>
        /// <param name="targetLanguage">The target language display name of the muse.</param>
        public MuseScopeItem(Guid id, string name, string sourceLanguage, string targetLanguage) : base(id, name)
        {
            // Both languages are required because the view shows them as plain strings.
            SourceLanguage = sourceLanguage ?? throw new ArgumentNullException(nameof(sourceLanguage));
            TargetLanguage = targetLanguage ?? throw new ArgumentNullException(nameof(targetLanguage));
        }

        /// <summary>
        /// Makes a new instance from a muse info.
        /// </summary>
        /// <param name="muse">The muse info.</param>
        public MuseScopeItem(MuseInfo muse) : this(muse.Guid, muse.Name, new Language(muse.SourceLangCode).DisplayName, new Language(muse.TargetLangCode).DisplayName)
        {
        }

        /// <summary>
        /// Makes a copy of <paramref name="other"/>.
        /// </summary>
        public MuseScopeItem(MuseScopeItem other)
            : this(other.Id, other.Name, other.SourceLanguage, other.TargetLanguage)
        {
            // Selection and disabled state are copied so the clone matches the original.
            IsSelected = other.IsSelected;
            IsDisabled = other.IsDisabled;
        }

        /// <summary>
        /// Gets the source language display name of the muse.
        /// </summary>
        public string SourceLanguage { get; }

        /// <summary>
        /// Gets the target language display name of the muse.
        /// </summary>
        public string TargetLanguage { get; }

        /// <summary>
        /// Clones the current item.
        /// </summary>
        public override ScopeItem Clone()
        {
            return new MuseScopeItem(this);
        }
    }
}
