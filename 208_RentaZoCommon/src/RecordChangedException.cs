using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
  /// <summary>
  /// Signals that a record was changed by someone else. The message is not free text: it always
  /// comes from the fixed key "DAL.RecordChanged" in the RentaZoError message source.
  /// </summary>
  [Serializable]
  public class RecordChangedException : UserException
  {
    /// <summary>
    /// No message or inner exception can be passed in, so every instance carries the same message
    /// key.
    /// </summary>
    public RecordChangedException()
      : base(ExceptionMessageSources.RentaZoError, "DAL.RecordChanged")
    { }

    /// <summary>
    /// This is the constructor used when the exception is deserialized, as required for a
    /// [Serializable] exception type.
    /// </summary>
    protected RecordChangedException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { }
  }
}
