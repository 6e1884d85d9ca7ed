/*
 * Page kinds that a page view model reports through PageCategory.
 */
namespace RentaZo.ClientBackup.Wizard.Common
{
    internal enum PageCategory
	{
		Backup,
		Restore,
		Logs,
		Schedule,
		Settings
	}
}
