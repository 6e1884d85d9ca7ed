/*
 * Adapts the content-source contract to a generated web-service proxy. The constructor creates the
 * proxy once and sets its timeout and endpoint, and every later call goes through that same
 * instance. Each method copies its arguments or request object into the proxy's own types, calls
 * the matching remote operation, and copies the reply back into the local result types. No method
 * catches exceptions, so service and transport failures reach the caller unchanged.
 */
using RentaZo.Project.ContentService;
using System;
using System.Linq;
using System.Web.Services.Protocols;

namespace RentaZo.Project.ContentSource
{
    public class AsmxContentService : IContentService
    {
        /// <summary>
        /// Set only in the constructor and shared by all methods, so the timeout and URL chosen
        /// there apply to every call.
        /// </summary>
        private ContentService.ContentService contentService;

        /// <summary>
        /// timeoutSeconds is in seconds, while the proxy's Timeout is in milliseconds, so 30
        /// becomes 30000; with null the proxy keeps its own default timeout.
        /// </summary>
        public AsmxContentService(string providerAddress, int? timeoutSeconds = null)
        {
            var proxy = new ContentService.ContentService();
            if (timeoutSeconds.HasValue)
            {
                proxy.Timeout = timeoutSeconds.Value * 1000;
            }
            contentService = proxy;
            // The endpoint is built from the provider address by CpHelper and is set before any
            // remote call can be made.
            contentService.Url = CpHelper.GetContentServiceUrl( providerAddress );
        }

        public ConnectionContentInfo GetConnectionContentInfo(GetConnectionContentInfoRequest request, bool isServerProject, string authId)
        {
            // The local and proxy request types are distinct, so the four fields are copied one by
            // one; a field added to either type has to be added here as well.
            var asmxRequest = new ContentService.GetConnectionContentInfoRequest { 
                ConnectionGuid = request.ConnectionGuid, 
                ProjectGuid = request.ProjectGuid, 
                ProjectName = request.ProjectName,
                CallbackUrl = request.CallbackUrl
            };
            var asmxInfo = contentService.GetConnectionContentInfo(asmxRequest, isServerProject, authId);
            var info = new ConnectionContentInfo
            {
                Name = asmxInfo.Name,
                Description = asmxInfo.Description,
                TargetLangsInProject = asmxInfo.TargetLangsInProject,
                Content = asmxInfo.Content.Select(c => new ContentLangInfo(c.ContentId, c.Version, c.Name, c.Size, c.TargetLangCodes)).ToArray()
            };
            return info;
        }

        public ExportResultInfo ExportContent(Guid connectionGuid, Guid projectGuid, string contentId,
            string version, bool isServerProject, string authId)
        {
            // The result carries a file Guid; GetContent below returns the content bytes in Data
            // instead.
            var asmxResult = contentService.ExportContent(connectionGuid, projectGuid, contentId, version, isServerProject, authId);
            var result = new ExportResultInfo
            {
                FileGuid = asmxResult.FileGuid,
                Version = asmxResult.Version,
                FilterConfig = asmxResult.FilterConfig,
                ImportEmbeddedImages = asmxResult.ImportEmbeddedImages,
                ImportEmbeddedObjects = asmxResult.ImportEmbeddedObjects
            };
            return result;
        }

        public GetContentResultInfo GetContent(Guid connectionGuid, Guid projectGuid, string contentId,
            string version, bool isServerProject, string authId)
        {
            var asmxResult = contentService.GetContent(connectionGuid, projectGuid, contentId, version, isServerProject, authId);
            var content = new GetContentResultInfo
            {
                Data = asmxResult.Data,
                Version = asmxResult.Version,
                FilterConfig = asmxResult.FilterConfig,
                ImportEmbeddedImages = asmxResult.ImportEmbeddedImages,
                ImportEmbeddedObjects = asmxResult.ImportEmbeddedObjects
            };

            return content;
        }

        public void ImportContent(Guid connectionGuid, Guid projectGuid, string contentId, string version,
            string targetLangCode, Guid fileGuid, bool isServerProject, string authId)
        {
            contentService.ImportContent(connectionGuid, projectGuid, contentId, version, targetLangCode, fileGuid, isServerProject, authId);
        }

        public void SetContent(Guid connectionGuid, Guid projectGuid, string contentId,
            string version, string targetLangCode, byte[] data, bool isServerProject, string authId)
        {
            contentService.SetContent(connectionGuid, projectGuid, contentId, version, targetLangCode, data, isServerProject, authId);
        }

        public void StoreReport(Guid connectionGuid, Guid projectGuid, byte[] data, string authId)
        {
            contentService.StoreReport(connectionGuid, projectGuid, data, authId);
        }

        public void LogEvent(Guid connectionGuid, Guid projectGuid, LogSeverity severity, string message,
            string info, string details)
        {
            // The local LogSeverity is cast to the proxy's enum by its numeric value, so both
            // enums must keep the same members at the same values.
            contentService.LogEvent(connectionGuid, projectGuid, (RentaZo.Project.ContentService.LogSeverity)severity, message, info, details);
        }

        /// <summary>
        /// Both connection calls go straight to the proxy, with no mapping of arguments or results.
        /// </summary>
        public void ReConnectProject( Guid connectionGuid, Guid projectGuid, string authId ) => contentService.ReConnectProject( connectionGuid, projectGuid, authId );

        public void DisconnectProject( Guid connectionGuid, Guid projectGuid, string authId ) => contentService.DisconnectProject( connectionGuid, projectGuid, authId );
    }
}
