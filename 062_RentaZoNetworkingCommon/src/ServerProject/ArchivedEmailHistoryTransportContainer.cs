/*
 * Wraps an array of ArchivedEmailHistoryInfo for compact transport. CompactSave writes a flag
 * header, a count and then each item's own compact form, and the ByteBuffer constructor reads them
 * back in the same order. The reading constructor can report progress through optional callbacks:
 * first the count, then once per loaded item.
 */
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Networking.Common.EMailNotification;
using System;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// Transportation when several <see cref="ArchivedEmailHistoryInfo"/>-s are sent
   /// </summary>
   public class ArchivedEmailHistoryTransportContainer : ICompactSerializable
   {
	  /// <summary>
	  /// Set from a copy made by ToArray in the list constructor, so later changes to the source
	  /// sequence do not show here.
	  /// </summary>
	  public ArchivedEmailHistoryInfo[] ArchivedEmailHistoryInfoCollection { get; set; }
	   public ArchivedEmailHistoryTransportContainer( IEnumerable< ArchivedEmailHistoryInfo > archivedEmailHistoryInfoCollection )
      {
	      // A null source is rejected; an empty one gives a zero-length array, which saves as a
	      // count of 0.
	      if (archivedEmailHistoryInfoCollection == null)
		      throw new ArgumentNullException();
		  ArchivedEmailHistoryInfoCollection = archivedEmailHistoryInfoCollection.ToArray();
      }

      public void CompactSave( ByteBuffer buf )
      {
         CompactSerializationHelper s = new CompactSerializationHelper( buf, false, false );
         // No flags are set, but the header is still written because the reading constructor
         // expects it first.
         s.SaveFlags();

         buf.WriteCompactNumber( ArchivedEmailHistoryInfoCollection.Length );
         foreach ( ArchivedEmailHistoryInfo info in ArchivedEmailHistoryInfoCollection )
         {
            info.CompactSave( buf );
         }
      }

      /// <summary>
      /// Constructor from ByteBuffer
      /// </summary>
      /// <param name="buf">ByteBuffer</param>
      /// <param name="countIsKnownCallback">Called when the count of <see cref="ArchivedEmailHistoryInfo"/>-s is known</param>
      /// <param name="itemLoadedCallback">Called when an item is loaded</param>
      public ArchivedEmailHistoryTransportContainer( ByteBuffer buf, Action< int > countIsKnownCallback = null, Action itemLoadedCallback = null )
      {
         CompactSerializationHelper s = new CompactSerializationHelper( buf );
         int count = buf.ReadCompactNumber();
         // The count is reported before any item is read; itemLoadedCallback then fires once after
         // each item, count times in all.
         if ( countIsKnownCallback != null )
            countIsKnownCallback( count );
         ArchivedEmailHistoryInfoCollection = new ArchivedEmailHistoryInfo[count];

         for ( int i = 0; i < count; i++)
         {
            ArchivedEmailHistoryInfoCollection[i] = new ArchivedEmailHistoryInfo( buf );
            if ( itemLoadedCallback != null )
               itemLoadedCallback();
         }

         if ( s.GetSkipBytes() )
            s.SkipToEndOfSkipRegion();
      }
   }
}
