/*
 * Holds a document's Guid together with its segment count statistics.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
	public class ServerHandoffDeliveryItem
	{
		public Guid DocumentGuid;
		public SegmentCounts SegmentStatistics;
	}
}
