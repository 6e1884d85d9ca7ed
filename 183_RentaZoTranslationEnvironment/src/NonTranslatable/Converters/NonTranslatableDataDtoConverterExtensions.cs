/*
 * Extension methods that convert non-translatable resource data between model types and
 * serializable DTOs at three levels: a single item, an incremental change set, and the whole data
 * collection with its embedded change set. The collection converters call the item converters, and
 * timestamps pass through the shared date converters. Going to a DTO, null model lists stay null.
 * Going to a model, null DTO lists add nothing.
 */
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Models.Date;
using RentaZo.Common.Models.Date.Converters;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Models;
using RentaZo.TranslationEnvironment.NonTranslation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.NonTranslatable.Converters
{
    public static class NonTranslatableDataDtoConverterExtensions
    {
        public static IncrementalChangeDataDto<NonTranslatableDataItemDto> ToDto(this IncrementalChangeData<NonTranslatableDataItem> model)
        {
            IncrementalChangeDataDto<NonTranslatableDataItemDto> dto = new()
            {
                Timestamp = model.Timestamp.ToDto(),
                NewItems = model.NewList?.Select(item => item.ToDto()).ToList(),
                DeleteItems = model.DeleteList?.Select(item => item.ToDto()).ToList(),
            };
            return dto;
        }

        public static IncrementalChangeData<NonTranslatableDataItem> ToModel(this IncrementalChangeDataDto<NonTranslatableDataItemDto> dto)
        {
            IncrementalChangeData<NonTranslatableDataItem> model = new()
            {
                Timestamp = dto.Timestamp.ToModel(),
            };
            // The model's lists are appended to rather than assigned, so a null DTO list is
            // replaced by an empty array and the list stays empty.
            model.NewList.AddRange(dto.NewItems?.Select(item => item.ToModel()) ?? Array.Empty<NonTranslatableDataItem>());
            model.DeleteList.AddRange(dto.DeleteItems?.Select(item => item.ToModel()) ?? Array.Empty<NonTranslatableDataItem>());
            return model;
        }

        public static NonTranslatableDataItemDto ToDto(this NonTranslatableDataItem model)
        {
            // Timestamp and Deleted are read through an IIncrementalResourceDataItem cast. The
            // reverse ToModel builds the item from Data first and then sets both values through
            // the same cast.
            return new NonTranslatableDataItemDto()
            {
                Data = model.Data,
                Timestamp = ((IIncrementalResourceDataItem)model).Timestamp.ToDto(),
                Deleted = ((IIncrementalResourceDataItem)model).Deleted,
            };
        }

        public static NonTranslatableDataItem ToModel(this NonTranslatableDataItemDto dto)
        {
            var modelInstance = new NonTranslatableDataItem(dto.Data);
            ((IIncrementalResourceDataItem)modelInstance).Timestamp = dto.Timestamp.ToModel();
            ((IIncrementalResourceDataItem)modelInstance).Deleted = dto.Deleted;
            return modelInstance;
        }

        public static NonTranslatableDataDto ToDto(this NonTranslatableData model)
        {
            return new NonTranslatableDataDto()
            {
                TimeStamp = model.Timestamp.ToDto(),
                DataIsOnServerSide = model.DataIsOnServerSide,
                NonTranslatables = model?.Select(x => x.ToDto()).ToList(),
                ChangeSet = ((IncrementalChangeData<NonTranslatableDataItem>)model.ChangeSet).ToDto(),
            };
        }

        public static NonTranslatableData ToModel(this NonTranslatableDataDto dto)
        {
            var data = new NonTranslatableData();
            // DataIsOnServerSide is written only when true, so a false DTO value leaves whatever
            // the new object starts with.
            if (dto.DataIsOnServerSide)
            {
                ((ISupportChangeSet)data).DataIsOnServerSide = dto.DataIsOnServerSide;
            }

            ((IDataWithTimestamp)data).Timestamp = dto.TimeStamp.ToModel();
            // The collection items and the change-set items are converted separately, so the same
            // DTO entry in both places becomes two distinct model instances. Unlike the item
            // lists, dto.ChangeSet is dereferenced without a null check, so it must be present.
            data.AddRange(dto.NonTranslatables?.Select(x => x.ToModel()) ?? Array.Empty<NonTranslatableDataItem>());
            ((IncrementalChangeData<NonTranslatableDataItem>)data.ChangeSet).NewList.AddRange(dto.ChangeSet.NewItems?.Select(ToModel) ?? Array.Empty<NonTranslatableDataItem>());
            ((IncrementalChangeData<NonTranslatableDataItem>)data.ChangeSet).DeleteList.AddRange(dto.ChangeSet.DeleteItems?.Select(ToModel) ?? Array.Empty<NonTranslatableDataItem>());
            ((IncrementalChangeData<NonTranslatableDataItem>)data.ChangeSet).Timestamp = dto.ChangeSet.Timestamp.ToModel();

            return data;
        }
    }
}
