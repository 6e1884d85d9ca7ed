/*
 * Customize view model for a CorpusScope; SortItems casts each item to CorpusScopeItem, so any
 * item of another type throws InvalidCastException when enumerated, and orders them by Name.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

internal class CustomizeCorporaViewModel : CustomizeViewModel<CorpusScope>
{
	public CustomizeCorporaViewModel(CorpusScope scope)
		: base(scope)
	{
	}

	protected override IEnumerable<ScopeItem> SortItems(IEnumerable<ScopeItem> items)
	{
		return items.Cast<CorpusScopeItem>().OrderBy((CorpusScopeItem i) => i.Name);
	}
}
