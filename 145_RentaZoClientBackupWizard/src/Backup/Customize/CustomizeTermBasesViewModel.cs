/*
 * Customize view model for a TermBaseScope; SortItems casts each item to TermBaseScopeItem,
 * throwing on any other type, and returns them ordered by Name.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

internal class CustomizeTermBasesViewModel : CustomizeViewModel<TermBaseScope>
{
	public CustomizeTermBasesViewModel(TermBaseScope scope)
		: base(scope)
	{
	}

	protected override IEnumerable<ScopeItem> SortItems(IEnumerable<ScopeItem> items)
	{
		return items.Cast<TermBaseScopeItem>().OrderBy((TermBaseScopeItem i) => i.Name);
	}
}
