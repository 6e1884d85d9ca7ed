using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	/// <summary>
	/// An order with the affected jobs arrived through the named workflow.
	/// </summary>
	[Serializable]
	public class CGOrderReceivedDetails : CGEventDetailsBase
	{
		public readonly string WorkflowName;

		public CGOrderReceivedDetails(CGJobDetails[] affectedJobs, string siteRootUrl, string workflowName)
			: base(affectedJobs, siteRootUrl)
		{
			WorkflowName = workflowName;
		}
	}
}
