using System;


namespace RentaZo.Security.Client.Login
{
	/// <summary>
	/// The result of the EstablishSspiSession function.
	/// </summary>
	[Serializable]
	public class SspiEstablishSessionResult
	{
        public SspiEstablishSessionResult()
        {
        }

        /// <summary>
        /// Public mutable fields, null until a caller assigns them.
        /// </summary>
        public byte[] Response;

		public SsoLoginResult LoginResult;
    }
	
}
