/*
 * Builds the list of translation memories offered for backup and keeps each item's disabled flag
 * in step with the project scope. GetItems reads every backupable TM from the registry and checks
 * it against the TMs of the currently selected projects. Disabled items always start unselected.
 * When the project scope raises a change to its selected items or its reference-TM flag, only the
 * disabled flags of the existing items are recomputed.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

using RentaZo.TranslationMemory.Common;

using RentaZo.ClientBackup.Logic;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;


namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
	internal class TranslationMemoryScope : Scope<TranslationMemoryScopeItem>
	{
		private readonly ITranslationMemoryRegistry translationMemoryRegistry;
		private readonly ProjectScope projectScope;

		public TranslationMemoryScope(
			ITranslationMemoryRegistry translationMemoryRegistry,
			ProjectScope projectScope,
			BackupSettings backupSettings,
			bool allowSelectingWithoutItems = false) : base(backupSettings, allowSelectingWithoutItems)
		{
			this.translationMemoryRegistry = translationMemoryRegistry ?? throw new ArgumentNullException(nameof(translationMemoryRegistry));
			this.projectScope = projectScope ?? throw new ArgumentNullException(nameof(projectScope));

			// The scope subscribes here so that its disabled flags follow later changes to the
			// project selection.
			projectScope.PropertyChanged += OnProjectScopePropertyChanged;
		}

		protected override bool IsBackupAllSetInSettings()
		{
			return backupSettings?.BackupAllTranslationMemories == true;
		}

		protected override IReadOnlyCollection<TranslationMemoryScopeItem> GetItems()
		{
			IDictionary<Guid, bool> projectTranslationMemories = GetAllProjectTMs();

			return ConvertItems(translationMemoryRegistry.GetAllBackupableTranslationMemories(), tm => ConvertItem(tm, projectTranslationMemories));
		}

		private TranslationMemoryScopeItem ConvertItem(TMGlobalInfo tmInfo, IDictionary<Guid, bool> projectTranslationMemories) 
		{
			bool isDisabled = IsTMDisabled(projectTranslationMemories, tmInfo.Guid);

			// A worked case for IsSelected: an item is selected only if it is not disabled and
			// backup-all is off. Its id must also be in SelectedTranslationMemories. When the
			// settings or the list are null, the comparison reads "null != false", which is true,
			// so the item is selected.
			return new TranslationMemoryScopeItem(tmInfo) {
				IsDisabled = isDisabled,
				IsSelected = !isDisabled && backupSettings?.BackupAllTranslationMemories != true
					&& backupSettings?.SelectedTranslationMemories?.Contains(new BackupItemId(tmInfo.Guid)) != false
			};
		}

		private void OnProjectScopePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ProjectScope.SelectedItems):
				case nameof(ProjectScope.BackUpReferenceTMs):
					UpdateProjectTranslationMemories();
					break;
			}
		}

		private void UpdateProjectTranslationMemories()
		{
			// Update IsDisbaled if needed
			IDictionary<Guid, bool> projectTranslationMemories = GetAllProjectTMs();

			// The loop leaves IsSelected untouched, so an item that becomes disabled keeps its
			// earlier selection state.
			foreach (TranslationMemoryScopeItem item in Items)
			{
				item.IsDisabled = IsTMDisabled(projectTranslationMemories, item.Id);
			}
		}

		private bool IsTMDisabled(IDictionary<Guid, bool> projectTranslationMemories, Guid tmGuid)
		{
			// A TM absent from every selected project stays enabled. A TM whose flag is true in
			// any selected project is disabled. A TM with only false flags is disabled only while
			// BackUpReferenceTMs is set.
			return projectTranslationMemories.TryGetValue(tmGuid, out bool inProject) && (inProject || projectScope.BackUpReferenceTMs);
		}

		private IDictionary<Guid, bool> GetAllProjectTMs()
		{
			// Several projects can list the same TM, so the entries are grouped by key and Any
			// lets a true flag win. For example, project A with {X:false} and project B with
			// {X:true} give X:true.
			return projectScope.SelectedItems.SelectMany(p => p.TranslationMemories)
				.GroupBy(tm => tm.Key)
				.ToDictionary(tmGroup => tmGroup.Key, tmGroup => tmGroup.Any(tm => tm.Value));
		}
	}
}
