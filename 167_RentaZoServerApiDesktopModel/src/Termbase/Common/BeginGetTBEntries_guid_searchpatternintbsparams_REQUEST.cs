/*
 * Combines one tbGuid with a SearchPatternInTBsParams value into an immutable request that
 * compares by value. The constructor assigns both init properties. The generated members (Equals,
 * GetHashCode, PrintMembers, the copy constructor and Deconstruct) each handle tbGuid before
 * param, and all of them must change together. Including EqualityContract in Equals and
 * GetHashCode keeps derived types from matching instances of this type.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RentaZo.Termbase.Common.Server;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST
    {
        public BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST(Guid tbGuid, SearchPatternInTBsParams param)
        {
            this.tbGuid = tbGuid;
            this.param = param;
        }
        /// <summary>
        /// Compared first in Equals, so a subclass record is never equal to this base type.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get => typeof(BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST);
        }

        public Guid tbGuid { get; init; }

        public SearchPatternInTBsParams param { get; init; }

        /// <summary>
        /// Leaves tbGuid at the default Guid and param at the default of its type.
        /// </summary>
        public BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST() : this(default, default)
        {
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST");
            stringBuilder.Append(" { ");
            // PrintMembers always returns true here, so the text ends with " }" after the member
            // list.
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool PrintMembers(StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException when nested member printing goes too
            // deep, instead of overflowing the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("tbGuid = ");
            builder.Append(tbGuid.ToString());
            builder.Append(", param = ");
            // Uses param's ToString; a null param leaves the text after "param = " empty.
            builder.Append(param);
            return true;
        }

        public override int GetHashCode()
        {
            // The hash is built in two fold steps over tbGuid and then param; swapping the two
            // values between instances changes the result.
            return (
                EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(tbGuid)
            ) * -1521134295 + EqualityComparer<SearchPatternInTBsParams>.Default.GetHashCode(param);
        }

        public virtual bool Equals(BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST? other)
        {
            // Short-circuits on the same instance, then requires a non-null other with the same
            // contract and equal members.
            return (object)this == other || (
                          (object?)other != null &&
                          EqualityContract == other.EqualityContract &&
                          EqualityComparer<Guid>.Default.Equals(tbGuid, other.tbGuid) &&
                          EqualityComparer<SearchPatternInTBsParams>.Default.Equals(param, other.param)
                      );
        }

        protected BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST(BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST original)
        {
            tbGuid = original.tbGuid;
            param = original.param;
        }

        /// <summary>
        /// Supports var (guid, p) = request; the order matches the constructor.
        /// </summary>
        public void Deconstruct(out Guid tbGuid, out SearchPatternInTBsParams param)
        {
            tbGuid = this.tbGuid;
            param = this.param;
        }
    }

}
