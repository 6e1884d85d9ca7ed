/*
 * Plain mutable holder that ties a bidding to a document, a role and a deadline. The constructor
 * fills every property, and nothing here checks or derives values.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject.UserAssignment.Persistable;
using RentaZo.Networking;

namespace RentaZo.Networking.Common.ServerProject
{
	public class ExpiredBiddingInfo
	{
		public ExpiredBiddingInfo(Guid biddingGuid, Guid documentGuid, ushort roleId, DateTime deadline)
		{
			BiddingGuid = biddingGuid;
			DocumentGuid = documentGuid;
			RoleId = roleId;
			Deadline = deadline;
		}
		
		public Guid BiddingGuid { get; set; }
		public Guid DocumentGuid { get; set; }
		public ushort RoleId { get; set; }
		public DateTime Deadline { get; set; }
	}
}
