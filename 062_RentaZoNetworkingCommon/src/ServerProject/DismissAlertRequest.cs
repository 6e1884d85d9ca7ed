/*
 * Serializable request holding the guids of the alerts to dismiss; the list is stored as given,
 * and the parameterless constructor leaves it null.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// Used for parameters of <see cref="RentaZoServerProjectConnection.DismissAlert"/>
   /// </summary>
   [Serializable]
   public class DismissAlertRequest
   {
      public readonly List< Guid > AlertGuids;

      public DismissAlertRequest() {}

      public DismissAlertRequest( List< Guid > alertGuids )
      {
         AlertGuids = alertGuids;
      }
   }
}
