using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// Returned by <see cref="RentaZoServerProjectConnection.GetAlerts(GetAlertsRequest)"/>
   /// </summary>
   public class GetAlertsResult : ICompactSerializable
   {
      /// <summary>
      /// The alerts matching the <see cref="GetAlertsRequest.Filter"/>
      /// </summary>
      public readonly AlertCollection Alerts;

      /// <summary>
      /// If not <see cref="Guid.Empty"/>, the returned alerts are stored in a file instead
      /// of being inside the <see cref="Alerts"/> property, because this file was too big
      /// to get from remoting. You have to download the file to your computer using
      /// <see cref="RentaZoServerProjectConnection.DownloadServerFile"/>. This compact serialized
      /// list will be the content of that file.
      /// </summary>
      public readonly Guid ServerFileId = Guid.Empty;

      /// <summary>
      /// True exactly when the alerts must be fetched as a file instead of read from Alerts.
      /// </summary>
      public bool HasToDownloadFromServer
      {
         get { return ServerFileId != Guid.Empty; }
      }

      /// <summary>
      /// Exactly one of ServerFileId and Alerts is set. An empty id is rejected because it means
      /// "no file".
      /// </summary>
      public GetAlertsResult( Guid serverFileId )
      {
         if ( serverFileId == Guid.Empty ) throw new ArgumentOutOfRangeException();
         ServerFileId = serverFileId;
         Alerts = null;
      }

      /// <summary>
      /// The inline form requires a collection; pass an empty one instead of null.
      /// </summary>
      public GetAlertsResult( AlertCollection alerts )
      {
         if ( alerts == null ) throw new ArgumentNullException();
         Alerts = alerts;
         ServerFileId = Guid.Empty;
      }

      #region ICompactSerializable Members

      /// <summary>
      /// Flag 1 marks a file id and flag 2 marks inline alerts; the reading constructor checks the
      /// same numbers in the same order.
      /// </summary>
      public void CompactSave( ByteBuffer buf )
      {
         CompactSerializationHelper s = new CompactSerializationHelper( buf, false, false );
         if ( ServerFileId != Guid.Empty ) s.SetFlag( 1 );
         if ( Alerts != null ) s.SetFlag( 2 );
         s.SaveFlags();

         if ( ServerFileId != Guid.Empty ) buf.WriteGUID( ServerFileId );
         if ( Alerts != null ) Alerts.CompactSave( buf );
      }

      /// <summary>
      /// Absent parts are restored as Guid.Empty and null, matching what the writer omitted.
      /// </summary>
      public GetAlertsResult( ByteBuffer buf )
      {
         CompactSerializationHelper s = new CompactSerializationHelper( buf );
         if ( s.IsFlagSet( 1 ) ) ServerFileId = buf.ReadGUID(); else ServerFileId = Guid.Empty;
         if ( s.IsFlagSet( 2 ) ) Alerts = new AlertCollection( buf ); else Alerts = null;
         if ( s.GetSkipBytes() ) s.SkipToEndOfSkipRegion();
      }

      #endregion
   }
}
