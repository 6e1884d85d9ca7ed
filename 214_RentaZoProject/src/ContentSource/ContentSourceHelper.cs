/*
 * Static helpers that talk to the content service at a given provider address. Two methods
 * re-connect or disconnect a project through a content-service wrapper.
 * ListContentSourceConnections calls the proxy directly and maps its results into the shared
 * connection-info type. Each call builds a fresh client, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ContentSource
{
	public static class ContentSourceHelper
	{
		public static void ReConnectProject(Guid projectGuid, RentaZo.Networking.Common.ServerProject.SourceConnectionInfo sourceConnectionInfo)
		{
            var cs = new AsmxContentService(sourceConnectionInfo.ProviderAddress, null);
			// The connection's own Guid goes first and the project Guid second, the reverse of
			// this method's parameter order.
			cs.ReConnectProject(sourceConnectionInfo.Guid, projectGuid, sourceConnectionInfo.AuthId);
		}

		public static void DisconnectProject(Guid projectGuid, RentaZo.Networking.Common.ServerProject.SourceConnectionInfo sourceConnectionInfo)
		{
            var cs = new AsmxContentService(sourceConnectionInfo.ProviderAddress, null);
			cs.DisconnectProject(sourceConnectionInfo.Guid, projectGuid, sourceConnectionInfo.AuthId);
		}

		/// <summary>
		/// Same as the overload above, but takes the connection's address, Guid and authentication
		/// id as separate values.
		/// </summary>
		public static void DisconnectProject(Guid projectGuid, string providerAddress, Guid guid, string authId)
		{
            var cs = new AsmxContentService(providerAddress, null);
			cs.DisconnectProject(guid, projectGuid, authId);
		}

        public static RentaZo.Networking.Common.ServerProject.ContentSourceConnectionInfo[] ListContentSourceConnections(string providerAddress, string authId, bool isServerProject)
        {
            // Throws ArgumentException before any request is made when the address is not an
            // absolute http or https URL.
            var url = CpHelper.GetContentServiceUrl(providerAddress);
            var contentSourceConnections = new List<RentaZo.Networking.Common.ServerProject.ContentSourceConnectionInfo>();
            var cs = new RentaZo.Project.ContentService.ContentService();
            cs.Url = url;
            var connections = cs.ListConnections(isServerProject, authId);
            foreach(var connection in connections)
            {
                // Each connection is copied field by field; IsActive is true only when the update
                // method is PushChanges, and every other update method maps to false.
                contentSourceConnections.Add(new RentaZo.Networking.Common.ServerProject.ContentSourceConnectionInfo()
                {
                    ConnectionGuid = connection.ConnectionGuid,
                    ConnectorPrefix = connection.ConnectorPrefix,
                    Name = connection.Name,
                    Description = connection.Description,
                    IsActive = connection.UpdateMethod == RentaZo.Project.ContentService.UpdateMethod.PushChanges,
                    SourceLanguage = connection.SourceLangCode,
                    TargetLanguages = connection.TargetLangCodes
                });
            }

            return contentSourceConnections.ToArray();
        }
	}
}
