/*
 * Carries a batch of per-document assignment changes for one project, and defines the exception
 * that reports, as a problem code string, why an assignment change failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public class AssignmentChangeRequest
    {
        [DataMember]
        public readonly Guid ProjectId;

        [DataMember]
        public readonly DocAssignmentChangeRequest[] DocAssignmentChanges;

        public AssignmentChangeRequest(Guid projectId,
            IEnumerable<DocAssignmentChangeRequest> docAssignmentChanges)
        {
            ProjectId = projectId;
            // ToArray takes the sequence once, so a lazy query is evaluated here and a null
            // sequence throws.
            DocAssignmentChanges = docAssignmentChanges.ToArray();
        }
    }

    [Serializable]
    public class ChangeAssignmentException : Exception
    {
        /// <summary>
        /// Problem codes to pass to the constructor. The code is kept in ProblemCode and is also
        /// appended to the message after "Assignment failed: ".
        /// </summary>
        public const string DocumentDoesNotExist = "DocumentDoesNotExist";
        public const string DivisionDoesNotExist = "DivisionDoesNotExist";
        public const string DividedDocumentCannotBeAssigned = "DividedDocumentCannotBeAssigned";
        public const string UserOrGroupDoesNotExist = "UserOrGroupDoesNotExist";

        public readonly string ProblemCode;

        public ChangeAssignmentException(string problemCode) : base("Assignment failed: " + problemCode)
        {
            ProblemCode = problemCode;
        }

        // Needed for serialization
        protected ChangeAssignmentException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // The key read here must match the one GetObjectData writes, or deserializing the
            // exception fails.
            ProblemCode = info.GetString("ProblemCode");
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ProblemCode", ProblemCode);
        }
    }
}
