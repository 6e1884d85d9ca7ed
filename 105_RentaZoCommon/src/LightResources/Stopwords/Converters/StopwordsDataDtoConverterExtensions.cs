/*
 * Maps stopword data between model and DTO forms in both directions: single items, incremental
 * change sets of new and deleted items, and whole StopwordsData objects with their items and
 * change set. The whole-object mappings call the item and change-set mappings, and every timestamp
 * goes through the date converters' ToDto or ToModel extensions.
 */
using RentaZo.Common.Models.Date.Converters;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Models;

namespace RentaZo.Common.LightResources.Stopwords.Converters
{
    public static class StopwordsDataDtoConverterExtensions
    {
        public static IncrementalChangeDataDto<StopwordsDataItemDto> ToDto(this IncrementalChangeData<StopwordsDataItem> model)
        {
            var dto = new IncrementalChangeDataDto<StopwordsDataItemDto>
            {
                Timestamp = model.Timestamp.ToDto()
            };

            // A null NewList or DeleteList gives a null DTO list rather than an empty one.
            dto.NewItems = model.NewList?.Select(ToDto).ToList();
            dto.DeleteItems = model.DeleteList?.Select(ToDto).ToList();

            return dto;
        }

        public static IncrementalChangeData<StopwordsDataItem> ToModel(this IncrementalChangeDataDto<StopwordsDataItemDto> dto)
        {
            var model = new IncrementalChangeData<StopwordsDataItem>
            {
                Timestamp = dto.Timestamp.ToModel()
            };

            // In this direction a null DTO list adds no items, so the model lists are appended to
            // and never set to null.
            model.NewList.AddRange(dto.NewItems?.Select(ToModel) ?? []);
            model.DeleteList.AddRange(dto.DeleteItems?.Select(ToModel) ?? []);

            return model;
        }

        /// <summary>
        /// Timestamp and Deleted are read through the IIncrementalResourceDataItem interface, and
        /// the item ToModel sets them the same way after construction.
        /// </summary>
        public static StopwordsDataItemDto ToDto(this StopwordsDataItem model)
        {
            return new StopwordsDataItemDto
            {
                Word = model.Word,
                BlocksAsFirst = model.BlocksAsFirst,
                BlocksAsLast = model.BlocksAsLast,
                BlocksInside = model.BlocksInside,
                Timestamp = ((IIncrementalResourceDataItem)model).Timestamp.ToDto(),
                Deleted = ((IIncrementalResourceDataItem)model).Deleted,
            };
        }

        public static StopwordsDataItem ToModel(this StopwordsDataItemDto dto)
        {
            var model = new StopwordsDataItem(dto.Word)
            {
                BlocksAsFirst = dto.BlocksAsFirst,
                BlocksAsLast = dto.BlocksAsLast,
                BlocksInside = dto.BlocksInside,
            };
            ((IIncrementalResourceDataItem)model).Timestamp = dto.Timestamp.ToModel();
            ((IIncrementalResourceDataItem)model).Deleted = dto.Deleted;

            return model;
        }

        /// <summary>
        /// Flattens every collection in Values into one DataItems list, so the DTO holds the items
        /// without the grouping that Values had.
        /// </summary>
        public static StopwordsDataDto ToDto(this StopwordsData model)
        {
            return new StopwordsDataDto
            {
                TimeStamp = model.Timestamp.ToDto(),
                DataIsOnServerSide = model.DataIsOnServerSide,
                DataItems = new List<StopwordsDataItemDto>(model.Values.SelectMany(x =>
                     x.Select(y => y.ToDto()))),
                ChangeSet = ((IncrementalChangeData<StopwordsDataItem>)model.ChangeSet).ToDto(),
            };
        }

        /// <summary>
        /// DataIsOnServerSide is written only when true and otherwise keeps the new object's own
        /// value. Items are added with AddNoChange, and then dto.ChangeSet is copied into the
        /// existing change set of res rather than replacing it.
        /// </summary>
        public static StopwordsData ToModel(this StopwordsDataDto dto)
        {
            var res = new StopwordsData();
            if (dto.DataIsOnServerSide)
            {
                ((ISupportChangeSet)res).DataIsOnServerSide = dto.DataIsOnServerSide;
            }
            ((IDataWithTimestamp)res).Timestamp = dto.TimeStamp.ToModel();

            dto.DataItems?.ForEach(x =>
            {
                res.AddNoChange(x.ToModel());
            });

            ((IncrementalChangeData<StopwordsDataItem>)res.ChangeSet).NewList.AddRange(dto.ChangeSet.NewItems?.Select(ToModel) ?? []);
            ((IncrementalChangeData<StopwordsDataItem>)res.ChangeSet).DeleteList.AddRange(dto.ChangeSet.DeleteItems?.Select(ToModel) ?? []);
            ((IncrementalChangeData<StopwordsDataItem>)res.ChangeSet).Timestamp = dto.ChangeSet.Timestamp.ToModel();

            return res;
        }
    }
}
