/*
 * Collects the problems found for one handoff delivery. The constructor takes the user and role
 * from a HandoffDeliveryPackageInfo and starts with an empty Documents list, which callers then
 * fill with DocumentInDelivery items. Each item carries the base document identity, one
 * DocumentProblems value and the user currently assigned to it.
 */
using System;
using System.Collections.Generic;
using RentaZo.Project.HandoffDelivery;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    public class HandoffDeliveryProblems
    {
        /// <summary>
        /// None is the value a DocumentInDelivery gets when it is built with the three-argument
        /// constructor.
        /// </summary>
        public enum DocumentProblems
        {
            RemovedFromProject,
            AssignedToDifferentUser,
            NotAllConfirmed,
            NotAllProofread,
            None
        }

        public class DocumentInDelivery : HandoffDocumentInfoBase
        {
            public DocumentProblems DocumentProblem { get; set; }
            public string CurrentAssignedUserName { get; set; }

            /// <summary>
            /// Propery used and saved only during import finalization. Not saved to the delivery file.
            /// </summary>
            public int NonConfirmedProofreadSegmentCount { get; set; }

            /// <summary>
            /// Propery used and saved only during import finalization. Not saved to the delivery file.
            /// </summary>
            public int AllSegmentCount { get; set; }

            #region constructors

            /// <summary>
            /// Always passes false for docIsView to the base, so a DocumentInDelivery is never
            /// marked as a view, and the problem starts as None.
            /// </summary>
            public DocumentInDelivery(Guid docId, string docName, string langShortName)
                : base(docId, docName, false, langShortName)
            {
                DocumentProblem = DocumentProblems.None;
            }

            /// <summary>
            /// Chains to the three-argument constructor first, so the base fields and the None
            /// default are set before problem and user overwrite them.
            /// </summary>
            public DocumentInDelivery(Guid docId, string docName, string langShortName, DocumentProblems problem, string currentAssignedUserName)
                : this(docId, docName, langShortName)
            {
                DocumentProblem = problem;
                CurrentAssignedUserName = currentAssignedUserName;
            }

            #endregion
        }

        public string UserName { get; set; }
        public ushort HandoffRole { get; set; }
        public List<DocumentInDelivery> Documents { get; set; }

        /// <summary>
        /// Documents is created before the package fields are read, and callers add entries
        /// afterwards.
        /// </summary>
        public HandoffDeliveryProblems(HandoffDeliveryPackageInfo deliveryPackageInfo)
        {
            Documents = new List<DocumentInDelivery>();

            UserName = deliveryPackageInfo.User;
            HandoffRole = deliveryPackageInfo.HandoffRole;
        }
    }
}
