using RentaZo.Networking.Common.ServerConfig.AutoArchiveProject;

namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
	/// <summary>
	/// Archive file names of server projects: resolves the archive location placeholders of a project
	/// (ArchiveProjectFileNameHelper.Instance binds it to the file system).
	/// </summary>
	public class ArchiveProjectFileNameHelperLogic
	{
		private readonly IFileExistenceChecker fileExistenceChecker;

		public ArchiveProjectFileNameHelperLogic(IFileExistenceChecker fileExistenceChecker)
		{
			this.fileExistenceChecker = fileExistenceChecker;
		}

		/// <summary>The project's placeholder values, with date and time taken now.</summary>
		public PlaceholderResolver GetPlaceholderResolverForProject(ProjectData project)
		{
			return new PlaceholderResolver(project);
		}
	}
}
