/*
 * Wraps TmCreateInfoDto with an offline flag and a permission list for protobuf transport.
 */
using System.ComponentModel;
using RentaZo.Networking.Common.Security.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models;

[ProtoContract]
public class ServerTmCreateInfoDto
{
    [ProtoMember(1)]
    public TmCreateInfoDto CreateInfo { get; set; }
    
    /// <summary>
    /// DefaultValue matches the initializer, so an omitted field still reads back as true.
    /// </summary>
    [ProtoMember(2)]
    [DefaultValue(true)]
    public bool IsAvailableOffline { get; set; } = true;

    [ProtoMember(3)]
    public ObjectPermissionDetailsDto[] Permissions { get; set; }
}
