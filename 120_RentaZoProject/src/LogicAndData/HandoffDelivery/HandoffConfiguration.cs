using System;
using RentaZo.Common;
using RentaZo.Networking.Common;
using RentaZo.Common.Framework;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// The settings which are to be used by the handoff wizard.
    /// </summary>
    [Serializable]
    public class HandoffConfiguration
    {
        /// <summary>
        /// No extension is added here. The package extensions are the constants in
        /// HandoffController.
        /// </summary>
        private string packagesBaseName;
        /// <summary>
        /// Returns or sets the package names base name - without the extenstion.
        /// </summary>
        public string PackagesBaseName
        {
            get { return packagesBaseName; }
            set { packagesBaseName = value; }
        }

        /// <summary>
        /// All options default to false, so a new configuration leaves every extra out and allows
        /// no editing or joining.
        /// </summary>
        private bool allowJoinSplitIfPossible = false;
        /// <summary>
        /// Returns or sets a boolean which states whether or no the split and join of 
        /// segments is allowed.
        /// </summary>
        public bool AllowJoinSplitIfPossible
        {
            get { return allowJoinSplitIfPossible; }
            set { allowJoinSplitIfPossible = value; }
        }

        private bool includeLocalTMTBs = false;
        /// <summary>
        /// Returns or sets whether or not the local TMs and TBs are included in the handoffs.
        /// </summary>
        public bool IncludeLocalTMTBs
        {
            get { return includeLocalTMTBs; }
            set { includeLocalTMTBs = value; }
        }

        private bool includeLocalCorpora = false;
        /// <summary>
        /// Returns or sets whether or not the local corpora are included in the handoff packages.
        /// </summary>
        public bool IncludeLocalCorpora
        {
            get { return includeLocalCorpora; }
            set { includeLocalCorpora = value; }
        }

        private bool includePreviews = false;
        /// <summary>
        /// Returns or sets whether or not the previews are included in the handoff packages.
        /// </summary>
        public bool IncludePreviews
        {
            get { return includePreviews; }
            set { includePreviews = value; }
        }

        private bool includeSkeletons = false;
        /// <summary>
        /// Returns or sets whether or not the skeletons are included in the handoff packages.
        /// </summary>
        public bool IncludeSkeletons
        {
            get { return includeSkeletons; }
            set { includeSkeletons = value; }
        }

        private bool allowSourceEditing = false;
        /// <summary>
        /// Returns or sets whether or not the recipient can edit the sources.
        /// </summary>
        public bool AllowSourceEditing
        {
            get { return allowSourceEditing; }
            set { allowSourceEditing = value; }
        }

        private bool segmentLockingAllowed = false;
        /// <summary>
        /// Returns or sets whether or not segment locking is allowed.
        /// </summary>
        public bool SegmentLockingAllowed
        {
            get { return segmentLockingAllowed; }
            set { segmentLockingAllowed = value; }
        }

    }
}
