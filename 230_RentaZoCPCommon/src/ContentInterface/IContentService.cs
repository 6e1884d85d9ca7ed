using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using RentaZo.CP.Common.ContentInterface.Faults;

namespace RentaZo.CP.Common.ContentInterface
{
	/// <summary>
	/// Describes a service that can retrieve content from rentaZo and store it to some location.
	/// Usable in server and local project contexts.
	/// </summary>
	[ServiceContract( Namespace = "http://contentprovider.example/memoqcpservices/v1" )]
	[XmlSerializerFormat( Style = OperationFormatStyle.Document )]
	public interface IContentService
	{
		/// <summary>
		/// Gets the api version on the server.
		/// </summary>
		/// <returns>The api version number on the server.</returns>
		[OperationContract]
		string GetApiVersion();

		/// <summary>
		/// Gets the connections configured in rentaZo.
		/// </summary>
		/// <param name="isServerProject">Is this a server project?</param>
		/// <returns>Connection configurations, as defined in rentaZo.</returns>

		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		ConnectionInfo[] ListConnections( bool isServerProject, string authId );

		/// <summary>
		/// Get the configuration of a connection, that is defined on a connector.
		/// </summary>
		/// <param name="connectionGuid">Guid of the rentaZo connection.</param>
		/// <returns>Translation system configuration.</returns>

		[FaultContract( typeof( InvalidAuthIdFault ) )]
		[FaultContract( typeof( ConnectionNotFoundFault ) )]
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		ConnectionInfo GetConnection( Guid connectionGuid, string authId );

		/// <summary>
		/// Gets the content-based properties of a connection. Also, extracts a default TUF for the connection.
		/// Triggers connection.SetupConnection.
		/// </summary>
		/// <param name="request">Parameters for a extract translation package call on the connector</param>
		/// <param name="isServerProject">Is this a server project?</param>

		[FaultContract( typeof( InvalidAuthIdFault ) )]
		[FaultContract( typeof( ConnectionNotFoundFault ) )]
		[FaultContract( typeof( ProjectDisconnectedFault ) )]
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		ConnectionContentInfo GetConnectionContentInfo( GetConnectionContentInfoRequest request, bool isServerProject, string authId );

		/// <summary>
		/// Exports translation content from rentaZo. Triggers connection.SetupConnection.
		/// </summary>
		/// <param name="connectionGuid">GUID of the connection that should be queried.</param>
		/// <param name="projectGuid">GUID of the project in rentaZo.</param>
		/// <param name="contentId">Content identifier.</param>
		/// <param name="version">(optional version) Version key of content.</param>
		/// <param name="isServerProject">Is this a server project?</param>
		/// <returns>Exported data about the file that should be exported or received.</returns>

		[FaultContract( typeof( InvalidAuthIdFault ) )]
		[FaultContract( typeof( ConnectionNotFoundFault ) )]
		[FaultContract( typeof( ContentNotFoundFault ) )]
		[FaultContract( typeof( ContentNotIncludedFault ) )]
		[FaultContract( typeof( FilterConfigNotFoundFault ) )]
		[FaultContract( typeof( ProjectDisconnectedFault ) )]
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		ExportResultInfo ExportContent( Guid connectionGuid, Guid projectGuid, string contentId, string version, bool isServerProject, string authId );

		/// <summary>
		/// Exports translation content from rentaZo and returns the file data.
		/// </summary>
		/// <param name="connectionGuid">GUID of the connection that should be queried.</param>
		/// <param name="projectGuid">GUID of the project in rentaZo.</param>
		/// <param name="contentId">Content identifier.</param>
		/// <param name="version">(optional version) Version key of content.</param>
		/// <param name="isServerProject">Is this a server project?</param>
		/// <returns>Exported data about the file that should be exported or received.</returns>

		[FaultContract( typeof( InvalidAuthIdFault ) )]
		[FaultContract( typeof( ConnectionNotFoundFault ) )]
		[FaultContract( typeof( ContentNotFoundFault ) )]
		[FaultContract( typeof( ContentNotIncludedFault ) )]
		[FaultContract( typeof( FilterConfigNotFoundFault ) )]
		[FaultContract( typeof( ProjectDisconnectedFault ) )]
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		GetContentResultInfo GetContent( Guid connectionGuid, Guid projectGuid, string contentId, string version, bool isServerProject, string authId );

		/// <summary>
		/// Imports localization data into  rentaZo. Triggers connection.SetupConnection.
		/// </summary>
		/// <param name="connectionGuid">GUID of the connection that should be queried.</param>
		/// <param name="projectGuid">GUID of the project in rentaZo.</param>
		/// <param name="contentId">Content identifier.</param>
		/// <param name="version">(optional version) Version key of content.</param>
		/// <param name="targetLangCode">Target language code.</param>
		/// <param name="fileGuid">settings.id.</param>
		/// <param name="isServerProject">Is this a server project?</param>

		[FaultContract( typeof( InvalidAuthIdFault ) )]
		[FaultContract( typeof( ConnectionNotFoundFault ) )]
		[FaultContract( typeof( ProjectDisconnectedFault ) )]
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		void ImportContent( Guid connectionGuid, Guid projectGuid, string contentId, string version, string targetLangCode,
			Guid fileGuid, bool isServerProject, string authId );

		/// <summary>
		/// Imports localization data into  rentaZo. Triggers connection.SetupConnection.
		/// </summary>
		/// <param name="connectionGuid">GUID of the connection that should be queried.</param>
		/// <param name="projectGuid">GUID of the project in rentaZo.</param>
		/// <param name="contentId">Content identifier.</param>
		/// <param name="version">(optional version) Version key of content.</param>
		/// <param name="targetLangCode">Target language code.</param>
		/// <param name="data">Data of file, that should be written back.</param>
		/// <param name="isServerProject">Is this a server project?</param>

		[FaultContract( typeof( InvalidAuthIdFault ) )]
		[FaultContract( typeof( ConnectionNotFoundFault ) )]
		[FaultContract( typeof( ProjectDisconnectedFault ) )]
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		void SetContent( Guid connectionGuid, Guid projectGuid, string contentId, string version, string targetLangCode,
			byte[] data, bool isServerProject, string authId );

		/// <summary>
		/// Marks a project as connected (signalled by the connector, as defined in the access token)
		/// </summary>
		/// <param name="connectionGuid">GUID of the connection that should be queried.</param>
		/// <param name="projectGuid">GUID of the project in rentaZo.</param>

		[FaultContract( typeof( InvalidAuthIdFault ) )]
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		void ReConnectProject( Guid connectionGuid, Guid projectGuid, string authId );

		/// <summary>
		/// Marks a project as disconnected.
		/// </summary>
		/// <param name="connectionGuid">GUID of the connection that should be queried.</param>
		/// <param name="projectGuid">GUID of the project in rentaZo.</param>

		[FaultContract( typeof( InvalidAuthIdFault ) )]
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		void DisconnectProject( Guid connectionGuid, Guid projectGuid, string authId );

		/// <summary>
		/// Stores a report in the purposed location on the report channel.
		/// </summary>
		/// <param name="connectionGuid">GUID of the connection that should be queried.</param>
		/// <param name="projectGuid">GUID of the project in rentaZo.</param>
		/// <param name="data">Report data.</param>
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		void StoreReport( Guid connectionGuid, Guid projectGuid, byte[] data, string authId );

		/// <summary>
		/// Logs an event with the given severity. 
		/// </summary>
		/// <param name="connectionGuid">GUID of the connection that should be queried.</param>
		/// <param name="projectGuid">GUID of the project in rentaZo.</param>
		/// <param name="severity">Severity of the event.</param>
		/// <param name="message">Message of the event.</param>
		/// <param name="info">Info connected to the event.</param>
		/// <param name="details">Details connected to the event.</param>
		[FaultContract( typeof( GenericFault ) )]
		[OperationContract]
		void LogEvent( Guid connectionGuid, Guid projectGuid, LogSeverity severity, string message, string info, string details );
	}

	/// <summary>
	/// Supported log severities.
	/// </summary>
	[DataContract( Namespace = "http://contentprovider.example/memoqcpservices/v1" )]
	public enum LogSeverity : int
	{
		/// <summary>
		/// Error.
		/// </summary>
		[EnumMember]
		Error,

		/// <summary>
		/// Warning.
		/// </summary>
		[EnumMember]
		Warning,

		/// <summary>
		/// Information.
		/// </summary>
		[EnumMember]
		Info,
	}

	/// <summary>
	/// Update method.
	/// </summary>
	[DataContract( Namespace = "http://contentprovider.example/memoqcpservices/v1" )]
	public enum UpdateMethod : int
	{
		/// <summary>
		/// Pull method. Based on a periodical poll, rentaZo determines if a content should be imported.
		/// </summary>
		[EnumMember]
		Poll,

		/// <summary>
		/// Push method. Called through the upload service, if a connector wants a content to be imported.
		/// </summary>
		[EnumMember]
		PushChanges,
	}

	/// <summary>
	/// Execution result
	/// </summary>
	public enum ResultStatus : int
	{
		/// <summary>
		/// Execution succeeded
		/// </summary>
		[EnumMember]
		Success,

		/// <summary>
		/// Execution was completed with a warning
		/// </summary>
		[EnumMember]
		Warning,

		/// <summary>
		/// Execution resulted in an error.
		/// </summary>
		[EnumMember]
		Error
	}
}
