/*
 * Carries an array of tbGuids plus a SearchPatternInTBsParams value as one immutable request with
 * record semantics. All of the generated members (equality, hashing, printing, copying and
 * deconstruction) treat tbGuids as one object reference, not as a sequence of Guids. As a result,
 * two requests holding separate arrays with identical contents are unequal and usually hash
 * differently. EqualityContract keeps derived record types from matching this one.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RentaZo.Termbase.Common.Server;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST
    {
        public BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST(Guid[] tbGuids, SearchPatternInTBsParams param)
        {
            // Stores the caller's array reference; any later change the caller makes to its
            // elements is visible through this request.
            this.tbGuids = tbGuids;
            this.param = param;
        }
        protected virtual Type EqualityContract
        {
            get => typeof(BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST);
        }

        public Guid[] tbGuids { get; init; }

        public SearchPatternInTBsParams param { get; init; }

        /// <summary>
        /// The parameterless form leaves tbGuids null, since null is the default for an array.
        /// </summary>
        public BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST() : this(default, default)
        {
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool PrintMembers(StringBuilder builder)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("tbGuids = ");
            // Append(object) writes the array's type name, "System.Guid[]", and not its elements;
            // a null array writes nothing.
            builder.Append(tbGuids);
            builder.Append(", param = ");
            builder.Append(param);
            return true;
        }

        public override int GetHashCode()
        {
            // EqualityComparer<Guid[]?>.Default hashes the array by identity, and a null array
            // hashes to 0.
            return (
                EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid[]?>.Default.GetHashCode(tbGuids)
            ) * -1521134295 + EqualityComparer<SearchPatternInTBsParams>.Default.GetHashCode(param);
        }

        public virtual bool Equals(BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST? other)
        {
            // Array equality here is reference equality: new[] { g } and another new[] { g } are
            // not equal, but the same array instance is.
            return (object)this == other || (
                          (object?)other != null &&
                          EqualityContract == other.EqualityContract &&
                          EqualityComparer<Guid[]?>.Default.Equals(tbGuids, other.tbGuids) &&
                          EqualityComparer<SearchPatternInTBsParams>.Default.Equals(param, other.param)
                      );
        }

        /// <summary>
        /// The copy shares the original's array instance, so changing an element through one record
        /// changes what the other sees.
        /// </summary>
        protected BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST(BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST original)
        {
            tbGuids = original.tbGuids;
            param = original.param;
        }

        public void Deconstruct(out Guid[] tbGuids, out SearchPatternInTBsParams param)
        {
            tbGuids = this.tbGuids;
            param = this.param;
        }
    }

}
