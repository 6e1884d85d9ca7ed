namespace RentaZo.Activator.Common
{
	/// <summary>
	/// All the possible product types that can be given to the activator server.
	/// </summary>
	public enum ProductGroups
	{
		prgRentaZo,
		prgRentaZoServer,
		prgRentaZoStandaloneCAL,
		prgContentProvider,
		Collector
	}

	/// <summary>
	/// Represents a deployment mode that a host application can use for multi-user environment to
	/// set limitations on certain multi-user aware functions.
	/// </summary>
	public enum MultiUserDeploymentModes
	{
		Regular,
		MultiUser
	}
}
