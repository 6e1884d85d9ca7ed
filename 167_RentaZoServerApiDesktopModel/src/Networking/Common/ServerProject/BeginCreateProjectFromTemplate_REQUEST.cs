/*
 * Protobuf message carrying template creation parameters (tag 1) and a ProjectCreationType (tag
 * 2); the tag numbers, not the parameter order, identify each field on the wire.
 */
using RentaZo.Networking.Common.ServerProject;
using ProtoBuf;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    [Serializable]
    [ProtoContract]
    public record BeginCreateProjectFromTemplate_REQUEST([field: ProtoMember(1)] CreateServerProjectFromTemplateParams createParams, [field: ProtoMember(2)] ProjectCreationType creationType)
    {
        public BeginCreateProjectFromTemplate_REQUEST() : this(null, default(ProjectCreationType))
        {
        }
    }
}
