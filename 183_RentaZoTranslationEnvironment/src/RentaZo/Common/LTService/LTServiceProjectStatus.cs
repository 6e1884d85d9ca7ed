namespace RentaZo.Common.LTService
{
	/// <summary>
	/// The stage of a project on the older LanguageTerra marketplace web service (RentazoWS), as the service sends it.
	/// In no part (105's src/LTService/RentazoWS.Messages.cs holds the service's other types); written from its one
	/// caller, 210's older LTConnectedProjectInfo.GetStatusFromLT (LanguageTerraInfo.cs, RentaZo.TranslationEnvironment.Legacy),
	/// which maps each value by name. The order of the values is not known from any caller.
	/// </summary>
	public enum projectStatus
	{
		NOT_STARTED,
		QUOTING,
		IN_PROGRESS,
		COMPLETED,
		DELIVERED,
		ACCEPTED_AND_BILLING,
		BILLED,
		CLOSED
	}
}
