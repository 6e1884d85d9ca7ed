namespace RentaZo.Networking.Common.LanguageTerminal
{
	/// <summary>
	/// Whether a sync covers all data or only changes.
	/// </summary>
	public enum SyncType
	{
		Full,
		Incremental,
		// 160's SyncLTUsersClientJob: a manual sync of the users only.
		SyncUser
	}
}
