namespace RentaZo.Project
{
	/// <summary>
	/// Options for server project importing.
	/// </summary>
	public class ServerProjectImportOptions
	{
		/// <summary>
		/// Name for the imported project.
		/// </summary>
		public string ProjectName;

		/// <summary>
		/// Directory for the imported project.
		/// </summary>
		public string ProjectDirectory;

		/// <summary>
		/// Creator user.
		/// </summary>
		public string UserName;
	}
}
