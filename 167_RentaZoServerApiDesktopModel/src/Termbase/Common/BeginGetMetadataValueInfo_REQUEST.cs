/*
 * Holds a tbGuid and a GetMetadataValueInfoParams value as one immutable request with value
 * semantics. The constructor sets both init properties. Equals, GetHashCode, PrintMembers, the
 * copy constructor and Deconstruct all visit tbGuid and then param, so changes to the members must
 * reach every one of them. EqualityContract is the first input to both Equals and GetHashCode.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RentaZo.Termbase.Common.Server;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record BeginGetMetadataValueInfo_REQUEST
    {
        public BeginGetMetadataValueInfo_REQUEST(Guid tbGuid, GetMetadataValueInfoParams param)
        {
            this.tbGuid = tbGuid;
            this.param = param;
        }
        /// <summary>
        /// A derived record overriding this is never equal to a base instance, because Equals
        /// compares contracts before any member.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get => typeof(BeginGetMetadataValueInfo_REQUEST);
        }

        public Guid tbGuid { get; init; }

        public GetMetadataValueInfoParams param { get; init; }

        /// <summary>
        /// Passes default for both members: the default Guid for tbGuid, and the default of param's
        /// type for param.
        /// </summary>
        public BeginGetMetadataValueInfo_REQUEST() : this(default, default)
        {
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BeginGetMetadataValueInfo_REQUEST");
            stringBuilder.Append(" { ");
            // The brace is preceded by a space because PrintMembers here always returns true.
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool PrintMembers(StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException if recursive printing through param would
            // exhaust the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("tbGuid = ");
            builder.Append(tbGuid.ToString());
            builder.Append(", param = ");
            builder.Append(param);
            return true;
        }

        public override int GetHashCode()
        {
            // The contract hash is multiplied by -1521134295 and tbGuid's hash is added; that sum
            // is multiplied again and param's hash is added. A null param adds 0.
            return (
                EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(tbGuid)
            ) * -1521134295 + EqualityComparer<GetMetadataValueInfoParams>.Default.GetHashCode(param);
        }

        public virtual bool Equals(BeginGetMetadataValueInfo_REQUEST? other)
        {
            // A reference match returns at once; otherwise both members are compared with their
            // default equality comparers.
            return (object)this == other || (
                          (object?)other != null &&
                          EqualityContract == other.EqualityContract &&
                          EqualityComparer<Guid>.Default.Equals(tbGuid, other.tbGuid) &&
                          EqualityComparer<GetMetadataValueInfoParams>.Default.Equals(param, other.param)
                      );
        }

        /// <summary>
        /// Used by with-expressions; param is copied as a reference when its type is a class.
        /// </summary>
        protected BeginGetMetadataValueInfo_REQUEST(BeginGetMetadataValueInfo_REQUEST original)
        {
            tbGuid = original.tbGuid;
            param = original.param;
        }

        public void Deconstruct(out Guid tbGuid, out GetMetadataValueInfoParams param)
        {
            tbGuid = this.tbGuid;
            param = this.param;
        }
    }

}
