/*
 * Protobuf message for one named custom property: a PropertyType tag plus separate string, string
 * list, integer and DateTime value fields, each with its own field number.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models;

[ProtoContract]
public class TmCustomPropertyDto
{
    [ProtoMember(1)]
    public TmPropertyTypesDto PropertyType;

    [ProtoMember(2)]
    public string Name;

    [ProtoMember(3)]
    public string StringValue;

    [ProtoMember(4)]
    public List<string> StringListValue;

    [ProtoMember(5)]
    public int IntegerValue;

    [ProtoMember(6)]
    public DateTime DateTimeValue;
}
