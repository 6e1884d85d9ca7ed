/*
 * An empty serializable marker type: it implements ISerializable but writes nothing in
 * GetObjectData and reads nothing back in its deserialization constructor.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework
{
  [Serializable]
  internal class DocumentIDDetachmentAspect : ISerializable
  {
  
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    public DocumentIDDetachmentAspect()
    {
    }

    protected DocumentIDDetachmentAspect(SerializationInfo info, StreamingContext context)
    {
    }
  }



}
