/*
 * Identifies a report and how it was made: Guid, ReportType, a byte creation method, creation
 * time, author, note, languages and a source language. ReportDetail takes one in its constructor,
 * so each report built on it receives one.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Report info.
	/// </summary>
	[DataContract]
	public class ReportInfo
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
		/// <summary>
		/// Stored as a bare byte; this type gives its values no named meaning.
		/// </summary>
		[DataMember]
		public byte CreationMethod { get; private set; }
		[DataMember]
		public string[] Languages { get; private set; }
		[DataMember]
		public string SourceLang { get; private set; }
		/// <summary>
		/// creationMethod sits third, before created, although the property follows Created; mind
		/// this order when mapping from ReportHeader-style arguments.
		/// </summary>
		public ReportInfo(Guid id, ReportType reportType, byte creationMethod, DateTime created, string createdBy, string note, string[] languages, string sourceLang)
		{
			this.Id = id;
			this.ReportType = reportType;
			this.CreationMethod = creationMethod;
			this.Created = created;
			this.CreatedBy = createdBy;
			this.Note = note;
			this.Languages = languages;
			this.SourceLang = sourceLang;
		}
	}
}
