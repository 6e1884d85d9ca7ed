using System;

namespace RentaZo.Networking.Common.EMailNotification
{
	[Serializable]
	[RentaZo.Common.Job.JobResultType]
	public class ServerProjectDistributeProjectJobResult
	{
		/// <summary>
		/// Combined as bit flags; zero, NoError, means every e-mail was sent.
		/// </summary>
		public EmailSendingError EmailSendingErrors;
	}

	/// <summary>
	/// Represents the possible errors that can occur during an e-mail sending process
	/// </summary>
	[Flags]
	public enum EmailSendingError : byte
	{
		NoError = 0,
		EmailHasNotSent = 1,
	}
}
