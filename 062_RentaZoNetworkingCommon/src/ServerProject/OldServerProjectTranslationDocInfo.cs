using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// A project document in the older listing form: its document info and assigned user.
	/// </summary>
	[Serializable]
	public class OldServerProjectTranslationDocInfo
	{
		public DocumentInfo DocumentInfo;
		// The user the document is assigned to (160's ProjectUserManagementControl unassigns a removed user's documents).
		public RentaZo.Networking.Common.Security.Sid AssignedUser;
	}
}
