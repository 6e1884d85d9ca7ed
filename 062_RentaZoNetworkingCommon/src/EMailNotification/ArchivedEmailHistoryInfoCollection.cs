/*
 * A list of archived e-mail history entries that can be filled from any sequence and searched by
 * e-mail GUID.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.EMailNotification
{
  public class ArchivedEmailHistoryInfoCollection : List<ArchivedEmailHistoryInfo>
  {
    public ArchivedEmailHistoryInfoCollection() { }

    public ArchivedEmailHistoryInfoCollection(IEnumerable<ArchivedEmailHistoryInfo> archivedHistoryItems)
    {
      // A null source leaves the collection empty instead of throwing.
      if (archivedHistoryItems == null)
        return;

      foreach (ArchivedEmailHistoryInfo historyInfo in archivedHistoryItems)
      {
        this.Add(historyInfo);
      }
    }

    /// <summary>
    /// A linear scan returns the first entry whose EmailGuid matches, or null if none does; with
    /// duplicate GUIDs the earliest entry wins.
    /// </summary>
    public ArchivedEmailHistoryInfo this[Guid emailGuid]
    {
      get
      {
        foreach (ArchivedEmailHistoryInfo item in this)
        {
          if (item.EmailGuid.Equals(emailGuid))
            return item;
        }
        return null;
      }
    }
  }
}
