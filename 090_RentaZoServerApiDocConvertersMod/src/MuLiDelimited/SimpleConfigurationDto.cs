/*
 * Names the source, target, comment and context columns as nullable strings, serialized with
 * protobuf-net, and provides Validate to check the two required columns.
 */
using System;
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public record SimpleConfigurationDto
    {
        [ProtoMember(1)]
        public string? SourceColumn { get; init; }
        [ProtoMember(2)]
        public string? TargetColumn { get; init; }
        [ProtoMember(3)]
        public string? CommentColumn { get; init; }
        [ProtoMember(4)]
        public string? ContextColumn { get; init; }

        /// <summary>
        ///     Validates that SourceColumn and TargetColumn are specified.
        /// </summary>
        public void Validate()
        {
            // Null and empty values both fail, while whitespace-only names pass because
            // IsNullOrEmpty does not trim. Both values appear in the message to show which one is
            // missing.
            if (string.IsNullOrEmpty(SourceColumn) || string.IsNullOrEmpty(TargetColumn))
                throw new ArgumentException(
                    $"Invalid SimpleConfiguration: SourceColumn and TargetColumn are required. SourceColumn='{SourceColumn}', TargetColumn='{TargetColumn}'.");
        }
    }
}
