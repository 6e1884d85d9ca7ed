namespace RentaZo.Project
{
	/// <summary>
	/// A control that picks the assignment of one role (written from its callers: AssignMultiUserForm and the three assign controls; no part holds it).
	/// </summary>
	public interface IAssignUserControl
	{
		/// <summary>The settings picked in the control; null leaves the role unchanged.</summary>
		AssignmentUISettings AssignmentData { get; }

		/// <summary>Checks the picked settings, warning the user if asked to.</summary>
		bool ValidateSettings(bool showWarnings);
	}
}
