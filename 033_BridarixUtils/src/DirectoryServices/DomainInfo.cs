using System;

namespace Bridarix.Utils.DirectoryServices
{
	/// <summary>A Windows domain: its GUID and name.</summary>
	[Serializable]
	public class DomainInfo
	{
		private Guid domainGuid;
		private string domainName;

		public Guid DomainGuid => domainGuid;
		public string DomainName => domainName;
	}
}
