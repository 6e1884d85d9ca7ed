/*
 * Exposes a scope's items read-only; "out" makes the interface covariant.
 */
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
	internal interface IScope<out TScopeItem> where TScopeItem : ScopeItem
	{
		IReadOnlyCollection<TScopeItem> Items { get; }
	}
}
