using System;

namespace RentaZo.Project.LogicAndData.ContentSource
{
	/// <summary>
	/// Minimal set of content information required in the RentaZo application
	/// to send out ClientContent to the user.
	/// </summary>
	public class ClientContentInfo
	{
		public readonly string ContentId;
		public string Version;
		public readonly string TargetLangCode;
		public readonly Guid DocumentGuid;

		public ClientContentInfo()
		{
		}
	}
}
