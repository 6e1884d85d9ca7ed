/*
 * Holds the fault code strings named in the content service exception docs, such as
 * ConnectionNotFound and InvalidAuthId.
 */
namespace RentaZo.Project.ContentSource
{
	/// <summary>
	/// Declares known SOAP error code strings.
	/// </summary>
	public static class FaultCodes
	{
		public const string InvalidAuthId = "InvalidAuthId";
		public const string ConnectionNotFound = "ConnectionNotFound";
		public const string ProjectDisconnected = "ProjectDisconnected";
    
    /// <summary>
    /// Connector, content and filter config codes take a Fault+Reason form; the others are bare
    /// names.
    /// </summary>
    public const string ConnectorNotFound = "ConnectorFault+NotFound";
    public const string ContentNotFound = "ContentFault+NotFound";
    public const string ContentNotIncluded = "ContentFault+NotIncluded";
    public const string FilterConfigNotFound = "FilterConfigFault+NotFound";
    
		public const string Generic = "Generic";

	}
}
