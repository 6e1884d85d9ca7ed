/*
 * Extension methods that copy the source, target, comment and context column settings between
 * BilingualConfigOptions and SimpleConfigurationDto, one direction each; no other properties are
 * carried over.
 */
using RentaZo.Server.Api.DocConverters.Model.MuLiDelimited;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal static class SimpleConfigurationMapping
    {
        public static SimpleConfigurationDto ToSimpleConfigurationDto(this BilingualConfigOptions options)
        {
            return new SimpleConfigurationDto
            {
                SourceColumn = options.SourceColumn,
                TargetColumn = options.TargetColumn,
                CommentColumn = options.CommentColumn,
                ContextColumn = options.ContextColumn,
            };
        }

        /// <summary>
        /// Inverse of ToSimpleConfigurationDto; a round trip keeps just these four values.
        /// </summary>
        public static BilingualConfigOptions ToBilingualConfigOptions(this SimpleConfigurationDto dto)
        {
            return new BilingualConfigOptions
            {
                SourceColumn = dto.SourceColumn,
                TargetColumn = dto.TargetColumn,
                CommentColumn = dto.CommentColumn,
                ContextColumn = dto.ContextColumn,
            };
        }
    }
}
