using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.TabDocuments;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RentaZo.Common;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.PackageHub
{
    /// <summary>
    /// Handoff data of one server project: its packages, deliveries and documents.
    /// </summary>
    public interface IProjectHandoffInformationAccessLayer
    {
        string Name { get; }

        Guid ServerProjectGuid { get; }

        string ServerURLForServerProject { get; }

        Form ParentForm { get; }

        string CurrentTargetLangCode { get; }

        /// <summary>
        /// Initializes asynchronously the server project's translation document
        /// </summary>
        void ReInitServerProjectTranslationDocs();

        /// <summary>
        /// Gathers all handoff information from server, if this happens synchronously it will be blocked, so it's better to fetch information asynchronously
        /// </summary>
        void EnsureServerHandoffInformationIsSet();

        /// <summary>
        /// Invalidates actual server's handoff information
        /// </summary>
        void InvalidateServerHandoffInformation();

        /// <summary>
        /// A list, so callers can reach packages by index.
        /// </summary>
        IList<ServerPackageInfo> Packages { get; }

        IEnumerable<ServerDeliveryInfo> Deliveries { get; }

        IEnumerable<ServerProjectTranslationDocInfo2> Documents { get; }

        bool AllowPartialDelivery { get; set; }

        void ResetProject();

        /// <summary>
        /// Fetches the content a package would have for the given user before it is created.
        /// </summary>
        Task<ServerPackageContent> FetchNotCreatedYetPackageContent(Guid userGuid);
    }

    /// <summary>
    /// Status of a package from creation until delivery.
    /// </summary>
    public enum PackageStatus
    {
        NotCreatedYet,

        Created,

        Downloaded,

        PartiallyDelivered,

        Delivered,

        FailedDelivery
    }

    /// <summary>
    /// The type of change used in the UpdatePackageContentDocument webservice method.
    /// </summary>
    public enum HandoffUpdatePackageContentDocumentChangeType
    {
        Add,

        Remove,

        Modify
    }

    /// <summary>
    /// How a document in a package changed since the package was created.
    /// </summary>
    internal enum PackageDocumentType
    {
        New,

        Modified,

        Removed,

        Delivered
    }
}
