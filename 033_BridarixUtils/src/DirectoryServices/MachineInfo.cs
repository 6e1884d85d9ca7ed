using System;

namespace Bridarix.Utils.DirectoryServices
{
	/// <summary>A computer as a Windows account origin: its SID and name.</summary>
	[Serializable]
	public class MachineInfo
	{
		private string machineSid;
		private string machineName;

		public string MachineSid => machineSid;
		public string MachineName => machineName;
	}
}
