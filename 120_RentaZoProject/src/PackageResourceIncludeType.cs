namespace RentaZo.Project
{
	/// <summary>
	/// How a resource (TM, TB, LiveDocs, QTerm) goes into a handoff package: only the part filtered for the project,
	/// an entire copy, or a link to the remote resource (PackageResourceIncludeTypes turns these into the server's flags).
	/// </summary>
	public enum PackageResourceIncludeType
	{
		IncludeFilteredForProject,
		IncludeEntire,
		LinkRemote
	}
}
