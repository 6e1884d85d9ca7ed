using RentaZo.ClientBackup.Logic.Common.Models;

namespace RentaZo.ClientBackup.Logic.Restore
{
    /// <summary>
    /// Says which copy is kept when an item from the backup conflicts with one already in place.
    /// </summary>
    public enum ConflictResolution
    {
        Backup,
        RentaZo,
        // The wizard's (145) names for the same two choices.
        TakeBackupFile = Backup,
        KeepRentaZo = RentaZo,
        UseBackupFile = Backup,
        UseRentaZo = RentaZo
    }
}
