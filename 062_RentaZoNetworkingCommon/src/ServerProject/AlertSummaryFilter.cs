using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// Filtering for <see cref="AlertSummary"/> used by <see cref="RentaZoServerProjectConnection.GetAlertsSummary(AlertSummaryFilter)"/>
   /// </summary>
   [Serializable]
   public class AlertSummaryFilter
   {
      /// <summary>
      /// Only alerts by those projects are returned that match the specified project guids; <see cref="Guid.Empty"/> is ignored
      /// </summary>
      public readonly List< Guid > ProjectGuids;

      /// <summary>
      /// Leaves ProjectGuids null.
      /// </summary>
      public AlertSummaryFilter()
      {
      }

      /// <summary>
      /// Stores the caller's list itself, so later changes to that list alter the filter.
      /// </summary>
      public AlertSummaryFilter( List< Guid > projectGuids )
      {
         ProjectGuids = projectGuids;
      }
   }
}
