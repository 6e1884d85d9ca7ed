/*
 * Protobuf message naming the diagnostic files to download, together with a ChallangePacket and
 * two signature byte arrays under tags 2 to 4.
 */
using RentaZo.Networking.Common.ServerProject;
using ProtoBuf;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    [Serializable]
    [ProtoContract]
    public record BeginDiagnosticDownloadJob_REQUEST([field: ProtoMember(1)] SelectedDiagnosticInfo filesToDownload, [field: ProtoMember(2)] ChallangePacket chPacket, [field: ProtoMember(3)] byte[] challangeDataSignature, [field: ProtoMember(4)] byte[] timeStampSignature)
    {
        /// <summary>
        /// All four fields start null, including both byte arrays.
        /// </summary>
        public BeginDiagnosticDownloadJob_REQUEST() : this(null, null, null, null)
        {
        }
    }
}
