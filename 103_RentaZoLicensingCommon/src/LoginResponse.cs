/*
 * Serializable login reply: the failure constructor refuses Success and the success constructor
 * requires a nonempty session id, so SessionId is set only when Result is Success.
 */
using System;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class LoginResponse
	{
		public readonly LoginResults Result;
		public readonly string SessionId;	// Only valid if Result == LoginResults.Success

		public LoginResponse(LoginResults result)
		{
			if (result == LoginResults.Success)
				throw new ArgumentException();

			this.Result = result;
		}

		public LoginResponse(string sessionId)
		{
			if (string.IsNullOrEmpty(sessionId))
				throw new ArgumentNullException();

			this.Result = LoginResults.Success;
			this.SessionId = sessionId;
		}
	}
}
