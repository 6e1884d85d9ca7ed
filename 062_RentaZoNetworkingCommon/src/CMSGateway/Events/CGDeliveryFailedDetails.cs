/*
 * Event details for a failed delivery: one affected job, plus a description of the error.
 */
using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGDeliveryFailedDetails : CGEventDetailsBase
	{
		public readonly string ErrorDescription;

		/// <summary>
		/// The single job is wrapped in a one-element array, so the base class gets the same
		/// job-array shape that the multi-job events pass.
		/// </summary>
		public CGDeliveryFailedDetails(CGJobDetails affectedJob, string siteRootUrl, string errorDescription)
			: base(new CGJobDetails[1]
			{
				affectedJob
			}, siteRootUrl)
		{
			ErrorDescription = errorDescription;
		}
	}
}
