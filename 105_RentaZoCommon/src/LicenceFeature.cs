namespace RentaZo.Common
{
	/// <summary>
	/// Function numbers of licensed features, asked of ActivationHandler.GetAuthCode (1 = licensed).
	/// The program's own numbers are in no part: these are numbers no other check uses, and only a
	/// licence that names them grants the feature.
	/// </summary>
	public static class LicenceFeature
	{
		/// <summary>Storing the preceding and following segments (document context) with TM entries.</summary>
		public const int DocumentContext = 110;
		public const int DocumentContext_Internal = 111;
	}
}
