using Bridarix.Utils.Serialization;
using RentaZo.Security;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.EMailNotification
{
  /// <summary>
  /// Archived form of a sent or queued e-mail. It keeps the subject, status, dates and recipient
  /// addresses but not the message body. It is serialized in the same flag-prefixed compact layout
  /// as the live history entry.
  /// </summary>
  [Serializable]
  public class ArchivedEmailHistoryInfo : ICompactSerializable, ISerializable
  {
    public Guid EmailGuid { get; set; }

    public String Subject { get; set; }

    public EMailMessageStatus Status { get; set; }

    public DateTime? SendDate { get; set; }

    public DateTime CreatedDate { get; set; }

    public EmailMessageTypeId MessageType { get; set; }

    public Guid? ServerProjectGuid { get; set; }

    public List<ArchivedRecipientInfo> Recipients { get; set; }

    public ArchivedEmailHistoryInfo(Guid emailGuid, String subject, EMailMessageStatus status,
      DateTime? sendDate, DateTime createdDate, EmailMessageTypeId messageType, List<ArchivedRecipientInfo> recipients, Guid? serverProjectGuid)
    {
      EmailGuid = emailGuid;
      Subject = subject;
      Status = status;
      SendDate = sendDate;
      CreatedDate = createdDate;
      MessageType = messageType;
      Recipients = recipients;
      ServerProjectGuid = serverProjectGuid;
    }

    #region ICompactSerializable Members

    /// <summary>
    /// Saves this item into a ByteBuffer for serialization.
    /// </summary>
    /// <param name="buf">The ByteBuffer used for the serialization.</param>
    public void CompactSave(ByteBuffer buf)
    {
      // Flag 1 tells the reader whether a SendDate value follows the message type. The flags must
      // be written before any field, because the loading constructor reads them first.
      CompactSerializationHelper ser_helper = new CompactSerializationHelper(buf, false, false);
      if (SendDate != null)
        ser_helper.SetFlag(1);

      ser_helper.SaveFlags();

      // The loading constructor must read fields in exactly this order. New fields can only be
      // appended after the project GUID.
      buf.WriteGUID(EmailGuid);
      buf.WriteString(Subject);
      MessageType.CompactSave(buf);
      if (SendDate != null)
        buf.WriteDateTime(SendDate.Value);

      buf.WriteDateTime(CreatedDate);
      // Status is stored as a single byte, so every EMailMessageStatus value must fit in 0..255.
      buf.WriteByte((byte)Status);

      buf.CompactSaveArray<ArchivedRecipientInfo>(Recipients, false);
      // A null project is stored as Guid.Empty, and the reader turns Guid.Empty back into null. A
      // project whose GUID really is Guid.Empty therefore reads back as null.
      buf.WriteGUID(ServerProjectGuid ?? Guid.Empty);
    }

    /// <summary>
    /// Loads this object instance after it has been written with <see cref="CompactSave"/>.
    /// </summary>
    /// <param name="buf">The ByteBuffer used for the deserialization.</param>
    public ArchivedEmailHistoryInfo(ByteBuffer buf)
    {
      CompactSerializationHelper ser_helper = new CompactSerializationHelper(buf);
      // Without flag 1 the SendDate stays null and no DateTime is consumed from the buffer.
      bool hasSendDate = ser_helper.IsFlagSet(1);

      EmailGuid = buf.ReadGUID();
      Subject = buf.ReadString();
      MessageType = new EmailMessageTypeId(buf);
      if (hasSendDate)
        SendDate = buf.ReadDateTime();

      CreatedDate = buf.ReadDateTime();
      Status = (EMailMessageStatus)buf.ReadByte();

      // The loaded recipient array is wrapped in a new list, so Recipients is never null after
      // loading.
      Recipients = new List<ArchivedRecipientInfo>(buf.CreateAndCompactLoadArray(false, b => new ArchivedRecipientInfo(b)));

      var guid = buf.ReadGUID();
      ServerProjectGuid = guid != Guid.Empty ? (Guid?)guid : null;

      //End of last supported extra info

      if (ser_helper.GetSkipBytes())
        ser_helper.SkipToEndOfSkipRegion();
    }

    #endregion

    #region ISerializable Members

    /// <summary>
    /// Writes data to be serialized into a <c>SerializationInfo</c> object.
    /// </summary>
    /// <param name="info">The <c>SerializationInfo</c> object holding the serialized data.</param>
    /// <param name="context">The streaming context. (The streaming context is ignored.)</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Prepare "new" serialization.
      info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
    }

    /// <summary>
    /// Initializes a new instance of <c>ArchivedEmailHistoryInfo</c> from a <c>SerializationInfo</c> object.
    /// </summary>
    /// <param name="info">The <c>SerializationInfo</c> holding the data that fills up this <c>ArchivedEmailHistoryInfo</c> object.</param>
    /// <param name="context">The <c>StreamingContext</c> used for the serialization. Pretty much ignored.</param>
    public ArchivedEmailHistoryInfo(SerializationInfo info, StreamingContext context)
      : this(
        // Load the "new" serialized data.
        new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
    {
    }

    #endregion
  }
}
