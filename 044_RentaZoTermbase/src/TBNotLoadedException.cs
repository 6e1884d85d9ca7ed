/*
 * Subclass of TBAppException adding only a message constructor and the constructor used when a
 * serialized instance is read back.
 */
using System;
using System.Runtime.Serialization;


namespace RentaZo.Termbase
{
  [Serializable()]
  public class TBNotLoadedException : TBAppException
  {
    public TBNotLoadedException(string message)
      : base(message)
    {
    }

    protected TBNotLoadedException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
