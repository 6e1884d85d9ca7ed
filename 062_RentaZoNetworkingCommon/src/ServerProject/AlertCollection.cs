using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// A project's alerts; MaxCount is the most the server returns for one request.
   /// </summary>
   [Serializable]
   public class AlertCollection : List<AlertInfo>, ICompactSerializable
   {
      public int MaxCount { get; set; }

      public AlertCollection()
      {
      }

      public AlertCollection( IEnumerable<AlertInfo> alerts ) : base( alerts )
      {
      }

      /// <summary>
      /// Flags (none set), then the count and each alert, as the reading constructor expects.
      /// </summary>
      public void CompactSave( ByteBuffer buf )
      {
         new CompactSerializationHelper( buf, true, false ).SaveFlags();
         buf.WriteCompactNumber( Count );
         foreach ( AlertInfo alert in this )
            alert.CompactSave( buf );
      }

      public AlertCollection( ByteBuffer buf )
      {
         new CompactSerializationHelper( buf );
         int count = buf.ReadCompactNumber();
         for ( int i = 0; i < count; i++ )
            Add( new AlertInfo( buf ) );
      }
   }
}
