using System;

namespace RentaZo.CP.Common.ContentInterface
{
	/// <summary>
	/// A connection as the content service lists it. Field names are the wire names the
	/// project's content service client reads.
	/// </summary>
	public class ConnectionInfo
	{
		public Guid ConnectionGuid;
		public string ConnectorPrefix;
		public string Name;
		public string Description;
		public UpdateMethod UpdateMethod;
		public string SourceLangCode;
		public string[] TargetLangCodes;
	}
}
