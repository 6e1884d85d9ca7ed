/*
 * Wraps a tbGuidList array and a SearchPatternInTBsParams value as an immutable request with
 * record equality. Equals, GetHashCode, PrintMembers, the copy constructor and Deconstruct all
 * treat tbGuidList as a single reference. Two requests are equal only when they point at the same
 * array instance and have equal params, and this holds even if separate arrays hold the same
 * Guids. EqualityContract keeps derived records from matching.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RentaZo.Termbase.Common.Server;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST
    {
        public BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST(Guid[] tbGuidList, SearchPatternInTBsParams param)
        {
            // Keeps the caller's array itself, so the caller can still change its elements after
            // construction.
            this.tbGuidList = tbGuidList;
            this.param = param;
        }
        protected virtual Type EqualityContract
        {
            get => typeof(BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST);
        }

        public Guid[] tbGuidList { get; init; }

        public SearchPatternInTBsParams param { get; init; }

        /// <summary>
        /// The array defaults to null here, so code reading tbGuidList from such an instance must
        /// handle null.
        /// </summary>
        public BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST() : this(default, default)
        {
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST");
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
            builder.Append("tbGuidList = ");
            // Prints the type name "System.Guid[]" rather than the Guids; a null array adds
            // nothing after "tbGuidList = ".
            builder.Append(tbGuidList);
            builder.Append(", param = ");
            builder.Append(param);
            return true;
        }

        public override int GetHashCode()
        {
            // The array's hash is identity-based and is 0 for null, so it changes neither when
            // elements change nor between equal-content arrays.
            return (
                EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid[]?>.Default.GetHashCode(tbGuidList)
            ) * -1521134295 + EqualityComparer<SearchPatternInTBsParams>.Default.GetHashCode(param);
        }

        public virtual bool Equals(BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST? other)
        {
            // Two instances holding distinct arrays with the same Guids compare unequal here,
            // because the default comparer for arrays checks reference identity.
            return (object)this == other || (
                          (object?)other != null &&
                          EqualityContract == other.EqualityContract &&
                          EqualityComparer<Guid[]?>.Default.Equals(tbGuidList, other.tbGuidList) &&
                          EqualityComparer<SearchPatternInTBsParams>.Default.Equals(param, other.param)
                      );
        }

        protected BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST(BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST original)
        {
            // A with-expression copy points at the same array as the original, so later element
            // edits affect both.
            tbGuidList = original.tbGuidList;
            param = original.param;
        }

        /// <summary>
        /// Deconstructing yields the stored array reference, not a copy.
        /// </summary>
        public void Deconstruct(out Guid[] tbGuidList, out SearchPatternInTBsParams param)
        {
            tbGuidList = this.tbGuidList;
            param = this.param;
        }
    }

}
