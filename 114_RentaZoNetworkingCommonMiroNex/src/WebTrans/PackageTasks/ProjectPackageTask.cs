/*
 * Groups a provider's package work in one project: project details, first and last deadlines, a
 * completed flag, and lists of packages and deliveries. The short constructor sets the scalar
 * fields and starts both lists empty; the long one chains to it and then replaces the lists with
 * the ones passed in.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    /// <summary>
    /// Package related information of a LSP on a ManageProject's tasks.
    /// </summary>
    [DataContract]
    public class ProjectPackageTask
    {
        [DataMember]
        public bool Completed { get; private set; }
        [DataMember]
        public Guid ProjectId { get; private set; }
        [DataMember]
        public string ProjectName { get; private set; }
        [DataMember]
        public string SourceLanguage { get; private set; }
        [DataMember]
        public DateTime FirstDeadline { get; private set; }
        [DataMember]
        public DateTime LastDeadline { get; private set; }
        [DataMember]
        public List<PackageTask> Packages { get; private set; }
        [DataMember]
        public List<DeliveryTask> Deliveries { get; private set; }

        /// <summary>
        /// The this(...) call runs first, with completed moved to the end of its argument list, so
        /// the empty lists it creates are overwritten in this body; passing null for packages
        /// leaves Packages null.
        /// </summary>
        public ProjectPackageTask(
            bool completed,
            Guid projectId,
            string projectName,
            string sourceLanguage,
            DateTime firstDeadLine,
            DateTime lastDeadLine,
            List<PackageTask> packages,
            List<DeliveryTask> deliveries):this(projectId, projectName, sourceLanguage, firstDeadLine, lastDeadLine, completed) {

            Packages = packages;
            Deliveries = deliveries;
        }

        public ProjectPackageTask(
            Guid projectId,
            string projectName,
            string srcLang,
            DateTime firstDeadline,
            DateTime lastDeadline,
            bool completed)
        {
            ProjectId = projectId;
            ProjectName = projectName;
            SourceLanguage = srcLang;
            FirstDeadline = firstDeadline;
            LastDeadline = lastDeadline;
            Completed = completed;
            // Starts empty so callers can add packages and deliveries after building the project
            // entry.
            Packages = new List<PackageTask>();
            Deliveries = new List<DeliveryTask>();
        }
    }
}
