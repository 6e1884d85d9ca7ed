using RentaZo.CoreStructures;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
	/// <summary>
	/// The roles a handoff is made for (the document assignment roles), and 255 for all of them
	/// (the clear-history dialog's choice).
	/// </summary>
	public static class HandoffRoles
	{
		public const ushort Translator = DocumentAssignmentRoles.Translator;
		public const ushort Reviewer1 = DocumentAssignmentRoles.Reviewer1;
		public const ushort Reviewer2 = DocumentAssignmentRoles.Reviewer2;
		public const ushort AllRoles = 255;
	}
}
