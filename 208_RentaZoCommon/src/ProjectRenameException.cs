/*
 * Exception for project renames that can carry an IsFatal flag, set by the message-and-flag
 * constructor or the property, and kept across serialization under the "IsFatal" key.
 */
using System;
using System.Runtime.Serialization;
namespace RentaZo.Common
{
  [Serializable]
  public class ProjectRenameException : Exception
  {
    public ProjectRenameException()
    { }

    public ProjectRenameException(String message)
      : base(message)
    { }

    public ProjectRenameException(String message, bool isFatal)
      : base(message)
    {
      IsFatal = isFatal;
    }

    public ProjectRenameException(String message, Exception inner)
      : base(message, inner)
    { }

    protected ProjectRenameException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // The key must match the one GetObjectData writes, or GetBoolean throws a
      // SerializationException on deserialization.
      IsFatal = info.GetBoolean("IsFatal");
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("IsFatal", IsFatal);
    }

    public bool IsFatal { get; set; }
  }
}
