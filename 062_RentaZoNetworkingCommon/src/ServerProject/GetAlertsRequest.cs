using System;

namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// Used for the parameter of <see cref="RentaZoServerProjectConnection.GetAlerts(GetAlertsRequest)"/>
   /// </summary>
   [Serializable]
   public class GetAlertsRequest
   {
      public readonly AlertFilter Filter;

      /// <summary>
      /// Defaults to an empty filter, so Filter is never null through this constructor.
      /// </summary>
      public GetAlertsRequest()
         : this( new AlertFilter() )
      {
      }

      public GetAlertsRequest( AlertFilter filter )
      {
         Filter = filter;
      }
   }
}
