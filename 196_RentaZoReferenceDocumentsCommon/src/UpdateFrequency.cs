/*
 * How often an update runs, from once through monthly, or never.
 */
namespace RentaZo.ReferenceDocuments.Common
{
	public enum UpdateFrequency
	{
		Once,
		EachHour,
		Each4Hour,
		Each8Hour,
		Each12Hour,
		Daily,
		Weekly,
		Monthly,
		Never
	}
}
