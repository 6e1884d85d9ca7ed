/*
 * Immutable value record carrying a Guid and an import-parameters object named param. Callers
 * build it positionally or with an object initializer and read it through the properties or
 * Deconstruct. ToString, Equals and GetHashCode all derive from the same two fields plus the
 * runtime type, so they stay consistent with one another.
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

public record BeginImportFromTBXIntoExistingTB_REQUEST : IEquatable<BeginImportFromTBXIntoExistingTB_REQUEST>
{
    
    private readonly System.Guid _tbGuid;

    private readonly RentaZo.Termbase.Common.Server.BeginImportFromTBXParams _param;

    /// <summary>
    /// Stores the arguments without validation, so a null param or a default Guid is accepted as it
    /// is.
    /// </summary>
    public BeginImportFromTBXIntoExistingTB_REQUEST(System.Guid tbGuid, RentaZo.Termbase.Common.Server.BeginImportFromTBXParams param)
    {
        this._tbGuid = tbGuid;
        this._param = param;
    }

    /// <summary>
    /// Equals compares this value, so an instance of a derived record type is unequal to one of
    /// this type even when the fields match.
    /// </summary>
    protected virtual System.Type EqualityContract => typeof(BeginImportFromTBXIntoExistingTB_REQUEST);

    public System.Guid tbGuid
    {
        get => this._tbGuid;
        init => this._tbGuid = value;
    }

    public RentaZo.Termbase.Common.Server.BeginImportFromTBXParams param
    {
        get => this._param;
        init => this._param = value;
    }

    public BeginImportFromTBXIntoExistingTB_REQUEST() : this(default, default)
    {
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append("BeginImportFromTBXIntoExistingTB_REQUEST");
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
        // If printing param leads into deeply nested printing, this throws
        // InsufficientExecutionStackException rather than overflowing the stack.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("tbGuid = ");
        builder.Append((tbGuid.ToString()));
        builder.Append(", param = ");
        builder.Append(param);
        return true;
    }

    /// <summary>
    /// Each step multiplies the running hash by -1521134295 before adding the next field's hash, so
    /// field order matters. The products wrap in the default unchecked context.
    /// </summary>
    public override int GetHashCode() => (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<System.Guid>.Default.GetHashCode(this._tbGuid)) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.Server.BeginImportFromTBXParams>.Default.GetHashCode(this._param);

    public virtual bool Equals(BeginImportFromTBXIntoExistingTB_REQUEST other) => ((object)this == (object)other) || (((other is not null) && (EqualityContract == other.EqualityContract)) && EqualityComparer<System.Guid>.Default.Equals(this._tbGuid, other._tbGuid) && EqualityComparer<RentaZo.Termbase.Common.Server.BeginImportFromTBXParams>.Default.Equals(this._param, other._param));
    /// <summary>
    /// A with expression starts from this copy: it copies the param value as it stands and then
    /// applies its own init assignments.
    /// </summary>
    protected BeginImportFromTBXIntoExistingTB_REQUEST(BeginImportFromTBXIntoExistingTB_REQUEST original)
     {
                _tbGuid = original._tbGuid;
                _param = original._param;
     }

    public void Deconstruct(out System.Guid tbGuid, out RentaZo.Termbase.Common.Server.BeginImportFromTBXParams param)
    {
        tbGuid = this.tbGuid;
        param = this.param;
    }
}
