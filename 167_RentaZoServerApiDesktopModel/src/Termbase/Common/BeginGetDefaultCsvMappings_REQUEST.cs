/*
 * Represents a request made of a fileUploadId, a tbId and a GetDefaultCsvMappingsParams value,
 * with record-style value equality. Every generated member (Equals, GetHashCode, PrintMembers, the
 * copy constructor and Deconstruct) walks the same three members in declaration order, so they
 * must stay in step when a member changes. Equals and GetHashCode both start from
 * EqualityContract, so a subtype never equals this type.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RentaZo.Termbase.Common.Server.CsvImport;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record BeginGetDefaultCsvMappings_REQUEST
    {
        public BeginGetDefaultCsvMappings_REQUEST(Guid fileUploadId, Guid tbId, GetDefaultCsvMappingsParams param)
        {
            this.fileUploadId = fileUploadId;
            this.tbId = tbId;
            this.param = param;
        }
        /// <summary>
        /// Equals compares this type object first, which keeps an instance of a derived record from
        /// being equal to this base record.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get => typeof(BeginGetDefaultCsvMappings_REQUEST);
        }

        public Guid fileUploadId { get; init; }

        public Guid tbId { get; init; }

        public GetDefaultCsvMappingsParams param { get; init; }

        /// <summary>
        /// The parameterless form passes default for all three members, which yields default Guids
        /// and the default of param's type.
        /// </summary>
        public BeginGetDefaultCsvMappings_REQUEST() : this(default, default, default)
        {
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BeginGetDefaultCsvMappings_REQUEST");
            stringBuilder.Append(" { ");
            // The space is added only when PrintMembers reports that it wrote something; in this
            // type it always does.
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool PrintMembers(StringBuilder builder)
        {
            // Guards against deep recursion when param's own ToString prints further nested
            // records.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("fileUploadId = ");
            builder.Append(fileUploadId.ToString());
            builder.Append(", tbId = ");
            builder.Append(tbId.ToString());
            builder.Append(", param = ");
            // Append(object) calls param's ToString, and appends nothing when param is null.
            builder.Append(param);
            return true;
        }

        public override int GetHashCode()
        {
            // Three fold steps combine the contract hash with fileUploadId, tbId and param in that
            // order, so the same values in a different order give a different hash. A null param
            // contributes 0.
            return (
                (
                    EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(fileUploadId)
                ) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(tbId)
            ) * -1521134295 + EqualityComparer<GetDefaultCsvMappingsParams>.Default.GetHashCode(param);
        }

        public virtual bool Equals(BeginGetDefaultCsvMappings_REQUEST? other)
        {
            // Returns true for the same instance straight away. Otherwise other must be non-null,
            // of the same contract type and equal member by member.
            return (object)this == other || (
                          (object?)other != null &&
                          EqualityContract == other.EqualityContract &&
                          EqualityComparer<Guid>.Default.Equals(fileUploadId, other.fileUploadId) &&
                          EqualityComparer<Guid>.Default.Equals(tbId, other.tbId) &&
                          EqualityComparer<GetDefaultCsvMappingsParams>.Default.Equals(param, other.param)
                      );
        }

        /// <summary>
        /// Shallow copy used by with-expressions: a reference-type param is shared, not cloned.
        /// </summary>
        protected BeginGetDefaultCsvMappings_REQUEST(BeginGetDefaultCsvMappings_REQUEST original)
        {
            fileUploadId = original.fileUploadId;
            tbId = original.tbId;
            param = original.param;
        }

        public void Deconstruct(out Guid fileUploadId, out Guid tbId, out GetDefaultCsvMappingsParams param)
        {
            fileUploadId = this.fileUploadId;
            tbId = this.tbId;
            param = this.param;
        }
    }

}
