/*
 * Declares a backup collector: a destination folder name plus a Collect operation returning a
 * CollectorResult.
 */
namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    internal interface ICollector
    {
        string DestinationFolderName { get; }
        CollectorResult Collect();
    }
}
