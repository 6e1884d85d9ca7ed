/*
 * Represents one translation memory in the backup scope, carrying its language names alongside the
 * id, name and last-modified time.
 */
using System;
using System.Linq;
using RentaZo.Languages;
using System.Collections.Generic;

using RentaZo.TranslationMemory.Common;

using RentaZo.ClientBackup.Wizard.Common;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    internal class TranslationMemoryScopeItem : LastModifiedScopeItem
	{
		public TranslationMemoryScopeItem(Guid id, string name, IReadOnlyCollection<string> languages, DateTime? lastModified) : base(id, name, lastModified)
		{
			// A null languages argument becomes an empty array, so Languages and ToolTip never see
			// null.
			Languages = languages ?? Array.Empty<string>();
		}

		/// <summary>
		/// Languages holds the display names of the source language, then the target language, so
		/// it has exactly two entries.
		/// </summary>
		public TranslationMemoryScopeItem(TMGlobalInfo tmInfo) : this(
			tmInfo.Guid,
			tmInfo.Name,
			new Language[] { tmInfo.LanguagePair.Source, tmInfo.LanguagePair.Target }.Select(l => l.DisplayName).ToArray(),
			tmInfo.LastModified)
		{
		}

		/// <summary>
		/// The copy reuses the same Languages collection and carries over the selected and disabled
		/// flags.
		/// </summary>
		public TranslationMemoryScopeItem(TranslationMemoryScopeItem other) : this(other.Id, other.Name, other.Languages, other.LastModified)
		{
			IsSelected = other.IsSelected;
			IsDisabled = other.IsDisabled;
		}

		public IReadOnlyCollection<string> Languages { get; }

		public override string ToolTip => LanguageCollectionToStringConverter.GetToolTip(Languages);

		public override RentaZo.ClientBackup.Wizard.Backup.BackupScopes.ScopeItem Clone()
		{
			return new TranslationMemoryScopeItem(this);
		}
	}
}
