using System;

namespace RentaZo.Licensing.Common
{
	/// <summary>
	/// The result of communicating with rentaZo licence server
	/// </summary>
	[Serializable]
	public class OnlineLicensePoolUpdateResult
	{
		public readonly bool Success;	// true if licence pool was updated
		public readonly string ErrorMessage;	// text describing communication error

		/// <summary>
		/// The parameterless constructor always means success, with no message.
		/// </summary>
		public OnlineLicensePoolUpdateResult()
		{
			this.Success = true;
			this.ErrorMessage = null;
		}

		/// <summary>
		/// Always a failure; errorMessage is stored as given, even if null.
		/// </summary>
		public OnlineLicensePoolUpdateResult(string errorMessage)
		{
			this.Success = false;
			this.ErrorMessage = errorMessage;
		}
	}
}
