namespace RentaZo.Networking.BLL
{
	/// <summary>
	/// Function numbers of the server's termbase licence checks, asked of ActivationHandler.GetAuthCode (1 = licensed). Written from
	/// its caller, 237's ServerTermbaseManager (in no part of the first commit). No part defines these names; the numbers are the
	/// ones the clients ask the server for the same two features through AuthCodeHandler.GetServerAuthCode (which the server answers
	/// from its own licence): 4200 for moderated termbases, 4400 for termbases available offline (209's RentaZoApplicationAction,
	/// ProjectTBManager and ClientTermbaseManager, 160's TermBaseManagementControlEx). No local GetAuthCode check uses either
	/// number, so only a server licence that names them grants the features.
	/// </summary>
	public enum FeatureId
	{
		/// <summary>Moderated termbases (contributing to and reading them on the server).</summary>
		FW_TERM_CONTRIBUTE_SERVER = 4200,

		/// <summary>Termbases made available offline (the offline copies the server hands out).</summary>
		FW_TERM_OFFLINE_SERVER = 4400,
	}
}
