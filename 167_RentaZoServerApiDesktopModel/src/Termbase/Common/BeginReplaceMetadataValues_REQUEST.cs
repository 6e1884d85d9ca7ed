/*
 * Immutable value record carrying a Guid and a metadata-replacement parameters object. The
 * constructor or init accessors write them once, and the properties and Deconstruct read them.
 * ToString, Equals and GetHashCode all use the runtime type plus both fields, so instances that
 * are equal by value also hash the same.
 */
using System;
using ProtoBuf;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
#nullable disable warnings



namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;
#line default

using global::System;
using global::System.Collections.Generic;
using global::System.Collections.ObjectModel;
using global::RentaZo.Server.Api;
#nullable enable
// THIS IS GENERATED CODE, DO NOT MODIFY!

public record BeginReplaceMetadataValues_REQUEST : IEquatable<BeginReplaceMetadataValues_REQUEST>
{
    
    private readonly System.Guid _tbGuid;

    /// <summary>
    /// Readonly backing field. Only the param init accessor can replace it after construction, and
    /// nothing in this record checks it for null.
    /// </summary>
    private readonly RentaZo.Termbase.Common.Server.ReplaceMetadataValuesParams _param;

    public BeginReplaceMetadataValues_REQUEST(System.Guid tbGuid, RentaZo.Termbase.Common.Server.ReplaceMetadataValuesParams param)
    {
        this._tbGuid = tbGuid;
        this._param = param;
    }

    /// <summary>
    /// Derived records override this, which makes Equals type-strict: a derived instance is unequal
    /// to a plain one.
    /// </summary>
    protected virtual System.Type EqualityContract => typeof(BeginReplaceMetadataValues_REQUEST);

    public System.Guid tbGuid
    {
        get => this._tbGuid;
        init => this._tbGuid = value;
    }

    public RentaZo.Termbase.Common.Server.ReplaceMetadataValuesParams param
    {
        get => this._param;
        init => this._param = value;
    }

    public BeginReplaceMetadataValues_REQUEST() : this(default, default)
    {
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append("BeginReplaceMetadataValues_REQUEST");
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            // Reached on every call because PrintMembers returns true, so the text always ends
            // with " }".
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("tbGuid = ");
        builder.Append((tbGuid.ToString()));
        builder.Append(", param = ");
        // A null param appends nothing, so the text reads "param = " followed directly by the
        // closing " }".
        builder.Append(param);
        return true;
    }

    /// <summary>
    /// For contract hash c, Guid hash g and param hash p, the result is (c * -1521134295 + g) *
    /// -1521134295 + p, wrapping on overflow. p is 0 when param is null.
    /// </summary>
    public override int GetHashCode() => (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<System.Guid>.Default.GetHashCode(this._tbGuid)) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.Server.ReplaceMetadataValuesParams>.Default.GetHashCode(this._param);

    /// <summary>
    /// param is compared only after the contract and tbGuid match, and its comparison follows the
    /// default comparer for its type.
    /// </summary>
    public virtual bool Equals(BeginReplaceMetadataValues_REQUEST other) => ((object)this == (object)other) || (((other is not null) && (EqualityContract == other.EqualityContract)) && EqualityComparer<System.Guid>.Default.Equals(this._tbGuid, other._tbGuid) && EqualityComparer<RentaZo.Termbase.Common.Server.ReplaceMetadataValuesParams>.Default.Equals(this._param, other._param));
    protected BeginReplaceMetadataValues_REQUEST(BeginReplaceMetadataValues_REQUEST original)
     {
                _tbGuid = original._tbGuid;
                _param = original._param;
     }

    public void Deconstruct(out System.Guid tbGuid, out RentaZo.Termbase.Common.Server.ReplaceMetadataValuesParams param)
    {
        tbGuid = this.tbGuid;
        param = this.param;
    }
}
