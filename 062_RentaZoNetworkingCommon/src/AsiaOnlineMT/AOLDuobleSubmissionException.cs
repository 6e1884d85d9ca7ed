using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
	/// <summary>
	/// Thrown by the server's TranslateWithAsiaOnlineMT when documents already submitted to the online machine translation are
	/// submitted again. No part held it: written from its caller (120's AOOptionsForm, which warns the user on it).
	/// </summary>
	[Serializable]
	public class AOLDuobleSubmissionException : Exception
	{
		public AOLDuobleSubmissionException()
		{
		}

		public AOLDuobleSubmissionException(string message) : base(message)
		{
		}

		protected AOLDuobleSubmissionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
