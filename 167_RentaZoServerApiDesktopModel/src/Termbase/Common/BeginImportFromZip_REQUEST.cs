/*
 * Immutable value record holding two Guids, set by the constructor or init accessors and read
 * through the properties, Deconstruct and ToString. Both members are Guids, so equality and
 * hashing depend only on their values and the runtime type, with no reference-typed member
 * involved.
 */
using System;
using ProtoBuf;
using RentaZo.Termbase.Common;
#nullable disable warnings



namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;
#line default

using global::System;
using global::System.Collections.Generic;
using global::System.Collections.ObjectModel;
using global::RentaZo.Server.Api;
#nullable enable
// THIS IS GENERATED CODE, DO NOT MODIFY!

public record BeginImportFromZip_REQUEST : IEquatable<BeginImportFromZip_REQUEST>
{
    
    private readonly System.Guid _tbguid;

    private readonly System.Guid _uploadedFileGuid;

    /// <summary>
    /// Both parameters are Guids, so swapped arguments still compile. The order tbguid then
    /// uploadedFileGuid has to be kept by the caller.
    /// </summary>
    public BeginImportFromZip_REQUEST(System.Guid tbguid, System.Guid uploadedFileGuid)
    {
        this._tbguid = tbguid;
        this._uploadedFileGuid = uploadedFileGuid;
    }

    protected virtual System.Type EqualityContract => typeof(BeginImportFromZip_REQUEST);

    public System.Guid tbguid
    {
        get => this._tbguid;
        init => this._tbguid = value;
    }

    public System.Guid uploadedFileGuid
    {
        get => this._uploadedFileGuid;
        init => this._uploadedFileGuid = value;
    }

    /// <summary>
    /// Chains to the main constructor with default Guids, so both members stay at their defaults
    /// until an initializer sets them.
    /// </summary>
    public BeginImportFromZip_REQUEST() : this(default, default)
    {
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append("BeginImportFromZip_REQUEST");
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("tbguid = ");
        // Guid.ToString uses the hyphenated 36-character form, giving text like "tbguid =
        // xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
        builder.Append((tbguid.ToString()));
        builder.Append(", uploadedFileGuid = ");
        builder.Append((uploadedFileGuid.ToString()));
        return true;
    }

    /// <summary>
    /// Combines contract hash c with Guid hashes a and b as (c * -1521134295 + a) * -1521134295 +
    /// b, wrapping on overflow. Because of the ordering, swapping the two Guid values usually
    /// changes the hash.
    /// </summary>
    public override int GetHashCode() => (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<System.Guid>.Default.GetHashCode(this._tbguid)) * -1521134295) + EqualityComparer<System.Guid>.Default.GetHashCode(this._uploadedFileGuid);

    public virtual bool Equals(BeginImportFromZip_REQUEST other) => ((object)this == (object)other) || (((other is not null) && (EqualityContract == other.EqualityContract)) && EqualityComparer<System.Guid>.Default.Equals(this._tbguid, other._tbguid) && EqualityComparer<System.Guid>.Default.Equals(this._uploadedFileGuid, other._uploadedFileGuid));
    /// <summary>
    /// A with expression copies both Guids here before applying its own init assignments.
    /// </summary>
    protected BeginImportFromZip_REQUEST(BeginImportFromZip_REQUEST original)
     {
                _tbguid = original._tbguid;
                _uploadedFileGuid = original._uploadedFileGuid;
     }

    public void Deconstruct(out System.Guid tbguid, out System.Guid uploadedFileGuid)
    {
        tbguid = this.tbguid;
        uploadedFileGuid = this.uploadedFileGuid;
    }
}
