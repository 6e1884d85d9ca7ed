/*
 * Maps AutoCorrect rules, change sets and whole rule collections to and from the protobuf DTOs
 * used by AutoCorrectResourceHandler. Each rule carries both strings, its timestamp and its
 * deleted flag. The change set and collection mappings reuse the rule mapping for every element,
 * and timestamps go through the shared date converters.
 */
using RentaZo.Common;
using RentaZo.Common.Models.Date.Converters;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Models;
using RentaZo.TranslationEnvironment.AutoCorrect;
using System;
using System.Linq;

namespace RentaZo.TranslationEnvironment.AutoCorrect.Converters
{
    public static class AutoCorrectDataDtoConverterExtensions
    {
        public static IncrementalChangeDataDto<AutoCorrectDataItemDto> ToDto(this IncrementalChangeData<AutoCorrectDataItem> model)
        {
            return new IncrementalChangeDataDto<AutoCorrectDataItemDto>()
            {
                Timestamp = model.Timestamp.ToDto(),
                NewItems = model.NewList?.Select(ToDto).ToList(),
                DeleteItems = model.DeleteList?.Select(ToDto).ToList()
            };
        }

        public static IncrementalChangeData<AutoCorrectDataItem> ToModel(this IncrementalChangeDataDto<AutoCorrectDataItemDto> dto)
        {
            IncrementalChangeData<AutoCorrectDataItem> res = new IncrementalChangeData<AutoCorrectDataItem>
            {
                Timestamp = dto.Timestamp.ToModel()
            };
            // Items are appended to the lists the new change set already holds, and a missing list
            // adds nothing.
            res.NewList.AddRange(dto.NewItems?.Select(ToModel) ?? Array.Empty<AutoCorrectDataItem>());
            res.DeleteList.AddRange(dto.DeleteItems?.Select(ToModel) ?? Array.Empty<AutoCorrectDataItem>());

            return res;
        }

        public static AutoCorrectDataItemDto ToDto(this AutoCorrectDataItem model)
        {
            return new AutoCorrectDataItemDto()
            {
                String1 = model.String1,
                String2 = model.String2,
                Timestamp = ((IIncrementalResourceDataItem)model).Timestamp.ToDto(),
                Deleted = ((IIncrementalResourceDataItem)model).Deleted
            };
        }

        public static AutoCorrectDataItem ToModel(this AutoCorrectDataItemDto dto)
        {
            AutoCorrectDataItem res = new AutoCorrectDataItem(new Bridarix.Utils.StringPair(dto.String1, dto.String2));
            // The timestamp and deleted flag are set through the interface after construction,
            // which overwrites whatever the constructor assigned.
            IIncrementalResourceDataItem resII = res;
            resII.Timestamp = dto.Timestamp.ToModel();
            resII.Deleted = dto.Deleted;
            return res;
        }

        public static AutoCorrectDataDto ToDto(this AutoCorrectData model)
        {
            return new AutoCorrectDataDto
            {
                TimeStamp = model.Timestamp.ToDto(),
                DataIsOnServerSide = model.DataIsOnServerSide,
                AutoCorrectRules = new(model.Values.SelectMany(x => x.Select(y => y.ToDto()))),
                ChangeSet = ((IncrementalChangeData<AutoCorrectDataItem>)model.ChangeSet).ToDto()
            };
        }

        public static AutoCorrectData ToModel(this AutoCorrectDataDto dto)
        {
            var res = new AutoCorrectData();
            // The flag is copied only when true, so a false DTO leaves the default of a new
            // AutoCorrectData.
            if (dto.DataIsOnServerSide)
                res.DataIsOnServerSide = dto.DataIsOnServerSide; 
            
            ((IDataWithTimestamp)res).Timestamp = dto.TimeStamp.ToModel();

            dto.AutoCorrectRules?.ForEach(x => res.Add(x.ToModel()));

            // The decoded change set is written into the one the new object already owns instead
            // of replacing it.
            var changeSetModel = (IncrementalChangeData<AutoCorrectDataItem>)res.ChangeSet;
            changeSetModel.NewList.AddRange(dto.ChangeSet.NewItems?.Select(ToModel) ?? Array.Empty<AutoCorrectDataItem>());
            changeSetModel.DeleteList.AddRange(dto.ChangeSet.DeleteItems?.Select(ToModel) ?? Array.Empty<AutoCorrectDataItem>());
            changeSetModel.Timestamp = dto.ChangeSet.Timestamp.ToModel();
            return res;
        }
    }
}
