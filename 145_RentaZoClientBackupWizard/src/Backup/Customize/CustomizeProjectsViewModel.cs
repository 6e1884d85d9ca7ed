/*
 * Customize view model for a ProjectScope; SortItems orders items by Name after casting each to
 * ProjectScopeItem, and the sort runs only when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

internal class CustomizeProjectsViewModel : CustomizeViewModel<ProjectScope>
{
	public CustomizeProjectsViewModel(ProjectScope scope)
		: base(scope)
	{
	}

	protected override IEnumerable<ScopeItem> SortItems(IEnumerable<ScopeItem> items)
	{
		return items.Cast<ProjectScopeItem>().OrderBy((ProjectScopeItem item) => item.Name);
	}
}
