using Bridarix.Utils.Serialization;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.EMailNotification
{
  /// <summary>
  /// Address and CC/TO marker of one recipient of an archived e-mail.
  /// </summary>
  [Serializable]
  public class ArchivedRecipientInfo : ICompactSerializable, ISerializable
  {
    public string EmailAddress { get; set; }

    public bool IsCC { get; set; }

    public ArchivedRecipientInfo(string emailAddress, bool isCC)
    {
      EmailAddress = emailAddress;
      IsCC = isCC;
    }

    #region ICompactSerializable Members

    /// <summary>
    /// Saves this item into a ByteBuffer for serialization.
    /// </summary>
    /// <param name="buf">The ByteBuffer used for the serialization.</param>
    public void CompactSave(ByteBuffer buf)
    {
      // Flag 1 carries IsCC, so the CC marker costs no extra bytes in the field data.
      CompactSerializationHelper ser_helper = new CompactSerializationHelper(buf, false, false);
      if (IsCC)
        ser_helper.SetFlag(1);

      ser_helper.SaveFlags();

      // A null address is written as an empty string, so after loading EmailAddress is never null.
      buf.WriteString(EmailAddress ?? String.Empty);
    }

    /// <summary>
    /// Loads this object instance after it has been written with <see cref="CompactSave"/>.
    /// </summary>
    /// <param name="buf">The ByteBuffer used for the deserialization.</param>
    public ArchivedRecipientInfo(ByteBuffer buf)
    {
      // The flag header must be read before the address, mirroring the order used by CompactSave.
      CompactSerializationHelper ser_helper = new CompactSerializationHelper(buf);
      IsCC = ser_helper.IsFlagSet(1);
      EmailAddress = buf.ReadString();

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
    /// Initializes a new instance of <c>ArchivedRecipientInfo</c> from a <c>SerializationInfo</c> object.
    /// </summary>
    /// <param name="info">The <c>SerializationInfo</c> holding the data that fills up this <c>ArchivedRecipientInfo</c> object.</param>
    /// <param name="context">The <c>StreamingContext</c> used for the serialization. Pretty much ignored.</param>
    public ArchivedRecipientInfo(SerializationInfo info, StreamingContext context)
      : this(
        // Load the "new" serialized data.
        new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
    {
    }

    #endregion
  }
}
