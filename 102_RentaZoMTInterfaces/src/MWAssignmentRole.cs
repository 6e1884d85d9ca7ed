namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// A user's role on a document as the server stores it (the same codes as
	/// RentaZo.CoreStructures.DocumentAssignmentRoles).
	/// </summary>
	public static class MWAssignmentRole
	{
		public const ushort Translator = 1000;
		public const ushort Reviewer1 = 2000;
		public const ushort Reviewer2 = 3000;
		public const ushort ProjectManager = 4;
		public const ushort Undefined = 127;
	}
}
