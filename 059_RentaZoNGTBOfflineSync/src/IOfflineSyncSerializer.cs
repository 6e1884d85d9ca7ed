/*
 * Contract for persisting the three sync package records to files: each package type has one write
 * method and one matching read method, both addressed by a file path.
 */
namespace RentaZo.NGTB.OfflineSync;

public interface IOfflineSyncSerializer
{
    void WriteConstructPackage(string filePath, ConstructPackage package);
    ConstructPackage ReadConstructPackage(string filePath);
    void WriteUploadPackage(string filePath, UploadPackage package);
    UploadPackage ReadUploadPackage(string filePath);
    void WriteDownloadPackage(string filePath, DownloadPackage package);
    DownloadPackage ReadDownloadPackage(string filePath);
}
