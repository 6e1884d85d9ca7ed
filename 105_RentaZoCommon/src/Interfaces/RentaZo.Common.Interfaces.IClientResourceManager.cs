/*
 * Client-side access to server resources addressed by server URL, type name and GUID: open and
 * close, save timestamped data and learn whether others also changed it, read data, request the
 * latest version asynchronously, check for newer data than a given timestamp, and mark a resource
 * for a later get-latest-all.
 */
using System;

namespace RentaZo.Common.Interfaces
{
  public interface IClientResourceManager
  {
    void OpenResource(string urlOfServer, string resourceTypeName, Guid resourceGuid);

    void CloseResource(string urlOfServer, Guid resourceGuid);

    SaveResult SaveData(
      string urlOfServer,
      string resourceTypeName,
      Guid resourceGuid,
      IDataWithTimestamp dataWithTimestamp);

    IDataWithTimestamp GetData(string urlOfServer, string resourceTypeName, Guid resourceGuid);

    void GetLatestAsync(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool isForced);

    bool IsNewVersionOfDataAvailable(string urlOfServer, Guid resourceGuid, DateTime originalTimeStamp);

    void MarkResourceForGetLatestAll(string urlOfServer, string resourceTypeName, Guid resourceGuid);
  }
}
