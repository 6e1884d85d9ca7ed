/*
 * Request messages for deleting resource audit log records before a date and exporting them
 * between two dates.
 */
using System;

namespace RentaZo.Networking.Common.ServerConfig.ResourceAuditLog {
	[Serializable]
	public class ResourceAuditLogDeleteRequest {
		public DateTime DeleteRecordsBeforeDate;
	}

	[Serializable]
	public class ResourceAuditLogExportRequest {
		public DateTime StartDate;
		public DateTime EndDate;
	}
}
