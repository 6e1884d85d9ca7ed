/*
 * Immutable value record pairing a Guid with a synchronization-parameters object named par. The
 * constructor or init accessors write them once, and the properties, Deconstruct and ToString read
 * them. Equals and GetHashCode both draw on the runtime type and the two fields, so value-equal
 * requests hash alike.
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

public record BeginSynchronizeOfflineTB_REQUEST : IEquatable<BeginSynchronizeOfflineTB_REQUEST>
{
    
    private readonly System.Guid _tbGuid;

    /// <summary>
    /// Readonly backing field for par. A null value is stored without any check and later prints as
    /// nothing.
    /// </summary>
    private readonly RentaZo.Termbase.Common.Server.BeginSynchronizeOfflineTBParams _par;

    public BeginSynchronizeOfflineTB_REQUEST(System.Guid tbGuid, RentaZo.Termbase.Common.Server.BeginSynchronizeOfflineTBParams par)
    {
        this._tbGuid = tbGuid;
        this._par = par;
    }

    protected virtual System.Type EqualityContract => typeof(BeginSynchronizeOfflineTB_REQUEST);

    public System.Guid tbGuid
    {
        get => this._tbGuid;
        init => this._tbGuid = value;
    }

    public RentaZo.Termbase.Common.Server.BeginSynchronizeOfflineTBParams par
    {
        get => this._par;
        init => this._par = value;
    }

    /// <summary>
    /// Chains with defaults, which lets object-initializer syntax set tbGuid and par through their
    /// init accessors.
    /// </summary>
    public BeginSynchronizeOfflineTB_REQUEST() : this(default, default)
    {
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append("BeginSynchronizeOfflineTB_REQUEST");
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
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so deep
        // nesting inside par fails with that exception instead of a stack overflow.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("tbGuid = ");
        builder.Append((tbGuid.ToString()));
        builder.Append(", par = ");
        builder.Append(par);
        return true;
    }

    /// <summary>
    /// With contract hash c, Guid hash g and par hash p, the result is (c * -1521134295 + g) *
    /// -1521134295 + p, wrapped in the default unchecked context.
    /// </summary>
    public override int GetHashCode() => (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<System.Guid>.Default.GetHashCode(this._tbGuid)) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.Server.BeginSynchronizeOfflineTBParams>.Default.GetHashCode(this._par);

    public virtual bool Equals(BeginSynchronizeOfflineTB_REQUEST other) => ((object)this == (object)other) || (((other is not null) && (EqualityContract == other.EqualityContract)) && EqualityComparer<System.Guid>.Default.Equals(this._tbGuid, other._tbGuid) && EqualityComparer<RentaZo.Termbase.Common.Server.BeginSynchronizeOfflineTBParams>.Default.Equals(this._par, other._par));
    /// <summary>
    /// Copies tbGuid and par as they are, and no deeper copy of par is made. A with expression
    /// starts from this constructor.
    /// </summary>
    protected BeginSynchronizeOfflineTB_REQUEST(BeginSynchronizeOfflineTB_REQUEST original)
     {
                _tbGuid = original._tbGuid;
                _par = original._par;
     }

    /// <summary>
    /// The output order matches the constructor, so var (id, p) = request followed by new
    /// BeginSynchronizeOfflineTB_REQUEST(id, p) rebuilds the same field values.
    /// </summary>
    public void Deconstruct(out System.Guid tbGuid, out RentaZo.Termbase.Common.Server.BeginSynchronizeOfflineTBParams par)
    {
        tbGuid = this.tbGuid;
        par = this.par;
    }
}
