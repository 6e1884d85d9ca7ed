/*
 * Event details for jobs that are ready for delivery. Both arguments go unchanged to the base
 * constructor.
 */
using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGJobsReadyForDeliveryDetails : CGEventDetailsBase
	{
		public CGJobsReadyForDeliveryDetails(CGJobDetails[] affectedJobs, string siteRootUrl)
			: base(affectedJobs, siteRootUrl)
		{
		}
	}
}
