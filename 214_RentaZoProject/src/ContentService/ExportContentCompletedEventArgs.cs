#pragma warning disable 1591

namespace RentaZo.Project.ContentService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public delegate void ExportContentCompletedEventHandler(object sender, ExportContentCompletedEventArgs e);
}

#pragma warning restore 1591

namespace RentaZo.Project.ContentSource
{
	/// <summary>
	/// Interface definition for the content Source web service, see http://www.bridarix.com/memoqcpservices/v1
	/// </summary>
	public interface IContentService
	{

		/// <summary>
		/// Get information about a content source connection's content.
		/// If project is null, warning is thrown, but get will continue as usual.
		/// </summary>
		/// <remarks/>
		/// <exception cref="FaultException">FaultException<ContentFault> FaultCodes.Generic -- Content service error</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.ConnectionNotFound -- Content service does not recognize the connection ID</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.InvalidAuthId -- Authentication ID is not valid</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.ProjectDisconnected -- Project disconnected</exception>
		ConnectionContentInfo GetConnectionContentInfo(GetConnectionContentInfoRequest request,bool isServerProject, string authId);

		/// <summary>
		/// Exports a single version of a content item.
		/// </summary>
		/// <remarks/>
		/// <exception cref="FaultException">FaultException<ContentFault> FaultCodes.Generic -- Content service error</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.ConnectionNotFound -- Content service does not recognize the connection ID</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.InvalidAuthId -- Authentication ID is not valid</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.ProjectDisconnected -- Project disconnected</exception>
		/// <exception cref="FaultException">FaultException<ContentFault> FaultCodes.ContentNotFound -- The content service does not recognize the content ID</exception>
		/// <exception cref="FaultException">FaultException<ContentFault> FaultCodes.ContentNotIncluded -- Content is no included in the project</exception>
		ExportResultInfo ExportContent(System.Guid connectionGuid, System.Guid projectGuid, string contentId, string version, bool isServerProject, string authId);

		/// <summary>
		/// regresses GetContent from the contract for now
		/// </summary>
		/// <param name="connectionGuid">connection guid</param>
		/// <param name="projectGuid">project guid</param>
		/// <param name="contentId">content id</param>
		/// <param name="version">content version</param>
		/// <param name="authId">authId</param>
		/// <param name="isServerProject">is server project</param>
		GetContentResultInfo GetContent(System.Guid connectionGuid, System.Guid projectGuid, string contentId, string version,bool isServerProject, string authId);

		/// <summary>
		/// responds to notification of imports
		/// </summary>
		/// <remarks/>
		/// <exception cref="FaultException">FaultException<ContentFault> FaultCodes.Generic -- Content service error</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.ConnectionNotFound -- Content service does not recognize the connection ID</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.InvalidAuthId -- Authentication ID is not valid</exception>
		/// <exception cref="FaultException">FaultException<ConnectionFault> FaultCodes.ProjectDisconnected -- Project disconnected</exception>
		/// <exception cref="FaultException">FaultException<ContentFault> FaultCodes.ContentNotFound -- The content service does not recognize the content ID</exception>
		/// <exception cref="FaultException">FaultException<ContentFault> FaultCodes.ContentNotIncluded -- Content is no included in the project</exception>
		void ImportContent(System.Guid connectionGuid,System.Guid projectGuid,string contentId,string version, string targetLangCode, System.Guid fileGuid, bool isServerProject, string authId);

		/// <summary>
		/// Update content pieces to the content source (even Bridarix
		/// Live can do this, but of course it doesn't have a version history).
		/// </summary>		
		void SetContent(System.Guid connectionGuid, System.Guid projectGuid, string contentId, string version, string targetLangCode, byte[] data, bool isServerProject, string authId);

		/// <summary>
		/// Lets RentaZo store an analysis report for the content provider in the Project Home
		/// </summary>
		void StoreReport(System.Guid connectionGuid, System.Guid projectGuid, byte[] data, string authId);

		/// <summary>
		/// Tells the content server to log an event.
		/// </summary>
		void LogEvent(System.Guid connectionGuid, System.Guid projectGuid, LogSeverity severity, string message, string info, string details);

		/// <summary>
		/// Notifies the content server that the project has been reconnected
		/// </summary>
		void ReConnectProject(System.Guid connectionGuid, System.Guid projectGuid, string authId);

		/// <summary>
		/// Notifies the content server that the project has been disconnected
		/// </summary>
		void DisconnectProject(System.Guid connectionGuid, System.Guid projectGuid, string authId);
	}

}

namespace RentaZo.Project.ContentSource
{
	/// <summary>
	/// Interface definition for the memo Content File Manager service, see http://www.bridarix.com/memoqcpservices/v1
	/// </summary>
	public interface IFileManagerService
	{
		/// <remarks/>
		/// <exception cref="System.ServiceModel.FaultException"> -- Bridarix Language Commons Fault</exception>
		System.Guid BeginChunkedFileUpload(string fileName, bool isZipped);

		/// <remarks/>
		/// <exception cref="System.ServiceModel.FaultException"> -- Bridarix Language Commons Fault</exception>
		void AddNextFileChunk(System.Guid fileIdAndSessionId, byte[] fileData);

		/// <remarks/>
		/// <exception cref="System.ServiceModel.FaultException"> -- Bridarix Language Commons Fault</exception>
		void EndChunkedFileUpload(System.Guid fileIdAndSessionId);

		/// <remarks/>
		/// <exception cref="System.ServiceModel.FaultException"> -- Bridarix Language Commons Fault</exception>
		System.Guid BeginChunkedFileDownload(System.Guid fileGuid, bool zip, out string fileName, out int fileSize);

		/// <remarks/>
		/// <exception cref="System.ServiceModel.FaultException"> -- Bridarix Language Commons Fault</exception>
		byte[] GetNextFileChunk(System.Guid sessionId, int byteCount);

		/// <remarks/>
		/// <exception cref="System.ServiceModel.FaultException"> -- Bridarix Language Commons Fault</exception>
		void EndChunkedFileDownload(System.Guid sessionId);


		/// <remarks/>
		/// <exception cref="System.ServiceModel.FaultException"> -- Bridarix Language Commons Fault</exception>
		void DeleteFile(System.Guid fileGuid);
	}
}

namespace RentaZo.Project.ContentSource
{
	public enum LogSeverity
	{
		Error,
		Warning,
		Info
	}
}

namespace RentaZo.Project.ContentSource
{
	public enum UpdateMethod
	{
		/// <summary>
		/// The Project Home should ask rentaZo Web server for updates.
		/// </summary>
		Poll,
		/// <summary>
		/// rentaZo Web server should explicitly notify the Project Home about updates.
		/// </summary>
		PushChanges
	}
}
