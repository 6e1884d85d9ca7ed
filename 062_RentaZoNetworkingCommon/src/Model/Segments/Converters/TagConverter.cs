/*
 * Maps tag attributes and inline tag types between the core structures and their DTO counterparts
 * in both directions. Each direction is a switch, and a value with no matching case throws
 * ArgumentOutOfRangeException.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes;
namespace RentaZo.Networking.Common.Model.Segments.Converters
{

    public class TagConverter : ITagConverter
    {
        /// <summary>
        /// Checks run in order, so an attribute flagged as separate-row translatable becomes that
        /// DTO even if it is also self-contained translatable; separate-row attributes send their
        /// row guid rather than a string value.
        /// </summary>
        public AttributeDto ToDto(AttrValPair attribute)
        {
            if (attribute.IsSeparateRowTranslatable)
            {
                return new SeparateRowTranslatableAttributeDto()
                {
                    Name = attribute.Name,
                    ValueRowId = attribute.ValueRowGuid
                };
            }
            if (attribute.IsSelfContainedTranslatable)
            {
                return new SelfContainedTranslatableAttributeDto()
                {
                    Name = attribute.Name,
                    Value = attribute.ValueString
                };
            }

            return new SimpleAttributeDto()
            {
                Name = attribute.Name,
                Value = attribute.ValueString
            };
        }

        /// <summary>
        /// The core Empty type corresponds to SelfClosed on the wire, and FromDto maps it back.
        /// </summary>
        public Models.Segments.Symbols.Tags.InlineTagTypeDto ToDto(InlineTagTypes type)
            => type switch
            {
                InlineTagTypes.Open => Models.Segments.Symbols.Tags.InlineTagTypeDto.Open,
                InlineTagTypes.Close => Models.Segments.Symbols.Tags.InlineTagTypeDto.Close,
                InlineTagTypes.Empty => Models.Segments.Symbols.Tags.InlineTagTypeDto.SelfClosed,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };

        /// <summary>
        /// Separate-row attributes are rebuilt from name and row id; the other two kinds use the
        /// name-value constructor with true for self-contained and false for simple. A null DTO
        /// matches no type pattern and throws.
        /// </summary>
        public AttrValPair FromDto(AttributeDto attributeDto)
            => attributeDto switch
            {
                SeparateRowTranslatableAttributeDto separateRowTranslatableAttributeDto =>
                    new AttrValPair(separateRowTranslatableAttributeDto.Name,
                        separateRowTranslatableAttributeDto.ValueRowId),
                SelfContainedTranslatableAttributeDto selfContainedTranslatableAttributeDto =>
                    new AttrValPair(selfContainedTranslatableAttributeDto.Name, selfContainedTranslatableAttributeDto.Value, true),
                SimpleAttributeDto simpleAttributeDto => new AttrValPair(simpleAttributeDto.Name,
                    simpleAttributeDto.Value, false),
                _ => throw new ArgumentOutOfRangeException(nameof(attributeDto), attributeDto, null)
            };

        /// <summary>
        /// Inverse of the type mapping above; an undefined value cast into the DTO enum throws.
        /// </summary>
        public InlineTagTypes FromDto(Models.Segments.Symbols.Tags.InlineTagTypeDto inlineTagTypeDto)
            => inlineTagTypeDto switch
            {
                Models.Segments.Symbols.Tags.InlineTagTypeDto.Close => InlineTagTypes.Close,
                Models.Segments.Symbols.Tags.InlineTagTypeDto.Open => InlineTagTypes.Open,
                Models.Segments.Symbols.Tags.InlineTagTypeDto.SelfClosed => InlineTagTypes.Empty,
                _ => throw new ArgumentOutOfRangeException(nameof(inlineTagTypeDto), inlineTagTypeDto, null)
            };
    }
}
