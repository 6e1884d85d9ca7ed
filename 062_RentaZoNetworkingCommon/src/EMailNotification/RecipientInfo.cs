using Bridarix.Utils.Serialization;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.EMailNotification
{
  /// <summary>
  /// Container for the data of an e-mail recipient.
  /// </summary>
  [Serializable]
  public class RecipientInfo : ICompactSerializable, ISerializable
  {
    public string UserName { get; set; }

    public string EMailAddress { get; set; }

    public string Role { get; set; }

    public bool IsCC { get; set; }

    // The older server's members (237's ServerProjectManager fills a mail's recipients with object initialisers): the recipient
    // user's id; not in the compact serialisation.
    public Guid UserGuid { get; set; }

    public RecipientInfo()
    {
    }

    public RecipientInfo(string userName, string emailAddress, string role, bool isCC)
    {
      UserName = userName;
      EMailAddress = emailAddress;
      Role = role;
      IsCC = isCC;
    }

    #region ICompactSerializable Members

    /// <summary>
    /// Saves this item into a ByteBuffer for serialization.
    /// </summary>
    /// <param name="buf">The ByteBuffer used for the serialization.</param>
    public void CompactSave(ByteBuffer buf)
    {
      // Flag 1 carries IsCC and flag 2 marks that a Role string follows.
      var serializationHelper = new CompactSerializationHelper(buf, false, false);
      if (IsCC)
        serializationHelper.SetFlag(1);
      // An empty Role is treated like null and is not written, so it loads back as null.
      if (!string.IsNullOrEmpty(Role))
        serializationHelper.SetFlag(2);

      serializationHelper.SaveFlags();

      buf.WriteString(UserName);
      // A null address is written as an empty string, so after loading EMailAddress is never null.
      buf.WriteString(EMailAddress ?? String.Empty);

      // Role goes last so that streams without it still load the first two strings in the same
      // positions.
      if (!string.IsNullOrEmpty(Role))
        buf.WriteString(Role);
    }

    /// <summary>
    /// Loads this object instance after it has been written with <see cref="CompactSave"/>.
    /// </summary>
    /// <param name="buf">The ByteBuffer used for the deserialization.</param>
    public RecipientInfo(ByteBuffer buf)
    {
      CompactSerializationHelper ser_helper = new CompactSerializationHelper(buf);
      IsCC = ser_helper.IsFlagSet(1);
      // Without flag 2, Role stays null and nothing more is read before the skip region.
      var roleRead = ser_helper.IsFlagSet(2);

      UserName = buf.ReadString();
      EMailAddress = buf.ReadString();

      // Role is read after the e-mail address to remain backwards compatible.
      if (roleRead)
        Role = buf.ReadString();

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
    /// Initializes a new instance of <c>RecipientInfo</c> from a <c>SerializationInfo</c> object.
    /// </summary>
    /// <param name="info">The <c>SerializationInfo</c> holding the data that fills up this <c>RecipientInfo</c> object.</param>
    /// <param name="context">The <c>StreamingContext</c> used for the serialization. Pretty much ignored.</param>
    public RecipientInfo(SerializationInfo info, StreamingContext context)
      : this(
        // Load the "new" serialized data.
        new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
    {
    }

    #endregion
  }
}
