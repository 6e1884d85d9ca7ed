using System;

namespace Bridarix.Utils.DirectoryServices
{
	/// <summary>A Windows (domain or local) group: its name and SID.</summary>
	[Serializable]
	public class GroupInfo
	{
		private string name;
		private string sid;

		public string Name => name;
		public string Sid => sid;
	}
}
