namespace RentaZo.Translation.Storage
{
	/// <summary>
	/// Function numbers asked of ActivationHandler.GetAuthCode (1 = licensed) by the document storage.
	/// The program's own number is in no part: this one is used by no other check, so only a licence
	/// that names it grants the feature.
	/// </summary>
	internal static class AuthorizationId
	{
		/// <summary>The larger size limit (4091 MB instead of 128 MB) of a project's document database.</summary>
		public const int ENGINE_MEMORY_SIZE_PER_DATABASE_IN_MB = 112;
	}
}
