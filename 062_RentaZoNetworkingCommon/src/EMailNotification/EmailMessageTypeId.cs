/*
 * Wraps a message type string in a value type that converts implicitly to and from string,
 * compares equal to another id or to a plain string by its text, and compact-serializes as that
 * single string.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.EMailNotification
{
  [Serializable]
  public struct EmailMessageTypeId : IEquatable<EmailMessageTypeId>, IEquatable<String>, ICompactSerializable
  {
    public readonly string Id;

    public EmailMessageTypeId(string id)
    {
      Id = id;
    }

    public static implicit operator string(EmailMessageTypeId t)
    {
      return t.Id;
    }

    public static implicit operator EmailMessageTypeId(string t)
    {
      return new EmailMessageTypeId(t);
    }

    #region IEquatable members

    public bool Equals(EmailMessageTypeId other)
    {
      return Id == other.Id;
    }

    public bool Equals(string other)
    {
      return Id == other;
    }

    #endregion

    public override int GetHashCode()
    {
      // A null Id hashes to 0; equal Ids give equal hashes, as Equals requires.
      return Id == null ? 0 : Id.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      // A boxed string is compared directly, in line with the implicit string conversion; any
      // other type is unequal.
      if (obj is string)
        return Equals((string)obj);

      if (obj is EmailMessageTypeId)
        return Equals((EmailMessageTypeId)obj);

      return false;
    }

    public override string ToString()
    {
      // A default instance has a null Id, so this returns null.
      return Id;
    }

    #region ICompactSerializable Members

    public void CompactSave(ByteBuffer buf)
    {
      buf.WriteString(Id);
    }

    /// <summary>
    /// Reads back the one string CompactSave wrote, with no flags or skip region around it.
    /// </summary>
    public EmailMessageTypeId(ByteBuffer buf)
    {
      // No version support here..
      Id = buf.ReadString();
    }

    #endregion
  }
}
