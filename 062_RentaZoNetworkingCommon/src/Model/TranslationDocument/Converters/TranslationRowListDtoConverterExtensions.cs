/*
 * Converts a list of translation rows to and from a protobuf DTO that carries each row as one byte
 * array. Rows are serialized with ByteBuffer.CompactSaveAndGetBytes and rebuilt as
 * TranslationRowImpl over a ByteBuffer that wraps each array, and list order is kept. A null list
 * stays null in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.Model.TranslationDocument.Converters
{
    public static class TranslationRowListDtoConverterExtensions
    {
        public static TranslationRowListDto ToDto(this List<TranslationRow> model)
        {
            var dto = new TranslationRowListDto()
            {
                TranslationRows = model?.Select(tr => ByteBuffer.CompactSaveAndGetBytes(tr)).ToList()
            };

            return dto;
        }

        public static List<TranslationRow> ToModel(this TranslationRowListDto dto)
        {
            var list = dto.TranslationRows;

            if (list == null)
            {
                return null;
            }

            var model = list
                .Select(tr => new TranslationRowImpl(new ByteBuffer(tr)))
                .ToList<TranslationRow>();

            return model;
        }
    }
}
