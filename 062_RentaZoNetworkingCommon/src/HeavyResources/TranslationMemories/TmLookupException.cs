/*
 * Exception that carries an extra OriginalType string and keeps it through runtime serialization
 * by writing and reading it under one key.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories;

[Serializable]
public class TmLookupException : Exception
{
    public string OriginalType;

    public TmLookupException(string message, string type) : base(message)
    {
        OriginalType = type;
    }

    protected TmLookupException(
        SerializationInfo info,
        StreamingContext context) : base(info, context)
    {
        // Reads the key that GetObjectData writes; both strings must stay identical, or the read
        // throws while deserializing.
        OriginalType = info.GetString("OriginalType");
    }

    public override void GetObjectData(
        SerializationInfo info,
        StreamingContext context)
    {
        info.AddValue("OriginalType", OriginalType);
        base.GetObjectData(info, context);
    }
}
