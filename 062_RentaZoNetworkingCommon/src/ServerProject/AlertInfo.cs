/*
 * Holds one server-project alert as read-only fields plus a byte array of type-specific details,
 * which GetDetails decodes lazily by alert type and then caches. The public constructors assign a
 * new sequential id and compact-serialize the details object into bytes. CreateWithId_ForDBOnly
 * instead rebuilds an alert from an existing id and raw bytes. GetFingerprint and GetDetailsHash
 * both run the same Murmur3-based calculateHash over the project guid, the alert type and a byte
 * source taken from the details, and static overloads let other code compute matching values
 * without an instance. CompactSave and the ByteBuffer constructor define the wire format, which
 * .NET binary serialization reuses by storing the compact bytes as a single value.
 */
using System;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
   [Serializable]
   public class AlertInfo : ICompactSerializable, ISerializable
   {
      private readonly Guid id;
      private readonly Guid serverProjectGuid;
      private readonly DateTime timeStamp;
      private readonly byte severity;
      private readonly byte alertType;
      private readonly string relatedUserName;
      private readonly Guid? svGroupGuid;
      private readonly DateTime? relatedTimeStamp;
      /// <summary>
      /// Serialized form of the details object; every serialization path carries this array, never
      /// the decoded object.
      /// </summary>
      private readonly byte[] detailsBytes;

      /// <summary>
      /// Cache for the decoded detailsBytes, filled by GetDetails; it is excluded from
      /// serialization, so a deserialized alert decodes again on first use.
      /// </summary>
      [NonSerialized]
      private AlertDetailsBase details;

      /// <summary>
      /// Stores each field as given, with no validation; the public constructors and
      /// CreateWithId_ForDBOnly all funnel into it.
      /// </summary>
      private AlertInfo( Guid id,
                         Guid serverProjectGuid,
                         DateTime timeStamp,
                         byte severity,
                         string relatedUserName,
                         Guid? svGroupGuid,
                         DateTime? relatedTimeStamp,
                         byte alertType,
                         byte[] detailsBytes )
      {
         this.id = id;
         this.serverProjectGuid = serverProjectGuid;
         this.timeStamp = timeStamp;
         this.severity = severity;
         this.alertType = alertType;
         this.relatedUserName = relatedUserName;
         this.svGroupGuid = svGroupGuid;
         this.relatedTimeStamp = relatedTimeStamp;
         this.detailsBytes = detailsBytes;
      }

      /// <summary>
      /// An alert with no related user, group or related timestamp; each call draws a fresh id from
      /// SqlSequentialGuid.NewGuid. The details are serialized at once, and GetDetails later
      /// returns a new decode of those bytes, not the object passed in.
      /// </summary>
      public AlertInfo( Guid serverProjectGuid,
                        DateTime timeStamp,
                        byte severity,
                        byte alertType,
                        AlertDetailsBase details )
         : this( SqlSequentialGuid.NewGuid(),
                 serverProjectGuid,
                 timeStamp,
                 severity,
                 relatedUserName: null,
                 svGroupGuid: null,
                 relatedTimeStamp: null,
                 alertType: alertType,
                 detailsBytes: ByteBuffer.CompactSaveAndGetBytes( details ) )
      {
      }

      /// <summary>
      /// Variant with a related user name and group guid but no related timestamp.
      /// </summary>
      public AlertInfo( Guid serverProjectGuid,
                        DateTime timeStamp,
                        byte severity,
                        string relatedUserName,
                        Guid? svGroupGuid,
                        byte alertType,
                        AlertDetailsBase details )
         : this( SqlSequentialGuid.NewGuid(),
                 serverProjectGuid,
                 timeStamp,
                 severity,
                 relatedUserName,
                 svGroupGuid,
                 relatedTimeStamp: null,
                 alertType: alertType,
                 detailsBytes: ByteBuffer.CompactSaveAndGetBytes( details ) )
      {
      }

      /// <summary>
      /// Variant with only a related timestamp among the optional fields.
      /// </summary>
      public AlertInfo( Guid serverProjectGuid,
                        DateTime timeStamp,
                        byte severity,
                        DateTime? relatedTimeStamp,
                        byte alertType,
                        AlertDetailsBase details )
         : this( SqlSequentialGuid.NewGuid(),
                 serverProjectGuid,
                 timeStamp,
                 severity,
                 relatedUserName: null,
                 svGroupGuid: null,
                 relatedTimeStamp: relatedTimeStamp,
                 alertType: alertType,
                 detailsBytes: ByteBuffer.CompactSaveAndGetBytes( details ) )
      {
      }

      /// <summary>
      /// Variant that sets all three optional fields.
      /// </summary>
      public AlertInfo( Guid serverProjectGuid,
                        DateTime timeStamp,
                        byte severity,
                        string relatedUserName,
                        Guid? svGroupGuid,
                        DateTime? relatedTimeStamp,
                        byte alertType,
                        AlertDetailsBase details )
         : this( SqlSequentialGuid.NewGuid(),
                 serverProjectGuid,
                 timeStamp,
                 severity,
                 relatedUserName,
                 svGroupGuid,
                 relatedTimeStamp,
                 alertType: alertType,
                 detailsBytes: ByteBuffer.CompactSaveAndGetBytes( details ) )
      {
      }

      /// <summary>
      /// Keeps the caller's id and stored bytes unchanged, with no new guid and no serialization,
      /// so an alert read back keeps its identity and its fingerprint inputs.
      /// </summary>
      public static AlertInfo CreateWithId_ForDBOnly( Guid id,
                                                      Guid serverProjectGuid,
                                                      DateTime timeStamp,
                                                      byte severity,
                                                      string relatedUserName,
                                                      Guid? svGroupGuid,
                                                      DateTime? relatedTimeStamp,
                                                      byte alertType,
                                                      byte[] detailsBytes )
      {
         return new AlertInfo( id,
                               serverProjectGuid,
                               timeStamp,
                               severity,
                               relatedUserName,
                               svGroupGuid,
                               relatedTimeStamp,
                               alertType,
                               detailsBytes );
      }

      public Guid Id
      {
         get { return id; }
      }

      public Guid ServerProjectGuid
      {
         get { return serverProjectGuid; }
      }

      public DateTime TimeStamp
      {
         get { return timeStamp; }
      }

      public byte Severity
      {
         get { return severity; }
      }

      public byte AlertType
      {
         get { return alertType; }
      }

      public string RelatedUserName
      {
         get { return relatedUserName; }
      }

      public Guid? SVGroupGuid
      {
         get { return svGroupGuid; }
      }

      public DateTime? RelatedTimeStamp
      {
         get { return relatedTimeStamp; }
      }

      public byte[] DetailsBytes
      {
         get { return detailsBytes; }
      }

      /// <summary>
      /// Sadly, the alerts need to be sent as byte[]-s.
      /// This might be converted to Type :) 
      /// </summary>
      public AlertDetailsBase GetDetails()
      {
         // Decodes only on first use; if AlertDetailsBase.GetDetails returns null, the field stays
         // null and the next call decodes again.
         if ( details == null )
         {
            ByteBuffer buf = new ByteBuffer( detailsBytes );
            // The alert type selects how the bytes are read, so detailsBytes only make sense
            // together with the alertType they were saved with.
            details = AlertDetailsBase.GetDetails( alertType, buf );
         }

         return details;
      }

      /// <summary>
      /// This is the fingerprint we'll save in the database for the given alert.
      /// AlertUtils also calculates the fingerprint, so don't change these functions
      /// unless you want to screw up that.
      /// </summary>
      public long GetFingerprint()
      {
         // Forces a decode of the details, so it needs detailsBytes to be readable for this
         // alertType.
         return GetFingerprint( serverProjectGuid,
                                alertType,
                                GetDetails().GetFingerprintSource() );
      }

      /// <summary>
      /// This is the fingerprint we'll send to the clients for the given alert.
      /// The idea is that both DBFileWatcher and AlertsViewComponent can play
      /// with the details object and can calulate the same hash.
      /// AlertUtils also calculates the fingerprint, so don't change these functions
      /// unless you want to screw up that.
      /// </summary>
      public long GetDetailsHash()
      {
         return GetDetailsHash( serverProjectGuid,
                                alertType,
                                GetDetails().GetDetailsHashSource() );
      }

      public bool IsKnownType
      {
         get
         {
            // True exactly for the values 0 through 15 inclusive, listed out of order. Any value
            // from 16 to 255 counts as unknown, and a new type value has to be added here.
            return alertType == 0 ||
                   alertType == 1 ||
                   alertType == 8 ||
                   alertType == 9 ||
                   alertType == 2 ||
                   alertType == 3 ||
                   alertType == 4 ||
                   alertType == 5 ||
                   alertType == 6 ||
                   alertType == 7 ||
                   alertType == 10 ||
                   alertType == 11 ||
                   alertType == 12 ||
                   alertType == 14 ||
                   alertType == 13 ||
                   alertType == 15;
         }
      }

      /// <summary>
      /// The static forms let callers that hold only the guid, the type and the source bytes
      /// produce the same values as the instance methods.
      /// </summary>
      public static long GetFingerprint( Guid serverProjectGuid,
                                         byte alertType,
                                         byte[] detailsFingerprintSource )
      {
         return calculateHash( serverProjectGuid, alertType, detailsFingerprintSource );
      }

      public static long GetDetailsHash( Guid serverProjectGuid,
                                         byte alertType,
                                         byte[] detailsHashSource )
      {
         return calculateHash( serverProjectGuid, alertType, detailsHashSource );
      }

      /// <summary>
      /// Both hashes share this routine, so a fingerprint and a details hash for the same alert
      /// differ only through their source bytes.
      /// </summary>
      private static long calculateHash( Guid serverProjectGuid,
                                         byte alertType,
                                         byte[] detailsFingerprintSource )
      {
         // Layout: byte 0 is the alert type, bytes 1 to 16 hold the guid's 16 bytes, and the
         // source starts at index 17. For example, a 10-byte source gives a 27-byte buffer, while
         // a null or empty source leaves just 17 bytes, so null and empty hash the same.
         byte[] fpSource = new byte[17 + ( detailsFingerprintSource != null ? detailsFingerprintSource.Length : 0 )];
         fpSource[0] = alertType;
         serverProjectGuid.ToByteArray().CopyTo( fpSource, 1 );
         if ( detailsFingerprintSource != null && detailsFingerprintSource.Length > 0 )
            detailsFingerprintSource.CopyTo( fpSource, 17 );
         // Keeps the first eight bytes of the Murmur3 result, read by BitConverter in machine byte
         // order; changing the layout or this call changes every stored fingerprint.
         return BitConverter.ToInt64( Murmur3.Hash128( fpSource, 0 ), 0 );
      }
      
      #region ICompactSerializable Members

      public void CompactSave( ByteBuffer buf )
      {
         // The flags record which optional fields follow, and they are saved before any field data
         // because the reader checks them to decide what to read.
         CompactSerializationHelper s = new CompactSerializationHelper( buf, false, false );
         // An empty user name sets no flag and is not written, so it reads back as null.
         if ( !string.IsNullOrEmpty( relatedUserName ) ) s.SetFlag(1 );
         if ( svGroupGuid.HasValue ) s.SetFlag( 2 );
         if ( relatedTimeStamp.HasValue ) s.SetFlag( 3 );
         s.SaveFlags();

         // The field order here must match the ByteBuffer constructor read for read.
         buf.WriteGUID( id );
         buf.WriteGUID( serverProjectGuid );
         buf.WriteDateTime( timeStamp );
         buf.WriteByte( severity );
         buf.WriteByte( alertType );

         if ( !string.IsNullOrEmpty( relatedUserName ) ) buf.WriteString( relatedUserName );
         if ( svGroupGuid.HasValue ) buf.WriteGUID( svGroupGuid.Value );
         if ( relatedTimeStamp.HasValue ) buf.WriteDateTime( relatedTimeStamp.Value );

         // The length prefix lets the reader take exactly the details bytes; detailsBytes must be
         // non-null here.
         buf.WriteCompactNumber( detailsBytes.Length );
         buf.Write( detailsBytes );
      }

      /// <summary>
      /// Reads the fields in the order CompactSave writes them; an unset flag leaves its optional
      /// field null.
      /// </summary>
      public AlertInfo( ByteBuffer buf )
      {
         CompactSerializationHelper s = new CompactSerializationHelper( buf );
         id = buf.ReadGUID();
         serverProjectGuid = buf.ReadGUID();
         timeStamp = buf.ReadDateTime();
         severity = buf.ReadByte();
         alertType = buf.ReadByte();
         if ( s.IsFlagSet( 1 ) ) relatedUserName = buf.ReadString();
         if ( s.IsFlagSet( 2 ) ) svGroupGuid = buf.ReadGUID();
         if ( s.IsFlagSet( 3 ) ) relatedTimeStamp = buf.ReadDateTime();
         int detailsBytesLength = buf.ReadCompactNumber();
         detailsBytes = buf.ReadBytes( detailsBytesLength );

         // When the helper reports a skip region, the reader moves to its end so the buffer sits
         // after this object.
         if ( s.GetSkipBytes() ) s.SkipToEndOfSkipRegion();
      }
      #endregion

      /// <summary>
      /// Just for remoting
      /// </summary>
      public void GetObjectData( SerializationInfo info,
                                 StreamingContext context )
      {
         // Binary serialization stores the whole compact form as one byte array, so the cached
         // details object never travels.
         info.AddValue( "compactbytes", ByteBuffer.CompactSaveAndGetBytes( this ) );
      }

      /// <summary>
      /// Rebuilds through the compact constructor using the same key that GetObjectData writes; the
      /// two key strings must stay equal.
      /// </summary>
      public AlertInfo( SerializationInfo info,
                        StreamingContext context )
         : this( new ByteBuffer( (byte[])info.GetValue( "compactbytes", typeof( byte[] ) ) ) )
      {
      }
   }
}
