namespace RentaZo.Common.Application
{
	/// <summary>
	/// Results of AuthCodeHandler.GetServerAuthCode: the server allows the function only when it
	/// answers exactly this code (as AuthCodeHandler.CheckAuthCode does for the local code).
	/// </summary>
	public static class AuthenticationResults
	{
		public const int Success = 1;
	}
}
