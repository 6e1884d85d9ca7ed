using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	/// <summary>
	/// Importing the content of the affected jobs into a project failed, for the reason given.
	/// </summary>
	[Serializable]
	public class CGContentImportFailedDetails : CGEventDetailsBase
	{
		public readonly string ErrorDescription;

		public CGContentImportFailedDetails(CGJobDetails[] affectedJobs, string siteRootUrl, string errorDescription)
			: base(affectedJobs, siteRootUrl)
		{
			ErrorDescription = errorDescription;
		}
	}
}
