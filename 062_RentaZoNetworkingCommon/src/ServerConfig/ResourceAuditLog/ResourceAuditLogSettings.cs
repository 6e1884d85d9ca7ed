/*
 * Settings for the resource audit log: a master switch, one flag per logged TM event type, a
 * scheduled automatic purge, and a daily email of the previous day's log sent to the listed
 * recipients.
 */
using System;

namespace RentaZo.Networking.Common.ServerConfig.ResourceAuditLog {
	[Serializable]
	public class ResourceAuditLogSettings {
		public bool AuditLogEnabled;

		public bool LogEvent_TMEntryDelete;
		public bool LogEvent_TMExport;
		public bool LogEvent_TMImport;

		public bool LogEvent_TMCreate;
		public bool LogEvent_TMDelete;
		public bool LogEvent_TMRename;
		public bool LogEvent_TMModifyProperties;
		public bool LogEvent_TMModifyPermissions;

		public bool AutomaticPurgeEnabled;
		public int AutomaticPurgeScheduledDay;
		public TimeSpan AutomaticPurgeScheduledAtTime;

		public bool EmailLogOfLastDayEnabled;
		public TimeSpan EmailLogOfLastDayAtTime;
		public string EmailLogOfLastDayEmailRecipients;
	}
}
