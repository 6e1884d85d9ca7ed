/*
 * Lightweight report description with id, type, creation time, creator, note and languages. It
 * carries the same fields as ReportInfo except CreationMethod and SourceLang.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ReportHeader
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
		public readonly string[] Languages;

		public ReportHeader(System.Guid id, ReportType reportType, System.DateTime created, string createdBy, string note, string[] languages)
		{
			Id = id;
			ReportType = reportType;
			Created = created;
			CreatedBy = createdBy;
			Note = note;
			Languages = languages;
		}
	}
}
