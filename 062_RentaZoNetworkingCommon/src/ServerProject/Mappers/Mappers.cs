using System;
using System.CodeDom.Compiler;
using static RentaZo.Networking.Common.ServerProject.DocumentSync.ServerDocumentSyncResponse;
using RentaZo.Networking.Common.ServerProject.Models.DocumentSync;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.Common.ServerProject.Mappers
{
    public static class ProjectResourcesMapper
    {
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static ProjectResourcesDto ToDto(this ProjectResources model)
        {
            if (model is null)
            {
                return null;
            }
            var targetProjectResourcesDto = new ProjectResourcesDto
            {
                ChangeTimestamp = model.ChangeTimestamp,
                TMs = model.TMs is object ? MapToHeavyResourceInfoDtoArray(model.TMs) : null,
                TBs = model.TBs is object ? MapToHeavyResourceInfoDtoArray(model.TBs) : null,
                LiveDocs = model.LiveDocs is object ? MapToHeavyResourceInfoDtoArray(model.LiveDocs) : null,
                Muses = model.Muses is object ? MapToHeavyResourceInfoDtoArray(model.Muses) : null,
                LightResources = model.LightResources is object ? MapToServerProjectResourceInfoDtoArray(model.LightResources) : null,
                ChangedLightResources = model.ChangedLightResources,
                CheckoutOfflineTMTB = model.CheckoutOfflineTMTB,
            };
            return targetProjectResourcesDto;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static ProjectResources ToModel(this ProjectResourcesDto dto)
        {
            if (dto is null)
            {
                return null;
            }
            var targetProjectResources = new ProjectResources(dto.ChangeTimestamp,  dto.CheckoutOfflineTMTB);
            if (dto.TMs is object)
            {
                targetProjectResources.TMs = MapToHeavyResourceInfoArray(dto.TMs);
            }
            else
            {
                targetProjectResources.TMs = null;
            }

            if (dto.TBs is object)
            {
                targetProjectResources.TBs = MapToHeavyResourceInfoArray(dto.TBs);
            }
            else
            {
                targetProjectResources.TBs = null;
            }

            if (dto.LiveDocs is object)
            {
                targetProjectResources.LiveDocs = MapToHeavyResourceInfoArray(dto.LiveDocs);
            }
            else
            {
                targetProjectResources.LiveDocs = null;
            }

            if (dto.Muses is object)
            {
                targetProjectResources.Muses = MapToHeavyResourceInfoArray(dto.Muses);
            }
            else
            {
                targetProjectResources.Muses = null;
            }

            if (dto.LightResources is object)
            {
                targetProjectResources.LightResources = MapToServerProjectResourceInfoArray(dto.LightResources);
            }
            else
            {
                targetProjectResources.LightResources = null;
            }

            targetProjectResources.ChangedLightResources = dto.ChangedLightResources;
            return targetProjectResources;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static HeavyResourceInfoDto MapToHeavyResourceInfoDto(HeavyResourceInfo source)
        {
            if (source is null)
            {
                return null;
            }
            var targetHeavyResourceInfoDto = new HeavyResourceInfoDto
            {
                Guid = source.Guid,
                IsPrimary = source.IsPrimary,
                HandledLocally = source.HandledLocally,
                LanguageCode = source.LanguageCode,
                FilterGuid = source.FilterGuid,
                Rank = source.Rank,
                IsMaster = source.IsMaster,
                ExcludeFromQA = source.ExcludeFromQA,
                FilterName = source.FilterName,
            };
            return targetHeavyResourceInfoDto;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static HeavyResourceInfoDto[] MapToHeavyResourceInfoDtoArray(HeavyResourceInfo[] source)
        {
            var target = new HeavyResourceInfoDto[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                var item = source[i];
                var mapped = MapToHeavyResourceInfoDto(item);
                target[i] = mapped;
            }

            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static ServerProjectResourceInfoDto[] MapToServerProjectResourceInfoDtoArray(ServerProjectResourceInfo[] source)
        {
            var target = new ServerProjectResourceInfoDto[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                var item = source[i];
                var mapped = ServerProjectResourceInfoMapper.ToDto(item);
                target[i] = mapped;
            }

            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static HeavyResourceInfo MapToHeavyResourceInfo(HeavyResourceInfoDto source)
        {
            if (source is null)
            {
                return null;
            }
            var targetHeavyResourceInfo = new HeavyResourceInfo();
            targetHeavyResourceInfo.Guid = source.Guid;
            targetHeavyResourceInfo.IsPrimary = source.IsPrimary;
            targetHeavyResourceInfo.IsMaster = source.IsMaster;
            targetHeavyResourceInfo.Rank = source.Rank;
            targetHeavyResourceInfo.LanguageCode = source.LanguageCode;
            targetHeavyResourceInfo.FilterGuid = source.FilterGuid;
            targetHeavyResourceInfo.ExcludeFromQA = source.ExcludeFromQA;
            targetHeavyResourceInfo.FilterName = source.FilterName;
            targetHeavyResourceInfo.HandledLocally = source.HandledLocally;
            return targetHeavyResourceInfo;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static HeavyResourceInfo[] MapToHeavyResourceInfoArray(HeavyResourceInfoDto[] source)
        {
            var target = new HeavyResourceInfo[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                var item = source[i];
                var mapped = MapToHeavyResourceInfo(item);
                target[i] = mapped;
            }

            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static ServerProjectResourceInfo[] MapToServerProjectResourceInfoArray(ServerProjectResourceInfoDto[] source)
        {
            var target = new ServerProjectResourceInfo[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                var item = source[i];
                var mapped = ServerProjectResourceInfoMapper.ToModel(item);
                target[i] = mapped;
            }

            return target;
        }
    }

    public static class ServerProjectResourceInfoMapper
    {
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static ServerProjectResourceInfoDto ToDto(this ServerProjectResourceInfo model)
        {
            if (model is null)
            {
                return null;
            }
            var targetServerProjectResourceInfoDto = new ServerProjectResourceInfoDto
            {
                ResourceGuid = model.ResourceGuid,
                Primary = model.Primary,
                ObjectId = model.ObjectId,
                ResourceTypeName = model.ResourceTypeName,
            };
            return targetServerProjectResourceInfoDto;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static ServerProjectResourceInfo ToModel(this ServerProjectResourceInfoDto dto)
        {
            if (dto is null)
            {
                return null;
            }
            var targetServerProjectResourceInfo = new ServerProjectResourceInfo(dto.ResourceGuid, dto.Primary, dto.ObjectId, dto.ResourceTypeName);
            return targetServerProjectResourceInfo;
        }
    }
}
