/*
 * Customize view model for a MuseScope; SortItems casts items to MuseScopeItem, which throws on
 * any other type, and orders them lazily by Name.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

internal class CustomizeMusesViewModel : CustomizeViewModel<MuseScope>
{
	public CustomizeMusesViewModel(MuseScope scope)
		: base(scope)
	{
	}

	protected override IEnumerable<ScopeItem> SortItems(IEnumerable<ScopeItem> items)
	{
		return items.Cast<MuseScopeItem>().OrderBy((MuseScopeItem i) => i.Name);
	}
}
