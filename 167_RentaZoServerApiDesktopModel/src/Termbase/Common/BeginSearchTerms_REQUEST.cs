/*
 * Immutable value record holding a Guid array and a search-parameters object, set through the
 * constructor or init accessors. The record's members cannot be reassigned, but the stored array
 * stays mutable. That array is compared, hashed and printed by reference, not by its elements.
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

public record BeginSearchTerms_REQUEST : IEquatable<BeginSearchTerms_REQUEST>
{
    
    /// <summary>
    /// The array reference is stored exactly as given, so a caller that later changes its elements
    /// changes this request too.
    /// </summary>
    private readonly System.Guid[] _tbGuids;

    private readonly RentaZo.Termbase.Common.Server.SearchPatternInTBsParams _param;

    public BeginSearchTerms_REQUEST(System.Guid[] tbGuids, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param)
    {
        this._tbGuids = tbGuids;
        this._param = param;
    }

    protected virtual System.Type EqualityContract => typeof(BeginSearchTerms_REQUEST);

    public System.Guid[] tbGuids
    {
        get => this._tbGuids;
        init => this._tbGuids = value;
    }

    public RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param
    {
        get => this._param;
        init => this._param = value;
    }

    public BeginSearchTerms_REQUEST() : this(default, default)
    {
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append("BeginSearchTerms_REQUEST");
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
        builder.Append("tbGuids = ");
        // Appending the array as an object prints its type name, "System.Guid[]", not the Guids it
        // contains.
        builder.Append((object)tbGuids);
        builder.Append(", param = ");
        builder.Append(param);
        return true;
    }

    /// <summary>
    /// The array contributes its reference hash, so two requests holding equal Guids in separate
    /// arrays usually hash differently.
    /// </summary>
    public override int GetHashCode() => (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<System.Guid[]>.Default.GetHashCode(this._tbGuids)) * -1521134295) + EqualityComparer<RentaZo.Termbase.Common.Server.SearchPatternInTBsParams>.Default.GetHashCode(this._param);

    /// <summary>
    /// Array equality here is reference identity: requests built from two different arrays with the
    /// same elements compare unequal.
    /// </summary>
    public virtual bool Equals(BeginSearchTerms_REQUEST other) => ((object)this == (object)other) || (((other is not null) && (EqualityContract == other.EqualityContract)) && EqualityComparer<System.Guid[]>.Default.Equals(this._tbGuids, other._tbGuids) && EqualityComparer<RentaZo.Termbase.Common.Server.SearchPatternInTBsParams>.Default.Equals(this._param, other._param));
    /// <summary>
    /// A with expression copies the array reference, so the original and the copy share one array.
    /// </summary>
    protected BeginSearchTerms_REQUEST(BeginSearchTerms_REQUEST original)
     {
                _tbGuids = original._tbGuids;
                _param = original._param;
     }

    /// <summary>
    /// Returns the stored array itself, so changes made through the deconstructed variable show up
    /// in the record.
    /// </summary>
    public void Deconstruct(out System.Guid[] tbGuids, out RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param)
    {
        tbGuids = this.tbGuids;
        param = this.param;
    }
}
