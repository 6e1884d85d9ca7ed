using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.Logic;

namespace RentaZo.Project.LogicAndData.HandoffDelivery 
{
    /// <summary>
    /// Summarize the results of a finished package generation to be shown to the PM
    /// </summary>
    public class HandoffPackageSummary 
    {

        public HandoffPackageConfiguration PackageConfiguration { get; set; }
        public HandoffConfiguration GeneralConfiguration { get; set; }

        /// <summary>
        /// Created packages. One for each chosen target lang and from-user combination.
        /// Not filled when creating handoff packages for package handoff.
        /// </summary>
        public List<String> OutputPackagePaths { get; set; }

               

        /// <summary>
        /// Which documents were affected by the handoff
        /// </summary>
        public List<DocumentInHandoffSummary> AffectedDocuments { get; set; }

        /// <summary>
        /// Both lists start empty so callers can add to them and iterate them without null checks.
        /// </summary>
        public HandoffPackageSummary()
        {
            this.OutputPackagePaths = new List<string>();
            this.AffectedDocuments = new List<DocumentInHandoffSummary>();
        }

        /// <summary>
        /// Information about the affected documents to be shown to the user.
        /// </summary>
        public class DocumentInHandoffSummary : HandoffDocumentInfoBase
        {
            public String CurrentAssignedUser;
            public String PreviousAssignedUser;
            public DateTime PreviousHandoffCreate;
            /// <summary>
            /// True when a lower role's handoff for this document was sent but its result has not
            /// come back, so the user can be warned before this handoff.
            /// </summary>
            public bool LowerRoleHandedoffNotDelivered;

            /// <summary>
            /// Recreate from a new handoff info
            /// </summary>
            public DocumentInHandoffSummary(HandoffDocumentInfoBase otherDocInfo)
                : base(otherDocInfo)
            {
                
            }
        }
    }
}
