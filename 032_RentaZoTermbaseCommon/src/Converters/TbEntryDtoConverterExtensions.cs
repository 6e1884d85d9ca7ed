/*
 * Converts termbase model objects to their DTO counterparts and back, with one extension pair per
 * type. An entry conversion walks down the tree from entry to language data, then to items, then
 * to terms. At each level, custom metadata goes through the metadata, meta info and polymorphic
 * value converters, and an entry's image goes through the image proxy converter. The DTO-to-model
 * direction turns a null language, term or meta info collection into an empty one. The
 * model-to-DTO direction reads the model's collections as they are.
 */
using RentaZo.Termbase.Common.Models;
using RentaZo.Termbase.Common.Models.TbPolymorphicValues;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.Common.Converters
{
    public static class TbEntryDtoConverterExtensions
    {
        /// <summary>
        /// Scalar fields are copied one to one. The image is converted only when present, otherwise
        /// Image stays null. Languages and custom metadata are converted unconditionally, so both
        /// must be non-null on the entry.
        /// </summary>
        public static TbEntryDto ToDto(this TBEntry entry)
        {
            var dto = new TbEntryDto
            {
                Id = entry.ID,
                NeedsModeration = entry.NeedsModeration,
                ClientId = entry.ClientID,
                ProjectId = entry.ProjectID,
                Domain = entry.Domain,
                Subject = entry.Subject,
                Creator = entry.Creator,
                Created = entry.Created,
                Modifier = entry.Modifier,
                LastModified = entry.LastModified,
                Note = entry.Note,
                ImageCaption = entry.ImageCaption,

                Image = entry.Image?.ToDto(),

                LangData = entry.Languages.ToDto(),

                CustomMetaData = entry.CustomMetas.ToDto()
            };
            return dto;
        }

        public static TBEntry ToTBEntry(this TbEntryDto entry)
        {
            // Both timestamps are rebuilt from their Ticks with DateTimeKind.Utc, which relabels
            // the kind without shifting the clock value: a Created of 10:00 with Kind Local
            // becomes 10:00 UTC. Only the MetaInfos list of the converted custom metadata is
            // passed on, so its MetaScope is not used here.
            var res = new TBEntry(
                entry.Id,
                entry.NeedsModeration,
                entry.Creator,
                new DateTime(entry.Created.Ticks, DateTimeKind.Utc),
                entry.Modifier,
                new DateTime(entry.LastModified.Ticks, DateTimeKind.Utc),
                entry.Domain,
                entry.Subject,
                entry.ClientId,
                entry.ProjectId,
                entry.Note,
                entry.ImageCaption,
                entry.Image?.ToTBSatelliteProxy(),
                entry.CustomMetaData.ToTBMetaData().MetaInfos)
                ;

            // Languages are added after construction because the constructor call takes none. A
            // null Languages dictionary adds nothing, and the dictionary keys are ignored because
            // each item carries its own language code.
            entry.LangData.Languages?.Values.ToList().ForEach(x => res.Languages.Add(x.ToTBItem()));
            return res;
        }

        /// <summary>
        /// When the proxy has no data, only its ID is kept. Otherwise path, MIME type and image
        /// bytes are copied, and null bytes stay null.
        /// </summary>
        public static TbImageProxyDto ToDto(this TBSatelliteProxy<TBImage> proxy)
        {
            return new TbImageProxyDto
            {
                Id = proxy.ID,
                Image = proxy.Data == null ? null : new TbImageDto
                {
                    Path = proxy.Data.OriginalPath,
                    MimeType = proxy.Data.MimeType,
                    ImageData = proxy.Data.ImageBytes?.ToArray()
                }
            };
        }

        /// <summary>
        /// A missing image gives a proxy with null data. Image bytes, when present, are wrapped in
        /// a new MemoryStream over the DTO's array, so the stream and the DTO share that array.
        /// </summary>
        public static TBSatelliteProxy<TBImage> ToTBSatelliteProxy(this TbImageProxyDto proxy)
        {
            return new TBSatelliteProxy<TBImage>(
                proxy.Id,
                proxy.Image == null ? null : new TBImage(
                    proxy.Image.Path,
                    proxy.Image.MimeType,
                    proxy.Image.ImageData == null ? null : new System.IO.MemoryStream(proxy.Image.ImageData)));
        }

        public static TbImageDto ToDto(this TBImage model)
        {
            return new TbImageDto
            {
                Path = model.OriginalPath,
                MimeType = model.MimeType,
                ImageData = model.ImageBytes?.ToArray()
            };
        }

        /// <summary>
        /// Uses the same byte handling as the proxy conversion, for a bare image without an ID.
        /// </summary>
        public static TBImage ToModel(this TbImageDto dto)
        {
            return new TBImage(dto.Path, dto.MimeType, dto.ImageData == null ? null : new System.IO.MemoryStream(dto.ImageData));
        }

        /// <summary>
        /// Terms and custom metadata are always projected, so the item's Terms and CustomMetas must
        /// be non-null. The reverse direction tolerates null terms.
        /// </summary>
        public static TbItemDto ToDto(this TBItem item)
        {
            return new TbItemDto
            {
                Definition = item.Definition,
                Id = item.ID,
                NeedsModeration = item.NeedsModeration,
                Language = item.Language,
                CustomMetaData = item.CustomMetas.ToDto(),
                Terms = item.Terms.Select(ToDto).ToList()
            };
        }

        public static TBItem ToTBItem(this TbItemDto item)
        {
            var res = new TBItem(item.Id, item.NeedsModeration, item.Language, item.Definition, item.CustomMetaData.ToTBMetaData().MetaInfos);
            // A DTO without a term list yields an item with no terms rather than failing.
            if (item.Terms != null)
            {
                res.Terms.AddRange(item.Terms.Select(ToTBTerm));
            }
            return res;
        }

        /// <summary>
        /// Builds a dictionary keyed by each item's language code. ToTBEntry later reads only the
        /// dictionary's values.
        /// </summary>
        public static TbLanguageDataDto ToDto(this TBLanguageData data)
        {
            var dict = new System.Collections.Generic.Dictionary<string, TbItemDto>();
            var enumerator = data.GetEnumerator();

            // The loop is bounded by Count rather than by the result of MoveNext, so exactly Count
            // items are read from the enumerator.
            for (int i = 0; i < data.Count; i++)
            {
                enumerator.MoveNext();
                var item = enumerator.Current;
                // Dictionary.Add throws ArgumentException if two items share a language code, so
                // each language may appear only once per entry.
                dict.Add(item.Language, item.ToDto());
            }

            return new TbLanguageDataDto
            {
                Languages = dict
            };
        }

        public static TbTermDto ToDto(this TBTerm term)
        {
            return new TbTermDto
            {
                Text = term.Text,
                CaseSense = term.CaseSense,
                Id = term.ID,
                PartialMatch = term.PartialMatch,
                PrefixBoundaries = term.PrefixBoundaries,
                IsForbidden = term.IsForbidden,
                Example = term.Example,
                GrammarPartOfSpeech = term.GrammarPartOfSpeech,
                GrammarNumber = term.GrammarNumber,
                GrammarGender = term.GrammarGender,
                CustomMetaData = term.CustomMetas.ToDto()
            };
        }

        /// <summary>
        /// The argument order follows the TBTerm constructor, not the DTO's property order: text,
        /// example and the grammar fields come first, then the forbidden and matching flags, then
        /// the meta infos.
        /// </summary>
        public static TBTerm ToTBTerm(this TbTermDto term)
        {
            return new TBTerm(term.Id, term.Text, term.Example, term.GrammarPartOfSpeech, term.GrammarNumber, term.GrammarGender, term.IsForbidden,
                term.CaseSense, term.PartialMatch, term.PrefixBoundaries, term.CustomMetaData.ToTBMetaData().MetaInfos);
        }

        /// <summary>
        /// MetaInfos must be non-null here, unlike in the reverse direction, where a null list
        /// becomes an empty one.
        /// </summary>
        public static TbMetaDataDto ToDto(this TBMetaData data)
        {
            return new TbMetaDataDto
            {
                MetaInfos = data.MetaInfos.Select(ToDto).ToList(),
                MetaScope = data.MetaScope
            };
        }

        public static TBMetaData ToTBMetaData(this TbMetaDataDto data)
        {
            var metas = new System.Collections.Generic.List<TBMetaInfo>();
            // A null MetaInfos list becomes an empty one, so the model never receives a null list.
            // MetaScope is passed through unchanged.
            if (data.MetaInfos != null)
            {
                metas.AddRange(data.MetaInfos.Select(ToTBMetaInfo));
            }
            return new TBMetaData(data.MetaScope, metas);
        }

        public static TbMetaInfoDto ToDto(this TBMetaInfo info)
        {
            return new TbMetaInfoDto
            {
                Name = info.Name,
                Scope = info.Scope,
                Value = info.Value.ToDto()
            };
        }

        public static TBMetaInfo ToTBMetaInfo(this TbMetaInfoDto info)
        {
            return new TBMetaInfo(info.Name, info.Scope, info.Value.ToTBPolymorphicValue());
        }

        /// <summary>
        /// Picks the DTO subtype by the runtime type of the value. A type pattern never matches
        /// null, so a null value, like any unlisted subtype, reaches default and throws
        /// ArgumentOutOfRangeException. Cases are tried top to bottom, so if one value type derives
        /// from another, the first matching case wins.
        /// </summary>
        public static TbPolymorphicValueDto ToDto(this TBPolymorphicValue val)
        {
            switch (val)
            {
                case TBStringValue value:
                    {
                        return new TbStringValueDto { Value = value.Value };
                    }
                case TBBooleanValue value:
                    {
                        return new TbBooleanValueDto { Value = value.Value };
                    }
                case TBIntegerValue value:
                    {
                        return new TbIntegerValueDto { Value = value.Value };
                    }
                case TBFloatingPointValue value:
                    {
                        return new TbFloatingPointValueDto { Value = value.Value };
                    }
                case TBIntegerVectorValue value:
                    {
                        return new TbIntegerVectorValueDto { Value = value.Value };
                    }
                case TBCaseSenseValue value:
                    {
                        return new TbCaseSenseValueDto { Value = value.Value };
                    }
                case TBPartialMatchValue value:
                    {
                        return new TbPartialMatchValueDto { Value = value.Value };
                    }
                case TBDateTimeValue value:
                    {
                        return new TbDateTimeValueDto { Value = value.Value };
                    }
                case TBImageValue value:
                    {
                        // An image value may carry no proxy. Null stays null rather than producing
                        // an empty proxy DTO.
                        return new TbImageValueDto { Value = value.Value?.ToDto() };
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(val), val, null);
            }
        }

        /// <summary>
        /// Mirrors the value ToDto above, with the same default behaviour for null or unknown DTO
        /// subtypes. Adding a value type needs a case in both switches.
        /// </summary>
        public static TBPolymorphicValue ToTBPolymorphicValue(this TbPolymorphicValueDto val)
        {
            switch (val)
            {
                case TbStringValueDto value:
                    {
                        return new TBStringValue(value.Value);
                    }
                case TbBooleanValueDto value:
                    {
                        return new TBBooleanValue(value.Value);
                    }
                case TbIntegerValueDto value:
                    {
                        return new TBIntegerValue(value.Value);
                    }
                case TbFloatingPointValueDto value:
                    {
                        return new TBFloatingPointValue(value.Value);
                    }
                case TbIntegerVectorValueDto value:
                    {
                        return new TBIntegerVectorValue(value.Value);
                    }
                case TbCaseSenseValueDto value:
                    {
                        return new TBCaseSenseValue(value.Value);
                    }
                case TbPartialMatchValueDto value:
                    {
                        return new TBPartialMatchValue(value.Value);
                    }
                case TbDateTimeValueDto value:
                    {
                        return new TBDateTimeValue(value.Value);
                    }
                case TbImageValueDto value:
                    {
                        return new TBImageValue(value.Value?.ToTBSatelliteProxy());
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(val), val, null);
            }
        }

        /// <summary>
        /// Each position key is kept as is, and only the descriptor is mapped.
        /// </summary>
        public static TbItemDescriptorListDto ToDto(this KeyValuePair<Int32, ItemDescriptor>[] descriptors)
        {
            return new TbItemDescriptorListDto
            {
                ItemDescriptors = descriptors.Select(x => new KeyValuePair<int, ItemDescriptorDto>(x.Key, Mappers.ItemDescriptorMapper.ToDto(x.Value))).ToArray()
            };
        }

        public static KeyValuePair<Int32, ItemDescriptor>[] ToKeyValuePairs(this TbItemDescriptorListDto dto)
        {
            // A null descriptor array gives an empty result instead of null.
            return dto.ItemDescriptors?.Select(x => new KeyValuePair<int, ItemDescriptor>(x.Key, Mappers.ItemDescriptorMapper.ToModel(x.Value))).ToArray() ?? Array.Empty<KeyValuePair<int, ItemDescriptor>>();
        }
    }
}
