/*
 * Converts ignore lists, their items and their incremental change sets between model objects and
 * DTOs, in both directions. Item conversion copies the data text along with the timestamp and
 * deleted flag, which it reads and writes through IIncrementalResourceDataItem. Change-set
 * conversion maps the new and delete lists item by item. The list-level converters build on both,
 * carrying the timestamp, the server-side flag, the full item list and the change set.
 */
using System;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Models.Date.Converters;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Models;

namespace RentaZo.Translation.IgnoreLists.Converters
{
    public static class IgnoreListDataDtoConverterExtensions
    {
        public static IncrementalChangeDataDto<IgnoreListDataItemDto> ToDto(this IncrementalChangeData<IgnoreListDataItem> model)
        {
            // Null new or delete lists in the model become null lists in the DTO, not empty ones.
            IncrementalChangeDataDto<IgnoreListDataItemDto> dto = new IncrementalChangeDataDto<IgnoreListDataItemDto>()
            {
                Timestamp = model.Timestamp.ToDto(),
                NewItems = model.NewList?.Select(ToDto).ToList(),
                DeleteItems = model.DeleteList?.Select(ToDto).ToList(),
            };

            return dto;
        }

        public static IncrementalChangeData<IgnoreListDataItem> ToModel(this IncrementalChangeDataDto<IgnoreListDataItemDto> dto)
        {
            IncrementalChangeData<IgnoreListDataItem> model = new IncrementalChangeData<IgnoreListDataItem>()
            {
                Timestamp = dto.Timestamp.ToModel()
            };

            // Null DTO lists are read as empty. The new model's NewList and DeleteList must
            // already exist, because items are only appended to them.
            model.NewList.AddRange(dto.NewItems?.Select(ToModel) ?? Array.Empty<IgnoreListDataItem>());
            model.DeleteList.AddRange(dto.DeleteItems?.Select(ToModel) ?? Array.Empty<IgnoreListDataItem>());
            return model;
        }

        public static IgnoreListDataItemDto ToDto(this IgnoreListDataItem model)
        {
            IgnoreListDataItemDto dto = new IgnoreListDataItemDto()
            {
                Data = model.Data,
                Timestamp = ((IIncrementalResourceDataItem)model).Timestamp.ToDto(),
                Deleted = ((IIncrementalResourceDataItem)model).Deleted,
            };

            return dto;
        }

        public static IgnoreListDataItem ToModel(this IgnoreListDataItemDto dto)
        {
            IgnoreListDataItem model = new IgnoreListDataItem(dto.Data);
            ((IIncrementalResourceDataItem)model).Timestamp = dto.Timestamp.ToModel();
            ((IIncrementalResourceDataItem)model).Deleted = dto.Deleted;

            return model;
        }

        public static IgnoreListDataDto ToDto(this IgnoreListData model)
        {
            // The change set is cast to the concrete IncrementalChangeData so the change-set
            // converter can be reused. A change set of any other type makes the cast throw
            // InvalidCastException.
            IgnoreListDataDto dto = new IgnoreListDataDto()
            {
                TimeStamp = model.Timestamp.ToDto(),
                DataIsOnServerSide = model.DataIsOnServerSide,
                IgnoredStrings = model?.Select(x => x.ToDto()).ToList(),
                ChangeSet = ((IncrementalChangeData<IgnoreListDataItem>)model.ChangeSet).ToDto(),
            };

            return dto;
        }

        public static IgnoreListData ToModel(this IgnoreListDataDto dto)
        {
            IgnoreListData model = new IgnoreListData()
            {
            };
            // The server-side flag is set only when it is true, so a false DTO value leaves the
            // new model's default unchanged.
            if (dto.DataIsOnServerSide)
            {
                ((ISupportChangeSet)model).DataIsOnServerSide = dto.DataIsOnServerSide;
            }
            ((IDataWithTimestamp)model).Timestamp = dto.TimeStamp.ToModel();
            // Item lists in the DTO may be null and are then read as empty, but dto.ChangeSet
            // itself is dereferenced and must be present.
            model.AddRange(dto.IgnoredStrings?.Select(x => x.ToModel()) ?? Array.Empty<IgnoreListDataItem>());
            ((IncrementalChangeData<IgnoreListDataItem>)model.ChangeSet).NewList.AddRange(dto.ChangeSet.NewItems?.Select(ToModel) ?? Array.Empty<IgnoreListDataItem>());
            ((IncrementalChangeData<IgnoreListDataItem>)model.ChangeSet).DeleteList.AddRange(dto.ChangeSet.DeleteItems?.Select(ToModel) ?? Array.Empty<IgnoreListDataItem>());
            ((IncrementalChangeData<IgnoreListDataItem>)model.ChangeSet).Timestamp = dto.ChangeSet.Timestamp.ToModel();
            return model;
        }
    }
}
