using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using RentaZo.Security;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.EMailNotification
{
  /// <summary>
  /// Container for the data of an e-mail with Email log.
  /// </summary>
  [Serializable]
  public class EMailHistoryInfo : ICompactSerializable, ISerializable
  {
    public Guid EMailGuid { get; set; }

    public string Subject { get; set; }

    public string Message { get; set; }

    public EmailMessageTypeId MessageType { get; set; }

    public DateTime? SendDate { get; set; }

    /// <summary>
    /// Returns the datetime when the message created. This is independent from the send date.
    /// </summary>
    public DateTime CreatedDate { get; set; }

    public List<RecipientInfo> Recipients { get; set; }

    public Guid? ServerProjectGuid { get; set; }

    public bool HasAttachment { get; set; }

    public EMailMessageStatus Status { get; set; }

    // The older server's members (237's ServerProjectManager lists a project's mails with object initialisers): the stored message
    // type's byte code (the server's NotificationMessageTypes) and its display name; not in the compact serialisation.
    public byte MessageTypeCode { get; set; }

    public string MessageTypeString { get; set; }

    public EMailHistoryInfo()
    {
    }

    /// <summary>
    /// The parameter spelled hasAttachement sets HasAttachment.
    /// </summary>
    public EMailHistoryInfo(Guid eMailGuid, string subject, string message,
      EmailMessageTypeId messageType, DateTime? sendDate, DateTime createdDate, List<RecipientInfo> recipients, Guid? serverProjectGuid,
      bool hasAttachement, EMailMessageStatus status)
    {
      EMailGuid = eMailGuid;
      Subject = subject;
      Message = message;
      MessageType = messageType;
      SendDate = sendDate;
      CreatedDate = createdDate;
      Recipients = recipients;
      ServerProjectGuid = serverProjectGuid;
      HasAttachment = hasAttachement;
      Status = status;
    }

    #region ICompactSerializable Members

    /// <summary>
    /// Saves this item into a ByteBuffer for serialization.
    /// </summary>
    /// <param name="buf">The ByteBuffer used for the serialization.</param>
    public void CompactSave(ByteBuffer buf)
    {
      // Flag 1 marks a following SendDate and flag 2 carries HasAttachment. Flag 3 tells the
      // reader that the skip region holds CreatedDate and Status.
      CompactSerializationHelper ser_helper = new CompactSerializationHelper(buf, true, false);
      if (SendDate != null)
        ser_helper.SetFlag(1);

      if (HasAttachment)
        ser_helper.SetFlag(2);

      // This flag is always set, so the following fields are read back from the skip region:
      // 1. CreatedDate
      // 2. Status
      ser_helper.SetFlag(3);

      ser_helper.SaveFlags();

      buf.WriteGUID(EMailGuid);
      buf.WriteString(Subject);
      buf.WriteString(Message);
      MessageType.CompactSave(buf);
      if (SendDate != null)
        buf.WriteDateTime(SendDate.Value);

      buf.CompactSaveArray(Recipients, false);

      buf.WriteGUID(ServerProjectGuid ?? Guid.Empty);

      // End of supported extra info

      ser_helper.StartSkipBytesRegion();

      // These two fields are written inside the skip region, after the project GUID. Readers that
      // stop at the project GUID can then jump over them.
      buf.WriteDateTime(CreatedDate);
      buf.WriteByte((byte)Status);

      ser_helper.EndSkipBytesRegion();
    }

    /// <summary>
    /// Loads this object instance after it has been written with <see cref="CompactSave"/>.
    /// </summary>
    /// <param name="buf">The ByteBuffer used for the deserialization.</param>
    public EMailHistoryInfo(ByteBuffer buf)
    {
      // Flags are read first, matching the header written by CompactSave.
      CompactSerializationHelper ser_helper = new CompactSerializationHelper(buf);
      bool hasSendDate = ser_helper.IsFlagSet(1);
      HasAttachment = ser_helper.IsFlagSet(2);

      EMailGuid = buf.ReadGUID();
      Subject = buf.ReadString();
      Message = buf.ReadString();
      MessageType = new EmailMessageTypeId(buf);
      if (hasSendDate)
        SendDate = buf.ReadDateTime();

      Recipients = new List<RecipientInfo>(buf.CreateAndCompactLoadArray(false, b => new RecipientInfo(b)));

      var guid = buf.ReadGUID();
      // Guid.Empty on the wire means no project, the same convention used when saving.
      ServerProjectGuid = guid != Guid.Empty ? (Guid?) guid : null;

      #region Default values
      // Streams without flag 3 carry no CreatedDate or Status. Two fixed SendDate values are
      // therefore treated as markers, and both fields are derived from SendDate.
      var sentDefaultValue = new DateTime(2017,12,17, 12, 28, 29);
      var sentAtRepairDefaultValue = new DateTime(2144,1,23, 18, 56, 44);
      // If SendDate is null or one of the two markers, CreatedDate becomes the current UTC time.
      // Otherwise it copies SendDate.
      CreatedDate = SendDate == sentDefaultValue || SendDate == sentAtRepairDefaultValue || SendDate == null
        ? DateTime.UtcNow
        : SendDate.Value;
      // The first marker gives Sent and the second gives SendError. Any other SendDate gives
      // Temp_RepairError, and a null SendDate gives ConfiguringRecipients.
      Status = SendDate == sentDefaultValue ? EMailMessageStatus.Sent
                                        : SendDate == sentAtRepairDefaultValue ? EMailMessageStatus.SendError
                                                                                : SendDate != null ? EMailMessageStatus.Temp_RepairError
                                                                                                   : EMailMessageStatus.ConfiguringRecipients;
      #endregion

      //End of last supported extra info

      if (ser_helper.GetSkipBytes())
      {
        // Test flags to see if the fields in SkipBytes where serialized with new serialization, or they were simply skipped.
        if (ser_helper.IsFlagSet(3))
        {
          // When flag 3 is set, the stored values replace the derived defaults above. They must be
          // read in the same order they were written.
          CreatedDate = buf.ReadDateTime();
          Status = (EMailMessageStatus)buf.ReadByte();
        }
        ser_helper.SkipToEndOfSkipRegion();
      }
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
    /// Initializes a new instance of <c>EMailHistoryInfo</c> from a <c>SerializationInfo</c> object.
    /// </summary>
    /// <param name="info">The <c>SerializationInfo</c> holding the data that fills up this <c>EMailHistoryInfo</c> object.</param>
    /// <param name="context">The <c>StreamingContext</c> used for the serialization. Pretty much ignored.</param>
    public EMailHistoryInfo(SerializationInfo info, StreamingContext context)
      : this(
        // Load the "new" serialized data.
        new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
    {
    }

    #endregion
  }

}
