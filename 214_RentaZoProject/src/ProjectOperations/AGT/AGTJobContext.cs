using System;
using RentaZo.Common;

namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// Contains information of AGT run
    /// </summary>
    public class AGTJobContext
    {
        /// <summary>
        /// Gets or sets informations about project.
        /// </summary>
        public ProjectInfoWithInternalID ProjectInfo { get; set; }

        /// <summary>
        /// Gets or sets document guids to be processed.
        /// </summary>
        public Guid[] DocumentGuids { get; set; }

        /// <summary>
        /// Gets or sets parameters used for the run of AGT
        /// </summary>
        public AGTParams AGTParams { get; set; }

        /// <summary>
        /// Gets or sets whether to process the whole project or just the selected documents or the selected area.
        /// </summary>
        public Scope Scope { get; set; }
    }
}
