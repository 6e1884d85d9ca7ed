/*
 * A cloneable, serializable type with no fields. The serialization constructor reads nothing and
 * GetObjectData writes nothing, so a deserialized or cloned instance equals a freshly constructed
 * one.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverterFramework
{
  [Serializable]
  public class ForcedAutoPickXmlConfigAspect : ICloneable, ISerializable
  {
    public ForcedAutoPickXmlConfigAspect()
    {
    }

    protected ForcedAutoPickXmlConfigAspect(SerializationInfo info, StreamingContext context)
    {
    }

    public object Clone()
    {
      return MemberwiseClone();
    }

    #region ISerializable Members

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    #endregion
  }
}
