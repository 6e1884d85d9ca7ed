/*
 * This disposal condition marks a resource for disposal once more time than the configured span
 * has passed since its last access, measured against DateTime.UtcNow.
 */
using System;

namespace RentaZo.Common.ResFx.Heavy
{
	internal class ExpirationBasedResourceDisposalCondition : IResourceDisposalCondition
	{
		private readonly TimeSpan expirationTimeSpan;

		public ExpirationBasedResourceDisposalCondition(TimeSpan expirationTimeSpan)
		{
			this.expirationTimeSpan = expirationTimeSpan;
		}

		public bool IsToBeDisposed(IResourceAccessInfo accessInfo)
		{
			// The comparison is strict: with a 10-minute span, a resource last accessed exactly 10
			// minutes ago is not yet due.
			return DateTime.UtcNow - accessInfo.TimeOfLastAccess > expirationTimeSpan;
		}

		public override string ToString()
		{
			return $"Type: {GetType().FullName}; ExpirationTimeSpan: {expirationTimeSpan}";
		}
	}
}
