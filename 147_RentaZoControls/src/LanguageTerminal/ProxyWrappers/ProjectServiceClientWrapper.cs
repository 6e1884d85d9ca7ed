/*
 * Adapts the generated project service client to the IProjectServiceProxy interface so callers can
 * use it inside a using block. Each instance creates its own client in the constructor, limits how
 * long each call may wait, and forwards every interface method unchanged to that client. Dispose
 * then closes or aborts the channel. The instance owns the client for its whole life, so it fits a
 * short run of calls followed by disposal.
 */
using System;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// Implementing IDisposable lets ProjectServiceWrapper put each call in a using block, so
    /// Dispose releases the channel even when the call throws.
    /// </summary>
    public class ProjectServiceClientWrapper : IProjectServiceProxy, IDisposable
    {

        private ProjectServiceV3Client proxyForLTService;

        public ProjectServiceClientWrapper()
        {
            proxyForLTService = ProjectServiceV3Client.CreateClient();
            // Setting the operation timeout on the inner channel makes any single call that gets
            // no reply within ten seconds fail with a timeout instead of blocking the caller
            // longer.
            proxyForLTService.InnerChannel.OperationTimeout = TimeSpan.FromSeconds(10.0);
        }

        /// <summary>
        /// Dispose closes the generated client; a faulted channel, or one that fails to close,
        /// is aborted instead.
        /// </summary>
        public void Dispose()
        {
            if (proxyForLTService != null)
            {
                ClientChannel.CloseOrAbort(proxyForLTService);
            }
        }

        public string getAuthenticatedProjectLink(projectLinkType projectLinkType, string projectUUID)
        {
            return proxyForLTService.getAuthenticatedProjectLink(projectLinkType, projectUUID);
        }

        public string create(projectCreateInfo project)
        {
            return proxyForLTService.create(project);
        }

        public quote calculateQuote(string projectUUID)
        {
            return proxyForLTService.calculateQuote(projectUUID);
        }

        public void renameProject(string projectUUID, string newName)
        {
            proxyForLTService.renameProject(projectUUID, newName);
        }

        public bool projectNameExists(string name)
        {
            return proxyForLTService.projectNameExists(name);
        }

        public void setPricing(string projectUUID, string pricingStrategyUUID, flatFee flatFee)
        {
            proxyForLTService.setPricing(projectUUID, pricingStrategyUUID, flatFee);
        }

        public void delete(string projectUUID)
        {
            proxyForLTService.delete(projectUUID);
        }

        public void uploadDocument(string projectUUID, string csFileUUID, projectDocumentType type)
        {
            proxyForLTService.uploadDocument(projectUUID, csFileUUID, type);
        }

        public projectStatus getProjectStatus(string projectUUID)
        {
            return proxyForLTService.getProjectStatus(projectUUID);
        }

        public void setActivity(string projectUUID, projectActivity activity)
        {
            proxyForLTService.setActivity(projectUUID, activity);
        }

        public void update(string projectUUID, projectUpdateInfo project)
        {
            proxyForLTService.update(projectUUID, project);
        }

        public void disconnect(string projectUUID)
        {
            proxyForLTService.disconnect(projectUUID);
        }
    }
}
