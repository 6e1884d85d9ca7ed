/*
 * Defines three uses of a transmission for offline sync.
 */
namespace RentaZo.NGTB.LegacyApi.OfflineSync
{
    /// <summary>
    /// Members take the default uint values 0, 1 and 2.
    /// </summary>
    internal enum TransmissionUsage : uint
    {
        ConstructOffline,
        SynchroUpload,
        SynchroDownload
    }
}
