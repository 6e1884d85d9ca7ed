using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// Raised when the data was changed by someone else since it was read, so the change is refused.
	/// </summary>
	[Serializable]
	public class OptimisticConcurrencyException : Exception
	{
		public readonly ConflictSubject Subject;

		public OptimisticConcurrencyException(ConflictSubject subject)
			: base(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.OptimisticConcurrencyException"))
		{
			Subject = subject;
		}

		protected OptimisticConcurrencyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Subject = (ConflictSubject)info.GetValue("Subject", typeof(ConflictSubject));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Subject", Subject);
			base.GetObjectData(info, context);
		}
	}
}
