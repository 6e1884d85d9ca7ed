/*
 * Serializable set of filter options for online tasks: grouping flag, search text, task types,
 * optional delivery date and a package check.
 */
using System;

namespace RentaZo.Networking.Common.WebTrans;

[Serializable]
public class OnlineTaskFilter
{
	public bool GroupByProjects;

	public string SearchText;

	public OnlineTaskType TaskTypes;

	public DateTime? DeliveryDate;

	public bool CheckIfUserHasPackages;
}
