/*
 * Serializable exception with no state of its own. GetObjectData checks info for null and then
 * serializes only the base Exception data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

[Serializable]
public class InputNotValidException : Exception {
  public InputNotValidException() {
  }

  protected InputNotValidException(SerializationInfo info, StreamingContext context)
    : base(info, context) {
  }

  [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
  public override void GetObjectData(
    SerializationInfo info,
    StreamingContext context) {
    if (info == null)
      throw new ArgumentNullException(nameof (info));
    base.GetObjectData(info, context);
  }
}
