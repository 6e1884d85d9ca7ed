using System;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
	/// <summary>
	/// The UpdateInfo.xml file in a delivery zip file.
	/// </summary>
	public class HandoffDeliveryPackageInfo
	{
		/// <summary>
		/// Parameterless constructor so the class can be created during deserialization.
		/// </summary>
		public HandoffDeliveryPackageInfo() {}

		/// <summary> Current contained version. </summary>
		public int HandoffVersion { get; set; }

		/// <summary> The user name. </summary>
		public string User { get; set; }

		/// <summary> The handoff role. Serialize this. </summary>
		public ushort HandoffRole { get; set; }

		/// <summary> The master project GUID. </summary>
		public Guid MasterProjectGuid { get; set; }

		/// <summary> The master project name as it was when the package was created. </summary>
		public string MasterProjectName { get; set; }
	}
}
