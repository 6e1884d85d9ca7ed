/*
 * Exception that carries one of four problem code strings in ProblemCode and also builds that code
 * into its message. For example, DocumentDoesNotExist gives the message "Assignment failed:
 * DocumentDoesNotExist".
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Exceptions
{
  [Serializable]
  public class ChangeAssignmentException : Exception
  {
    public const string DocumentDoesNotExist = "DocumentDoesNotExist";
    public const string DivisionDoesNotExist = "DivisionDoesNotExist";
    public const string DividedDocumentCannotBeAssigned = "DividedDocumentCannotBeAssigned";
    public const string UserOrGroupDoesNotExist = "UserOrGroupDoesNotExist";

    public string ProblemCode { get; private set; }

    public ChangeAssignmentException(string problemCode) : base($"Assignment failed: {problemCode}")
    {
      ProblemCode = problemCode;
    }

    /// <summary>
    /// Reads ProblemCode back under the key nameof(ProblemCode). The key must match the one written
    /// in GetObjectData, or GetString throws SerializationException.
    /// </summary>
    protected ChangeAssignmentException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      ProblemCode = info.GetString(nameof(ProblemCode));
    }

    /// <summary>
    /// Calls the base first so the standard exception fields are written, then adds ProblemCode
    /// under the same key the serialization constructor reads.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue(nameof(ProblemCode), ProblemCode);
    }
  }
}
