/*
 * Restore conflict choice; note the default value is BackUpFile, not NotSet.
 */
namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal enum ConflictingItemSelection
	{
		BackUpFile,
		RentaZo,
		NotSet
	}
}
