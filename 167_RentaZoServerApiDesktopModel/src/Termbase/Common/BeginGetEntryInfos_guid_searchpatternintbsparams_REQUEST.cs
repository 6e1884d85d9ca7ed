/*
 * Pairs one tbGuid with a SearchPatternInTBsParams value as an immutable request with value
 * equality. The constructor sets both init properties. Equals, GetHashCode, PrintMembers, the copy
 * constructor and Deconstruct each read tbGuid and then param, and every one of them must be kept
 * in line with the others. EqualityContract is part of both equality and hashing, so derived
 * record types stay distinct.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RentaZo.Termbase.Common.Server;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST
    {
        public BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST(Guid tbGuid, SearchPatternInTBsParams param)
        {
            this.tbGuid = tbGuid;
            this.param = param;
        }
        /// <summary>
        /// Equals compares this value across both instances, so a subtype with identical members is
        /// still unequal.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get => typeof(BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST);
        }

        public Guid tbGuid { get; init; }

        public SearchPatternInTBsParams param { get; init; }

        /// <summary>
        /// Both members get their defaults: the default Guid, and the default of param's type.
        /// </summary>
        public BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST() : this(default, default)
        {
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST");
            stringBuilder.Append(" { ");
            // PrintMembers always returns true, giving
            // "BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST { tbGuid = …, param = …
            // }".
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool PrintMembers(StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException rather than crashing if printing nested
            // records goes too deep.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("tbGuid = ");
            builder.Append(tbGuid.ToString());
            builder.Append(", param = ");
            builder.Append(param);
            return true;
        }

        public override int GetHashCode()
        {
            // With a contract hash of 5, a tbGuid hash of 7 and a param hash of 0 (a null param),
            // the result is (5 * -1521134295 + 7) * -1521134295 + 0, wrapping on overflow unless
            // checked arithmetic is enabled.
            return (
                EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(tbGuid)
            ) * -1521134295 + EqualityComparer<SearchPatternInTBsParams>.Default.GetHashCode(param);
        }

        public virtual bool Equals(BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST? other)
        {
            // Checks members only after the null and contract checks pass, so a null other never
            // reaches the property reads.
            return (object)this == other || (
                          (object?)other != null &&
                          EqualityContract == other.EqualityContract &&
                          EqualityComparer<Guid>.Default.Equals(tbGuid, other.tbGuid) &&
                          EqualityComparer<SearchPatternInTBsParams>.Default.Equals(param, other.param)
                      );
        }

        /// <summary>
        /// Copies both members for with-expressions; the copy holds the same param reference when
        /// param is a class.
        /// </summary>
        protected BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST(BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST original)
        {
            tbGuid = original.tbGuid;
            param = original.param;
        }

        public void Deconstruct(out Guid tbGuid, out SearchPatternInTBsParams param)
        {
            tbGuid = this.tbGuid;
            param = this.param;
        }
    }

}
