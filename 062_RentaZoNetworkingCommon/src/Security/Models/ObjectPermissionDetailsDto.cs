/*
 * Wire form of one object permission: the principal as a Guid Sid, optional text, the
 * user-or-group and PcrEnum kinds as DTO enums, and an optional expiration date.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Security.Models;

[ProtoContract]
public class ObjectPermissionDetailsDto
{
    [ProtoMember(1)]
    public int Id { get; set; }

    [ProtoMember(2)]
    public Guid Sid { get; set; }

    [ProtoMember(3)]
    public string? Name { get; set; }
        
    [ProtoMember(4)]
    public string? Description { get; set; }
        
    [ProtoMember(5)]
    public UserOrGroupDto UserOrGroup { get; set; }
        
    [ProtoMember(6)]
    public int PermissionId { get; set; }
        
    [ProtoMember(7)]
    public DateTime? ExpirationDate { get; set; }
        
    [ProtoMember(8)]
    public PcrEnumDto PcrEnum { get; set; }
}
