/*
 * Describes one document in a statistics result: its names and paths, its Guid, its analysis
 * group, base document info and per-slice analyses. StatInfoDto holds an array of these.
 */
using RentaZo.Networking.Common.ServerProject.Models.DocumentInfo;
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class DocumentInfoDto
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public Guid DocGuid { get; set; }

        [ProtoMember(3)]
        public string FullPath { get; set; }

        [ProtoMember(4)]
        public string FullPackagePath { get; set; }

        [ProtoMember(5)]
        public string FileName { get; set; }

        [ProtoMember(6)]
        public AnalysisGroupDto AnalysisGroup { get; set; }

        [ProtoMember(7)]
        public DocumentInfoBaseDto DocInfo { get; set; }

        /// <summary>
        /// An empty SliceAnalysisData array is not written, so a reader gets null back and has to
        /// handle both null and empty.
        /// </summary>
        [ProtoMember(8)]
        public SliceInfoDto[] SliceAnalysisData { get; set; }
    }
}
