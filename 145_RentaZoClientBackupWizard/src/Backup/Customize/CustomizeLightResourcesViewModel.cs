/*
 * Customize view model for a LightResourceScope whose SortItems casts each item to
 * LightResourceScopeItem and orders by Name; OrderBy is stable, so equal names keep their input
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

internal class CustomizeLightResourcesViewModel : CustomizeViewModel<LightResourceScope>
{
	public CustomizeLightResourcesViewModel(LightResourceScope scope)
		: base(scope)
	{
	}

	protected override IEnumerable<ScopeItem> SortItems(IEnumerable<ScopeItem> items)
	{
		return items.Cast<LightResourceScopeItem>().OrderBy((LightResourceScopeItem i) => i.Name);
	}
}
