/*
 * Holds nine switches for a template's content source: two reimport switches and one file removal
 * switch, followed by six notification flags, all serialized as data members and assigned only
 * through the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateContentSourceSettings
	{
		/// <summary>
		/// ReimportChangedDocuments and AutoReimportChangedDocs are separate fields; the class does
		/// not tie one to the other, so any combination of the two can be stored.
		/// </summary>
		[DataMember]
		public bool ReimportChangedDocuments { get; private set; }
		[DataMember]
		public bool RemoveDeletedFiles { get; private set; }
		[DataMember]
		public bool AutoReimportChangedDocs { get; private set; }
		/// <summary>
		/// The Notif properties are plain flags; nothing in this class sends a notification, it
		/// only records which kinds are switched on.
		/// </summary>
		[DataMember]
		public bool NotifAboutContentModified { get; private set; }
		[DataMember]
		public bool NotifAboutFailedAutoAssign { get; private set; }
		[DataMember]
		public bool NotifAboutConnectionDeleted { get; private set; }
		[DataMember]
		public bool NotifAboutSkippedUncompletedDocsFromReimport { get; private set; }
		[DataMember]
		public bool NotifAboutDocumentReimport { get; private set; }
		[DataMember]
		public bool NotifAboutPollingFailed { get; private set; }

		/// <summary>
		/// Nine bool parameters in a row: a positional call is easy to misorder and the compiler
		/// cannot catch it, so named arguments keep each flag in its slot.
		/// </summary>
		public TemplateContentSourceSettings(bool reimportChangedDocuments, bool removeDeletedFiles, bool autoReimportChangedDocs, bool notifAboutContentModified,
			bool notifAboutFailedAutoAssign, bool notifAboutConnectionDeleted, bool notifAboutSkippedUncompletedDocsFromReimport,
			bool notifAboutDocumentReimport, bool notifAboutPollingFailed)
		{
			ReimportChangedDocuments = reimportChangedDocuments;
			RemoveDeletedFiles = removeDeletedFiles;
			AutoReimportChangedDocs = autoReimportChangedDocs;
			NotifAboutContentModified = notifAboutContentModified;
			NotifAboutFailedAutoAssign = notifAboutFailedAutoAssign;
			NotifAboutConnectionDeleted = notifAboutConnectionDeleted;
			NotifAboutSkippedUncompletedDocsFromReimport = notifAboutSkippedUncompletedDocsFromReimport;
			NotifAboutDocumentReimport = notifAboutDocumentReimport;
			NotifAboutPollingFailed = notifAboutPollingFailed;
		}
	}
}
