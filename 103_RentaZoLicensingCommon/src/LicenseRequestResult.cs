using System;
using RentaZo.Activator.Common;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class LicenseRequestResult
	{
		public readonly bool Success;
		public readonly StringAndCrc ActivationData; // Activation data to send as reply to the client; null if rejected
		public readonly LicenseRequestRejectionReason RejectionReason; // Why the Rejected message was produced
		public readonly bool StandaloneCALServer; // If true, then the message came from the CAL version of the activator.

		/// <summary>
		/// Success form; RejectionReason keeps its default value, InvalidAddress, so read it only
		/// when Success is false.
		/// </summary>
		public LicenseRequestResult(StringAndCrc activationData, bool standaloneCALServer)
		{
			Success = true;
			ActivationData = activationData;
			StandaloneCALServer = standaloneCALServer;
		}

		/// <summary>
		/// Failure form; ActivationData stays null.
		/// </summary>
		public LicenseRequestResult(LicenseRequestRejectionReason rejectionReason, bool standaloneCALServer)
		{
			Success = false;
			RejectionReason = rejectionReason;
			StandaloneCALServer = standaloneCALServer;
		}
	}
}
