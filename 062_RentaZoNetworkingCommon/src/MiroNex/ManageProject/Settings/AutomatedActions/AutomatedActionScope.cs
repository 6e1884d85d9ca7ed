using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	/// <summary>
	/// The level where actions are to be applied.
	/// </summary>
	[DataContract]
	public enum AutomatedActionScope
	{
		/// <summary>
		/// Apply actions to project.
		/// </summary>
		[EnumMember]
		Project,
		
		/// <summary>
		/// Apply actions to documents.
		/// </summary>
		[EnumMember]
		Documents
	}
}
