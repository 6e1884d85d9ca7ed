/*
 * Event details for a failed project creation, carrying structured failures and free-text unknown
 * failures.
 */
using System;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGProjectCreationFailedDetails : CGEventDetailsBase
	{
		public readonly CGProjectCreationFailure[] Failures;

		/// <summary>
		/// OptionalField lets serialized data that lacks this field still deserialize, leaving the
		/// field null.
		/// </summary>
		[OptionalField]
		public readonly string[] UnknownFailures;

		/// <summary>
		/// Neither array is checked or copied; both are stored as passed.
		/// </summary>
		public CGProjectCreationFailedDetails(CGJobDetails[] affectedJobs, string siteRootUrl, CGProjectCreationFailure[] failures, string[] unknownFailures)
			: base(affectedJobs, siteRootUrl)
		{
			UnknownFailures = unknownFailures;
			Failures = failures;
		}
	}
}
