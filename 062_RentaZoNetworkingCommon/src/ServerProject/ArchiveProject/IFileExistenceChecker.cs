namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
	/// <summary>
	/// Class for checking if the given file exists file.
	/// </summary>
	public interface IFileExistenceChecker
	{
        /// <summary>
        /// Checks if the file with the specified name exists.
        /// </summary>
        /// <param name="fileName">Name of the file to check.</param>
        /// <returns>True if file exists.</returns>
        bool DoesFileExist(string fileName);
	}
}
