/*
 * Immutable value record pairing a Guid with an import-parameters object. Both are set by the
 * two-argument constructor or by init accessors, and read back through the properties, Deconstruct
 * and ToString. Equals and GetHashCode both cover the runtime type and the two fields, so equal
 * instances also hash alike.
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

public record BeginImportFromMultiTermIntoExistingTb_REQUEST : IEquatable<BeginImportFromMultiTermIntoExistingTb_REQUEST>
{
    
    private readonly System.Guid _tbGuid;

    private readonly RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams _options;

    public BeginImportFromMultiTermIntoExistingTb_REQUEST(System.Guid tbGuid, RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams options)
    {
        this._tbGuid = tbGuid;
        this._options = options;
    }

    /// <summary>
    /// Derived records override this, so a base instance and a derived instance compare unequal
    /// even when every field matches.
    /// </summary>
    protected virtual System.Type EqualityContract => typeof(BeginImportFromMultiTermIntoExistingTb_REQUEST);

    public System.Guid tbGuid
    {
        get => this._tbGuid;
        init => this._tbGuid = value;
    }

    public RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams options
    {
        get => this._options;
        init => this._options = value;
    }

    public BeginImportFromMultiTermIntoExistingTb_REQUEST() : this(default, default)
    {
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append("BeginImportFromMultiTermIntoExistingTb_REQUEST");
        builder.Append(" { ");
        // PrintMembers returns true here, so a space always comes before the closing brace:
        // "BeginImportFromMultiTermIntoExistingTb_REQUEST { tbGuid = <guid>, options = <options>
        // }".
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected virtual bool PrintMembers(System.Text.StringBuilder builder)
    {
        // If printing options recurses deeply, this throws InsufficientExecutionStackException
        // when the stack is nearly used up instead of overflowing it.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("tbGuid = ");
        builder.Append((tbGuid.ToString()));
        builder.Append(", options = ");
        builder.Append(options);
        return true;
    }

    /// <summary>
    /// The hash is (c * -1521134295 + g) * -1521134295 + o, where c, g and o are the contract, Guid
    /// and options hashes. A null options gives o = 0, and products wrap on overflow in the default
    /// unchecked context.
    /// </summary>
    public override int GetHashCode() => (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<System.Guid>.Default.GetHashCode(this._tbGuid)) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams>.Default.GetHashCode(this._options);

    /// <summary>
    /// Checks run in this order: same reference, then null, then runtime contract, then each field
    /// through its default comparer. Equality of options therefore follows whatever Equals its own
    /// type defines.
    /// </summary>
    public virtual bool Equals(BeginImportFromMultiTermIntoExistingTb_REQUEST other) => ((object)this == (object)other) || (((other is not null) && (EqualityContract == other.EqualityContract)) && EqualityComparer<System.Guid>.Default.Equals(this._tbGuid, other._tbGuid) && EqualityComparer<RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams>.Default.Equals(this._options, other._options));
    /// <summary>
    /// A with expression clones the record through this constructor. Both fields are copied as they
    /// are, and no deeper copy of options is made.
    /// </summary>
    protected BeginImportFromMultiTermIntoExistingTb_REQUEST(BeginImportFromMultiTermIntoExistingTb_REQUEST original)
     {
                _tbGuid = original._tbGuid;
                _options = original._options;
     }

    public void Deconstruct(out System.Guid tbGuid, out RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams options)
    {
        tbGuid = this.tbGuid;
        options = this.options;
    }
}
