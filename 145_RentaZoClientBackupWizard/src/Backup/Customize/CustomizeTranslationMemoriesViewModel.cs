/*
 * Customize view model for a TranslationMemoryScope; SortItems casts each item to
 * TranslationMemoryScopeItem and orders by Name, a stable, deferred sort where equal names keep
 * their input order.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

internal class CustomizeTranslationMemoriesViewModel : CustomizeViewModel<TranslationMemoryScope>
{
	public CustomizeTranslationMemoriesViewModel(TranslationMemoryScope scope)
		: base(scope)
	{
	}

	protected override IEnumerable<ScopeItem> SortItems(IEnumerable<ScopeItem> items)
	{
		return items.Cast<TranslationMemoryScopeItem>().OrderBy((TranslationMemoryScopeItem tm) => tm.Name);
	}
}
