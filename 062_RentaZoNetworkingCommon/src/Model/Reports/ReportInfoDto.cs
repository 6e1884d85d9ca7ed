/*
 * Metadata header for a stored report: id, report type, creation method, document count, creation
 * time and creator, note, languages, file name and owning project.
 */
using System;
using RentaZo.Common.Models.Date;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ReportInfoDto
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }
        /// <summary>
        /// Report type and creation method each travel twice, as an int and as a string; nothing
        /// here keeps each pair in step, so whoever sets one should set the other.
        /// </summary>
        [ProtoMember(2)]
        public int ReportType { get; set; }
        [ProtoMember(3)]
        public string ReportTypeAsString { get; set; }
        [ProtoMember(4)]
        public int CreationMethod { get; set; }
        [ProtoMember(5)]
        public string CreationMethodAsString { get; set; }
        [ProtoMember(6)]
        public int NumberOfDocuments { get; set; }
        /// <summary>
        /// Created uses the shared DateTimeDto type rather than System.DateTime.
        /// </summary>
        [ProtoMember(7)]
        public DateTimeDto Created { get; set; }
        [ProtoMember(8)]
        public string CreatedBy { get; set; }
        [ProtoMember(9)]
        public string Note { get; set; }
        [ProtoMember(10)]
        public string[] Languages { get; set; }
        [ProtoMember(11)]
        public string FileName { get; set; }    
        [ProtoMember(12)]
        public Guid ProjectId { get; set; }
}
}
