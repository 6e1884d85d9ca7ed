/*
 * Immutable value record bundling a global-info object with an import-parameters object. The
 * positional constructor and the init accessors are the only writers, and the properties,
 * Deconstruct and ToString read the values back. Equality is value-based over the runtime type and
 * both fields, and the hash uses the same inputs.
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

public record BeginImportFromTBX_REQUEST : IEquatable<BeginImportFromTBX_REQUEST>
{
    
    private readonly RentaZo.Termbase.Common.TBGlobalInfo _globalInfo;

    /// <summary>
    /// Readonly backing field for options. After the constructor runs, the init accessor is the
    /// only way to change it.
    /// </summary>
    private readonly RentaZo.Termbase.Common.Server.BeginImportFromTBXParams _options;

    public BeginImportFromTBX_REQUEST(RentaZo.Termbase.Common.TBGlobalInfo globalInfo, RentaZo.Termbase.Common.Server.BeginImportFromTBXParams options)
    {
        this._globalInfo = globalInfo;
        this._options = options;
    }

    protected virtual System.Type EqualityContract => typeof(BeginImportFromTBX_REQUEST);

    public RentaZo.Termbase.Common.TBGlobalInfo globalInfo
    {
        get => this._globalInfo;
        init => this._globalInfo = value;
    }

    public RentaZo.Termbase.Common.Server.BeginImportFromTBXParams options
    {
        get => this._options;
        init => this._options = value;
    }

    /// <summary>
    /// Provides a parameterless entry point, so new BeginImportFromTBX_REQUEST { globalInfo = g,
    /// options = o } works through the init accessors.
    /// </summary>
    public BeginImportFromTBX_REQUEST() : this(default, default)
    {
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append("BeginImportFromTBX_REQUEST");
        builder.Append(" { ");
        // PrintMembers returns true, which adds the space and produces "BeginImportFromTBX_REQUEST
        // { globalInfo = ..., options = ... }".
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
        builder.Append("globalInfo = ");
        builder.Append(globalInfo);
        builder.Append(", options = ");
        builder.Append(options);
        return true;
    }

    /// <summary>
    /// With contract hash c, info hash i and options hash o, the result is (c * -1521134295 + i) *
    /// -1521134295 + o, wrapped on overflow. A null field contributes 0.
    /// </summary>
    public override int GetHashCode() => (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.TBGlobalInfo>.Default.GetHashCode(this._globalInfo)) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.Server.BeginImportFromTBXParams>.Default.GetHashCode(this._options);

    /// <summary>
    /// Short-circuits in this order: same reference, then non-null and matching contract, then
    /// globalInfo, then options. The first mismatch ends the comparison.
    /// </summary>
    public virtual bool Equals(BeginImportFromTBX_REQUEST other) => ((object)this == (object)other) || (((other is not null) && (EqualityContract == other.EqualityContract)) && EqualityComparer<RentaZo.Termbase.Common.TBGlobalInfo>.Default.Equals(this._globalInfo, other._globalInfo) && EqualityComparer<RentaZo.Termbase.Common.Server.BeginImportFromTBXParams>.Default.Equals(this._options, other._options));
    protected BeginImportFromTBX_REQUEST(BeginImportFromTBX_REQUEST original)
     {
                _globalInfo = original._globalInfo;
                _options = original._options;
     }

    /// <summary>
    /// Deconstruct follows the constructor's parameter order, so a deconstructed pair can be passed
    /// straight back in to rebuild a record with the same field values.
    /// </summary>
    public void Deconstruct(out RentaZo.Termbase.Common.TBGlobalInfo globalInfo, out RentaZo.Termbase.Common.Server.BeginImportFromTBXParams options)
    {
        globalInfo = this.globalInfo;
        options = this.options;
    }
}
