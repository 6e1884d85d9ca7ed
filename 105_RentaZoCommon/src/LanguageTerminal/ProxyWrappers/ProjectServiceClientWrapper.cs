/*
 * Adapts the generated ProjectServiceV3Client to IProjectServiceProxy. Each method forwards its
 * arguments unchanged to one client that the constructor creates and returns the client's result.
 * Every call on one wrapper therefore shares that client, its CAS session type and its timeout,
 * until Dispose releases it.
 */
using System;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    public class ProjectServiceClientWrapper : IProjectServiceProxy 
    {
        /// <summary>
        /// The one generated client that all methods delegate to; it is created once per wrapper
        /// and released only by Dispose.
        /// </summary>
        private ProjectServiceV3Client proxyForLTService;

        public ProjectServiceClientWrapper( CasSessionType sessionType )
        {
            this.proxyForLTService = new ProjectServiceV3Client( sessionType );
            // Limits each remote operation to 10 seconds, so a slow call fails with a timeout
            // exception instead of blocking the caller.
            this.proxyForLTService.InnerChannel.OperationTimeout = TimeSpan.FromSeconds( 10 );
        }

        public void Dispose()
        {
            // The cast is needed because ClientBase implements IDisposable explicitly, so Dispose
            // is not reachable through the client's own type.
            if ( this.proxyForLTService != null )
            {
                ( ( IDisposable )this.proxyForLTService ).Dispose();
            }
        }

        /// <summary>
        /// The UUID is the server's string form of the project id, and the link comes back as the
        /// service returns it.
        /// </summary>
        public string getAuthenticatedProjectLink(
            projectLinkType projectLinkType,
            string projectUUID
        )
        {
            return proxyForLTService.getAuthenticatedProjectLink( projectLinkType, projectUUID );
        }

        public string create(
            projectCreateInfo project
        )
        {
            return proxyForLTService.create( project );
        }

        public quote calculateQuote(
            string projectUUID
        )
        {
            return proxyForLTService.calculateQuote( projectUUID );
        }

        public void renameProject(
            string projectUUID,
            string newName
        )
        {
            proxyForLTService.renameProject( projectUUID, newName );
        }

        public bool projectNameExists(
            string name
        )
        {
            return proxyForLTService.projectNameExists( name );
        }

        public void setPricing(
            string projectUUID,
            string pricingStrategyUUID,
            flatFee flatFee
        )
        {
            proxyForLTService.setPricing( projectUUID, pricingStrategyUUID, flatFee );
        }

        public void delete(
            string projectUUID
        )
        {
            proxyForLTService.delete( projectUUID );
        }

        public void uploadDocument(
            string projectUUID,
            string csFileUUID,
            projectDocumentType type
        )
        {
            proxyForLTService.uploadDocument( projectUUID, csFileUUID, type );
        }

        public projectStatus getProjectStatus(
            string projectUUID
        )
        {
            return proxyForLTService.getProjectStatus( projectUUID );
        }

        public void setActivity(
            string projectUUID,
            projectActivity activity
        )
        {
            proxyForLTService.setActivity( projectUUID, activity );
        }

        public void update(
            string projectUUID,
            projectUpdateInfo project
        )
        {
            proxyForLTService.update( projectUUID, project );
        }

        public void disconnect(
            string projectUUID
        )
        {
            proxyForLTService.disconnect( projectUUID );
        }
    }
}
