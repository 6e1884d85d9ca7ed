/*
 * A list of e-mail history entries that can be filled from any sequence and looked up by e-mail
 * GUID.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.EMailNotification
{
  public class EMailHistoryInfoCollection : List<EMailHistoryInfo>
  {
    public EMailHistoryInfoCollection() { }

    public EMailHistoryInfoCollection(IEnumerable<EMailHistoryInfo> historyItems)
    {
      // A null source gives an empty collection rather than an exception.
      if (historyItems == null)
        return;

      foreach (EMailHistoryInfo historyInfo in historyItems)
      {
        this.Add(historyInfo);
      }
    }

    /// <summary>
    /// Scans in order and returns the first match on EMailGuid, or null when nothing matches.
    /// </summary>
    public EMailHistoryInfo this[Guid emailGuid]
    {
      get
      {
        foreach (EMailHistoryInfo item in this)
        {
          if (item.EMailGuid.Equals(emailGuid))
            return item;
        }
        return null;
      }
    }
  }
}
