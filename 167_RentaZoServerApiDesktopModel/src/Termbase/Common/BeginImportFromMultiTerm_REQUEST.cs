/*
 * Immutable value record holding a global-info object and an import-parameters object. The
 * two-argument constructor or init accessors fill them, and the properties and Deconstruct expose
 * them. Equals and GetHashCode both walk the runtime type and then the two fields in declaration
 * order, which keeps equal instances hashing alike.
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

public record BeginImportFromMultiTerm_REQUEST : IEquatable<BeginImportFromMultiTerm_REQUEST>
{
    
    /// <summary>
    /// Readonly backing field. After construction, only the globalInfo init accessor can replace
    /// it, during an object initializer or a with expression.
    /// </summary>
    private readonly RentaZo.Termbase.Common.TBGlobalInfo _globalInfo;

    private readonly RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams _options;

    public BeginImportFromMultiTerm_REQUEST(RentaZo.Termbase.Common.TBGlobalInfo globalInfo, RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams options)
    {
        this._globalInfo = globalInfo;
        this._options = options;
    }

    protected virtual System.Type EqualityContract => typeof(BeginImportFromMultiTerm_REQUEST);

    public RentaZo.Termbase.Common.TBGlobalInfo globalInfo
    {
        get => this._globalInfo;
        init => this._globalInfo = value;
    }

    public RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams options
    {
        get => this._options;
        init => this._options = value;
    }

    /// <summary>
    /// Passes default for both arguments, so the fields hold their type defaults until an object
    /// initializer sets them.
    /// </summary>
    public BeginImportFromMultiTerm_REQUEST() : this(default, default)
    {
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append("BeginImportFromMultiTerm_REQUEST");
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
        builder.Append("globalInfo = ");
        // If globalInfo is null, Append writes nothing, and the output reads "globalInfo = ,
        // options = ...".
        builder.Append(globalInfo);
        builder.Append(", options = ");
        builder.Append(options);
        return true;
    }

    /// <summary>
    /// Example: if both fields are null, their comparer hashes are 0, so the result is c *
    /// -1521134295 * -1521134295 for contract hash c, wrapped on overflow.
    /// </summary>
    public override int GetHashCode() => (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.TBGlobalInfo>.Default.GetHashCode(this._globalInfo)) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams>.Default.GetHashCode(this._options);

    /// <summary>
    /// Two requests are equal only when their runtime types match and each field passes its type's
    /// default comparer. The reference check at the start skips all of that for the same instance.
    /// </summary>
    public virtual bool Equals(BeginImportFromMultiTerm_REQUEST other) => ((object)this == (object)other) || (((other is not null) && (EqualityContract == other.EqualityContract)) && EqualityComparer<RentaZo.Termbase.Common.TBGlobalInfo>.Default.Equals(this._globalInfo, other._globalInfo) && EqualityComparer<RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams>.Default.Equals(this._options, other._options));
    protected BeginImportFromMultiTerm_REQUEST(BeginImportFromMultiTerm_REQUEST original)
     {
                _globalInfo = original._globalInfo;
                _options = original._options;
     }

    /// <summary>
    /// Lets callers write var (info, opts) = request. It reads the properties, so the values match
    /// what Equals compares.
    /// </summary>
    public void Deconstruct(out RentaZo.Termbase.Common.TBGlobalInfo globalInfo, out RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams options)
    {
        globalInfo = this.globalInfo;
        options = this.options;
    }
}
