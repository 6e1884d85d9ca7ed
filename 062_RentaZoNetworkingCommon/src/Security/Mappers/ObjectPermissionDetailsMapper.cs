/*
 * Converts object permission records between the protobuf DTO and the security model, in both
 * directions, singly or as collections. Sids travel as Guids, and the enums are cast by numeric
 * value, so the DTO and model enums must keep matching values. Each ToModel and ToDto overload
 * returns null for null input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Security;
using RentaZo.Networking.Common.Security.Models;

namespace RentaZo.Networking.Common.Security.Mappers;

public static class ObjectPermissionDetailsMapper
{
    public static ObjectPermissionDetails? ToModel(this ObjectPermissionDetailsDto? dto)
    {
        if (dto is null)
        {
            return null;
        }
            
        // A null Name or Description becomes an empty string, and the Guid is wrapped in a new
        // Sid.
        return new ObjectPermissionDetails(
            dto.Id,
            new Sid(dto.Sid),  // NOTE: this is a conversion, not a mapping
            dto.Name ?? "",
            dto.Description ?? "",
            (UserOrGroup)dto.UserOrGroup,
            dto.PermissionId,
            dto.ExpirationDate,
            (RentaZo.Security.PCREnum)dto.PcrEnum
        );
    }
        
    public static IObjectPermissionDetailsCollection? ToModel(
        IEnumerable<ObjectPermissionDetailsDto?>? dtos)
    {
        if (dtos is null)
        {
            return null;
        }

        var permissions = new List<ObjectPermissionDetails?>();
        // A null DTO element maps to a null entry, and that entry is kept in the list handed to
        // the collection.
        permissions.AddRange(dtos.Select(ToModel));

        return new ObjectPermissionDetailsCollection(permissions!);
    }
        
    public static IObjectPermissionDetailsCollection? ToModel(
        this ObjectPermissionDetailsDto?[]? dtos)
    {
        if (dtos is null)
        {
            return null;
        }

        // Forwards to the enumerable overload, which makes the same null check.
        return ToModel(dtos.AsEnumerable());
    }
    
    public static ObjectPermissionDetailsDto? ToDto(this ObjectPermissionDetails? model)
    {
        if (model is null)
        {
            return null;
        }
            
        // ToGuid reads sid.Guid directly, so a model whose Sid is null throws here.
        return new ObjectPermissionDetailsDto
        {
            Id = model.Id,
            Sid = model.Sid.ToGuid(),  // NOTE: this is a conversion, not a mapping
            Name = model.Name,
            Description = model.Description,
            UserOrGroup = (UserOrGroupDto)model.UserOrGroup,
            PermissionId = model.PermissionId,
            ExpirationDate = model.ExpirationDate,
            PcrEnum = (PcrEnumDto)model.PCREnum
        };
    }
    
    // NOTE: this is a conversion method, not mapping
    public static Guid ToGuid(this Sid sid)
    {
        return sid.Guid;
    }


    public static ObjectPermissionDetailsDto?[]? ToDto(
        this IObjectPermissionDetailsCollection model) 
    {
        // A null collection, or any implementation other than ObjectPermissionDetailsCollection,
        // returns null instead of being mapped.
        if (model is not ObjectPermissionDetailsCollection results)
        {
            return null;
        }

        // Each element is cast with as; an element that isn't an ObjectPermissionDetails becomes
        // null and maps to a null DTO.
        return results.Select(r => (r as ObjectPermissionDetails).ToDto()).ToArray();
    }
}
