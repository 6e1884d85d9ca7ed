using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery
{
    /// <summary>
    /// Describes the contents of a project delivery package (a master descriptor in a .mqdpz).
    /// </summary>
    public class HandoffDeliveryPackageInfo
    {
        /// <summary>
        /// The handoff version number.
        /// </summary>
        public int HandoffVersion { get; set; }
        /// <summary>
        /// The user name that created this package.
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// Compared with translation states through IsHigherThanRole, so it holds an Edited,
        /// Proofed or Completed value.
        /// </summary>
        public ushort HandoffRole { get; set; }

        /// <summary>
        /// The project GUID.
        /// </summary>
        public Guid MasterProjectGuid { get; set; }
        /// <summary>
        /// The project name.
        /// </summary>
        public string MasterProjectName { get; set; }
        /// <summary>
        /// Indicates whether the recipient should return the package to the previous actor instead of the PM.
        /// </summary>
        public bool ReturnToPreviousActor { get; set; }
        /// <summary>
        /// Read from the package as is; no meaning is set in this class.
        /// </summary>
        public string HUID { get; set; }
        public int DeliverySequence { get; set; }

        public Guid HandoffStoryId { get; set; }
        public string CreatorRentaZoVersion { get; set; }
        public string SourceLangCode { get; set; }
        /// <summary>
        /// May be null after deserialization when the descriptor has no list.
        /// </summary>
        public List<string> TargetLangCodes { get; set; }
        /// <summary>
        /// The three counts are stored as given and not checked against the package contents.
        /// </summary>
        public int NumberOfDocuments { get; set; }
        public int NumberOfSegments { get; set; }
        public int NumberOfWords { get; set; }
    }
}
