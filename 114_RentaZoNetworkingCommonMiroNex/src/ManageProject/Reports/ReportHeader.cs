/*
 * Serialized summary of one report: its Guid, ReportType, creation time and author, a note and its
 * languages, all fixed by the constructor.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// A report header.
	/// </summary>
	[DataContract]
	public class ReportHeader
	{
		[DataMember]
		public Guid Id { get; private set; }
		[DataMember]
		public ReportType ReportType { get; private set; }
		[DataMember]
		public DateTime Created { get; private set; }
		[DataMember]
		public string CreatedBy { get; private set; }
		[DataMember]
		public string Note { get; private set; }
		[DataMember]
		public string[] Languages { get; private set; }
		/// <summary>
		/// Parameters follow the property order, unlike ReportInfo, whose constructor puts
		/// creationMethod before created.
		/// </summary>
		public ReportHeader(Guid id, ReportType reportType, DateTime created, string createdBy, string note, string[] languages)
		{
			this.Id = id;
			this.ReportType = reportType;
			this.Created = created;
			this.CreatedBy = createdBy;
			this.Note = note;
			this.Languages = languages;
		}
	}
}
