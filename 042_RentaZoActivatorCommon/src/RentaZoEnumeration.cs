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
		Collector,
		// The desktop client's product group (050's and 150's activator).
		Client = prgRentaZo,
		// 227's ServiceFactoryMeat: the API's product group, a value of its own (no licence is granted for it).
		TranslatorUser = Collector + 1
	}

	/// <summary>
	/// Represents a deployment mode that a host application can use for multi-user environment to
	/// set limitations on certain multi-user aware functions.
	/// </summary>
	public enum MultiUserDeploymentModes
	{
		Regular,
		MultiUser,
		// Other names callers give MultiUser (the per-user, client/server deployment): DeploymentMode reads only 0 and 1.
		ClientServerMode = MultiUser,
		OneServer = MultiUser,
		// Names 050, 147 and others give the two values DeploymentMode reads.
		Normal = Regular,
		TerminalServer = MultiUser,
		// 147's HeavyResourceControl: the same terminal-server deployment.
		TerminalServices = MultiUser,
		MultiUserTeamServerDeploymentMode = MultiUser,
		// 147's ClientResourceManager: no multi-user deployment.
		None = Regular,
		// 158's CorpusFunctions: multi-user deployment impossible, i.e. single-user.
		Impossible = Regular,
		// 022's SpellingForm: a client of a multi-user deployment.
		RemoteClient = MultiUser,
		// 120's ProjectDocument: the multi-user deployment, where a user cannot activate the client on their own.
		AutonomousServer = MultiUser,
		// 120's command handler: no deployment mode known, so no licence server to refresh from (DeploymentMode never reads it).
		Undefined = 2
	}
}
