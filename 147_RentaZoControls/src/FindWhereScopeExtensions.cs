/*
 * Gets display text for a find scope by putting the enum value's name into a resource key and
 * looking it up.
 */
using RentaZo.Common;

namespace RentaZo.Controls
{
	public static class FindWhereScopeExtensions
	{
		public static string GetDisplayedName(this FindWhereScope scope)
		{
			// The scope's name completes the key; the summary method uses the
			// QuickFind.Summary.FindWhere prefix instead.
			return RentaZoResourceManager.Instance.GetTrickyString(string.Format("Project.FindWhereScope.{0}", scope), null);
		}

		public static string GetDisplayedSummary(this FindWhereScope scope)
		{
			return RentaZoResourceManager.Instance.GetTrickyString(string.Format("QuickFind.Summary.FindWhere.{0}", scope), null);
		}
	}
}
