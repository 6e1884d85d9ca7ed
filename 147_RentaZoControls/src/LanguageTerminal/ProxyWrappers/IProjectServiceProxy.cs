/*
 * Project-service operations with plain arguments and return values. Every call except create and
 * projectNameExists names its project by a UUID string. The interface extends IDisposable, so
 * whoever obtains a proxy disposes it when finished.
 */
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;
using System;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{              
    /// <summary>
    /// The object through which we access the public functionality of LanguageTerminal's ProjectService
    /// </summary>
    public interface IProjectServiceProxy : IDisposable
    {
        string getAuthenticatedProjectLink(projectLinkType projectLinkType, string projectUUID);
        string create(projectCreateInfo project);
        quote calculateQuote(string projectUUID);
        void renameProject(string projectUUID, string newName);
        bool projectNameExists(string name);
        /// <summary>
        /// Takes two identifiers, the project UUID and the pricing strategy UUID, along with a
        /// flatFee object.
        /// </summary>
        void setPricing(string projectUUID, string pricingStrategyUUID, flatFee flatFee);
        void delete(string projectUUID);
        void uploadDocument(string projectUUID, string csFileUUID, projectDocumentType type);
        projectStatus getProjectStatus(string projectUUID);
        void setActivity(string projectUUID, projectActivity activity);
        void update(string projectUUID, projectUpdateInfo project);
        void disconnect(string projectUUID);
    }
}
