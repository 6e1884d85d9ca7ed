using System;
using System.Runtime.Serialization;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// Raised by NamedSystemLock.AcquireLock when another holder has the lock; the message says what is excluded.
	/// </summary>
	[Serializable]
	public class ExclusionException : Exception
	{
		public ExclusionException(string message)
			: base(message)
		{
		}

		protected ExclusionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
