using System;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// Thrown when an object is to be disposed while another thread still uses it.
	/// </summary>
	[Serializable]
	public class DisposalConcurrencyException : Exception
	{
		public DisposalConcurrencyException()
		{
		}

		public DisposalConcurrencyException(string message)
			: base(message)
		{
		}

		protected DisposalConcurrencyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
