namespace RentaZo.Project.ProjectOperations
{
	/// <summary>
	/// Result of operation AutoAssignTaskToTranslators.
	/// </summary>
	public enum AutoAssignResult
	{
		/// <summary>
		/// Locked to the enum values; do not change.
		/// </summary>
		Success = 0,

		/// <summary>
		/// Locked to the enum values; do not change.
		/// </summary>
		NoTranslatorFound,

		/// <summary>
		/// Locked to the enum values; do not change.
		/// </summary>
		MultipleTranslatorsFound,

		/// <summary>
		/// Locked to the enum values; do not change.
		/// </summary>
		AlreadyAssigned
	}
}
