/*
 * Immutable filter pairing an optional search string with an optional status; either may be null.
 */
namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	public class ProjectFilesystemFilter
	{
		public readonly string SearchCriteria;

		public readonly ProjectFilesystemStatus? Status;

		/// <summary>
		/// Returns a new instance on each call, with both criteria null.
		/// </summary>
		public static ProjectFilesystemFilter Empty => new ProjectFilesystemFilter(null, null);

		public ProjectFilesystemFilter(string searchCriteria, ProjectFilesystemStatus? status)
		{
			SearchCriteria = searchCriteria;
			Status = status;
		}
	}
}
