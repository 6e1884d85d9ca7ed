/*
 * Bundles a fileUploadId, a tbId and a GetDefaultCsvLanguageMappingsParams value into one
 * immutable request with value semantics. The constructor fills the three init properties.
 * Equality, hashing, printing, copying and deconstruction all read those same three members in the
 * same order, so a new member has to be added to each of them together. EqualityContract feeds
 * both Equals and GetHashCode, so a derived record type never matches this base type.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RentaZo.Termbase.Common.Server.CsvImport;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record BeginGetDefaultCsvLanguageMappings_REQUEST
    {
        public BeginGetDefaultCsvLanguageMappings_REQUEST(Guid fileUploadId, Guid tbId, GetDefaultCsvLanguageMappingsParams param)
        {
            this.fileUploadId = fileUploadId;
            this.tbId = tbId;
            this.param = param;
        }
        /// <summary>
        /// Returns the exact type used in equality checks. A derived record that overrides it is
        /// never equal to a base instance, even when every value matches.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get => typeof(BeginGetDefaultCsvLanguageMappings_REQUEST);
        }

        public Guid fileUploadId { get; init; }

        public Guid tbId { get; init; }

        public GetDefaultCsvLanguageMappingsParams param { get; init; }

        /// <summary>
        /// Leaves both Guids at their default value and param at the default of its type.
        /// </summary>
        public BeginGetDefaultCsvLanguageMappings_REQUEST() : this(default, default, default)
        {
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BeginGetDefaultCsvLanguageMappings_REQUEST");
            stringBuilder.Append(" { ");
            // PrintMembers always returns true here, so the output looks like
            // "BeginGetDefaultCsvLanguageMappings_REQUEST { fileUploadId = …, tbId = …, param = …
            // }", with one space before the closing brace.
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool PrintMembers(StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack when
            // printing nested members recurses too deep.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("fileUploadId = ");
            builder.Append(fileUploadId.ToString());
            builder.Append(", tbId = ");
            builder.Append(tbId.ToString());
            builder.Append(", param = ");
            builder.Append(param);
            return true;
        }

        public override int GetHashCode()
        {
            // Each step multiplies the running hash by the constant and adds the next member's
            // hash. With a contract hash of 1 and member hashes 2, 3 and 4, the first step gives 1
            // * -1521134295 + 2 = -1521134293, and the next two steps fold in 3 and then 4.
            // Overflow wraps unless checked arithmetic is switched on.
            return (
                (
                    EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(fileUploadId)
                ) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(tbId)
            ) * -1521134295 + EqualityComparer<GetDefaultCsvLanguageMappingsParams>.Default.GetHashCode(param);
        }

        public virtual bool Equals(BeginGetDefaultCsvLanguageMappings_REQUEST? other)
        {
            // The reference check short-circuits the common self-comparison, and the null check
            // must come before any member of other is read.
            return (object)this == other || (
                          (object?)other != null &&
                          EqualityContract == other.EqualityContract &&
                          EqualityComparer<Guid>.Default.Equals(fileUploadId, other.fileUploadId) &&
                          EqualityComparer<Guid>.Default.Equals(tbId, other.tbId) &&
                          EqualityComparer<GetDefaultCsvLanguageMappingsParams>.Default.Equals(param, other.param)
                      );
        }

        /// <summary>
        /// Used by with-expressions. It copies each member as it is, so if param's type is a class,
        /// the copy and the original share one param object.
        /// </summary>
        protected BeginGetDefaultCsvLanguageMappings_REQUEST(BeginGetDefaultCsvLanguageMappings_REQUEST original)
        {
            fileUploadId = original.fileUploadId;
            tbId = original.tbId;
            param = original.param;
        }

        /// <summary>
        /// Lets callers write var (upload, tb, p) = request; the out parameters follow the
        /// constructor's order.
        /// </summary>
        public void Deconstruct(out Guid fileUploadId, out Guid tbId, out GetDefaultCsvLanguageMappingsParams param)
        {
            fileUploadId = this.fileUploadId;
            tbId = this.tbId;
            param = this.param;
        }
    }

}
