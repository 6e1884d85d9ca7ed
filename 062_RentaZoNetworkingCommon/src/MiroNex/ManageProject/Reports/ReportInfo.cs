/*
 * Full identifying data for a report, which ReportDetail carries for every report type. It adds a
 * creation method byte and the source language to the fields in ReportHeader.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ReportInfo
	{
		[DataMember]
		public readonly System.Guid Id;

		[DataMember]
		public readonly ReportType ReportType;

		[DataMember]
		public readonly System.DateTime Created;

		[DataMember]
		public readonly string CreatedBy;

		[DataMember]
		public readonly string Note;

		[DataMember]
		public readonly byte CreationMethod;

		[DataMember]
		public readonly string[] Languages;

		[DataMember]
		public readonly string SourceLang;

		/// <summary>
		/// creationMethod is the third parameter, ahead of created, unlike the field order. The
		/// languages array reference is stored without copying.
		/// </summary>
		public ReportInfo(System.Guid id, ReportType reportType, byte creationMethod, System.DateTime created, string createdBy, string note, string[] languages, string sourceLang)
		{
			Id = id;
			ReportType = reportType;
			CreationMethod = creationMethod;
			Created = created;
			CreatedBy = createdBy;
			Note = note;
			Languages = languages;
			SourceLang = sourceLang;
		}
	}
}
