/*
 * Protobuf message carrying a project Guid and an image localization pack request under field tags
 * 1 and 2.
 */
using RentaZo.Networking.Common.ServerProject;
using ProtoBuf;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    [Serializable]
    [ProtoContract]
    public record BeginCreateImageLocalizationPack_REQUEST([field: ProtoMember(1)] Guid projectGuid, [field: ProtoMember(2)] CreateImageLocalizationPackRequest req)
    {
        /// <summary>
        /// Lets a deserializer create an instance before it fills the fields.
        /// </summary>
        public BeginCreateImageLocalizationPack_REQUEST() : this(default(Guid), null)
        {
        }
    }
}
