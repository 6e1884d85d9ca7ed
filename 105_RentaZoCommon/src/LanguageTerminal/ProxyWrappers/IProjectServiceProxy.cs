/*
 * Declares the calls made against the project service, using argument and result types from the
 * imported ProjectServiceV3 proxy namespace. All members except create and projectNameExists
 * address an existing project by a UUID string.
 */
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    /// <summary>
    /// Extends IDisposable, so whoever obtains an instance from a factory should dispose it when
    /// finished.
    /// </summary>
    public interface IProjectServiceProxy : System.IDisposable
    {
        string getAuthenticatedProjectLink(projectLinkType projectLinkType, string projectUUID);

        string create(projectCreateInfo project);

        quote calculateQuote(string projectUUID);

        void renameProject(string projectUUID, string newName);

        bool projectNameExists(string name);

        void setPricing(string projectUUID, string pricingStrategyUUID, flatFee flatFee);

        void delete(string projectUUID);

        void uploadDocument(string projectUUID, string csFileUUID, projectDocumentType type);

        projectStatus getProjectStatus(string projectUUID);

        void setActivity(string projectUUID, projectActivity activity);

        void update(string projectUUID, projectUpdateInfo project);

        void disconnect(string projectUUID);
    }
}
