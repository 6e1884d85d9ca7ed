/*
 * Converts DateTime values and their kinds to and from the protobuf DTOs, keeping the kind in a
 * separate field.
 */
using RentaZo.Common.Models.Date;
using System;

namespace RentaZo.Common.Models.Date.Converters
{
    public static class DateTimeDtoConverterExtensions
    {
        public static DateTimeDto ToDto(this DateTime model)
            => new DateTimeDto
            {
                DateTime = model,
                DateTimeKind = model.Kind.ToDto()
            };

        /// <summary>
        /// Takes the ticks from the stored DateTime and the kind from DateTimeKind, whatever kind
        /// the stored value itself carries.
        /// </summary>
        public static DateTime ToModel(this DateTimeDto dto)
            => new DateTime(dto.DateTime.Ticks, dto.DateTimeKind.ToModel());

        /// <summary>
        /// Maps the three kinds one to one. Any other value throws ArgumentOutOfRangeException, as
        /// ToModel does for an unknown DTO value.
        /// </summary>
        public static DateTimeKindDto ToDto(this DateTimeKind model)
        {
            switch (model)
            {
                case DateTimeKind.Unspecified:
                    return DateTimeKindDto.Unspecified;
                case DateTimeKind.Utc:
                    return DateTimeKindDto.Utc;
                case DateTimeKind.Local:
                    return DateTimeKindDto.Local;
                default:
                    throw new ArgumentOutOfRangeException(nameof(model), model, null);
            }
        }

        public static DateTimeKind ToModel(this DateTimeKindDto dto)
        {
            switch (dto)
            {
                case DateTimeKindDto.Unspecified:
                    return DateTimeKind.Unspecified;
                case DateTimeKindDto.Utc:
                    return DateTimeKind.Utc;
                case DateTimeKindDto.Local:
                    return DateTimeKind.Local;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dto), dto, null);
            }
        }
    }
}
