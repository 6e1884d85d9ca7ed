/*
 * Thrown by the schema readers whenever they meet a node, child element or declaration shape they
 * do not support, which aborts parsing. It carries no data beyond the base Exception and
 * serializes only that base state.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

[Serializable]
internal class NotHandledSchemaPartException : Exception {
  public NotHandledSchemaPartException() {
  }

  protected NotHandledSchemaPartException(
    SerializationInfo info,
    StreamingContext context)
    : base(info, context) {
  }

  [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
  public override void GetObjectData(SerializationInfo info, StreamingContext context) {
    // A null info is rejected before the base serialization runs.
    if (info == null)
      throw new ArgumentNullException(nameof (info));
    base.GetObjectData(info, context);
  }
}
