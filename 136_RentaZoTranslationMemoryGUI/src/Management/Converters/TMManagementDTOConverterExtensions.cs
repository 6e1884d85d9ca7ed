/*
 * Extension methods turn TM creation settings and permission objects into transport DTOs.
 * ServerTMCreateInfo.ToDto converts its inner TMCreateInfo and each permission entry.
 * TMCreateInfo.ToDto in turn maps the engine type, and each permission entry maps its PCREnum and
 * UserOrGroup values. Every enum mapping is an explicit switch that throws
 * ArgumentOutOfRangeException for a value it has no case for, so a new enum member needs a new
 * case here.
 */
using System;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.HeavyResources.Models;
using RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.Security.Models;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using TMLanguageDTO = RentaZo.TranslationMemory.Common.ResourceDTO.LanguageDTO;
using ResourceManager = RentaZo.Common.RentaZoResourceManager;

namespace RentaZo.TranslationMemory.GUI.Management.Converters
{
    /// <summary>
    /// Internal, so these conversions can only be called from within this assembly.
    /// </summary>
    internal static class TmManagementDtoConverterExtensions
    {
		#region Responses

		public static ServerTmCreateInfoDto ToDto(this ServerTMCreateInfo createInfo)
		{
			return new ServerTmCreateInfoDto()
			{
				CreateInfo = createInfo.CreateInfo.ToDto(),
				IsAvailableOffline = createInfo.IsAvailableOffline,
				Permissions = (createInfo.Permissions as ObjectPermissionDetailsCollection)?.Select(p => p.ToDto()).ToArray()
			};
		}

		public static TmCreateInfoDto ToDto(this TMCreateInfo createInfo)
		{
			// Copies each setting one to one, except that the language pair is split into separate
			// source and target codes and the engine type goes through its own mapping.
			return new TmCreateInfoDto()
			{
				AllowMultipleTranslations = createInfo.AllowMultipleTranslations,
				AllowReverseLookup = createInfo.AllowReverseLookup,
				AuthorInfo = createInfo.AuthorInfo,
				ClientID = createInfo.ClientID,
				DefaultDomain = createInfo.DefaultDomain,
				DefaultSubject = createInfo.DefaultSubject,
				Description = createInfo.Description,
				Directory = createInfo.Directory,
				IceSpice = createInfo.IceSpice,
				IsReadOnly = createInfo.IsReadOnly,
				Name = createInfo.Name,
				ProjectID = createInfo.ProjectID,
                SourceLanguageCode = createInfo.LangCodePair.SourceLangCode,
                StoreDocumentName = createInfo.StoreDocumentName,
                StoreFullPath = createInfo.StoreFullPath,
                TargetLanguageCode = createInfo.LangCodePair.TargetLangCode,
				TmEngineType = createInfo.TMEngineType.ToDto(),
				UseContext = createInfo.UseContext
			};
		}

		public static TmEngineTypeDto ToDto(this TMEngineType type)
		{
			// Only the trigram and n-gram engines have DTO counterparts; any other value throws.
			switch (type)
			{
				case TMEngineType.TrigramBasedTmEngine: return TmEngineTypeDto.TrigramBasedTmEngine;
				case TMEngineType.NGramBasedTmEngine: return TmEngineTypeDto.NGramBasedTmEngine;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

        public static ObjectPermissionDetailsDto ToDto(this ObjectPermissionDetails opd)
        {
            return new ObjectPermissionDetailsDto
            {
                Description = opd.Description,
                ExpirationDate = opd.ExpirationDate,
                Id = opd.Id,
                Name = opd.Name,
                PermissionId = opd.PermissionId,
                Sid = opd.Sid.Guid,
                PcrEnum = opd.PCREnum.ToDto(),
                UserOrGroup = opd.UserOrGroup.ToDto()
            };
        }

        public static PcrEnumDto ToDto(this PCREnum pcr)
        {
            // Maps each of the ten listed PCREnum members to the PcrEnumDto member of the same
            // name; any value not listed throws.
            switch (pcr)
            {
                case PCREnum.AppDefaultPcr: return PcrEnumDto.AppDefaultPcr;
                case PCREnum.Settings: return PcrEnumDto.Settings;
                case PCREnum.Properties: return PcrEnumDto.Properties;
                case PCREnum.ChangeSettingsAndProperties: return PcrEnumDto.ChangeSettingsAndProperties;
                case PCREnum.Data: return PcrEnumDto.Data;
                case PCREnum.ChangeDataAndSettings: return PcrEnumDto.ChangeDataAndSettings;
                case PCREnum.ChangeDataAndProperties: return PcrEnumDto.ChangeDataAndProperties;
                case PCREnum.ChangeEverything: return PcrEnumDto.ChangeEverything;
                case PCREnum.ChangePermissions: return PcrEnumDto.ChangePermissions;
                case PCREnum.Owner: return PcrEnumDto.Owner;
                default: throw new ArgumentOutOfRangeException(nameof(pcr), pcr, null);
            }
        }

        /// <summary>
        /// Only Unknown, User and Group are mapped; any other member throws, so a new member needs its own
        /// case here.
        /// </summary>
        public static UserOrGroupDto ToDto(this UserOrGroup userOrGroup)
        {
            switch (userOrGroup)
            {
                case UserOrGroup.Unknown: return UserOrGroupDto.Unknown;
                case UserOrGroup.User: return UserOrGroupDto.User;
                case UserOrGroup.Group: return UserOrGroupDto.Group;
                default: throw new ArgumentOutOfRangeException(nameof(userOrGroup), userOrGroup, null);
            }
        }

        #endregion
    }
}
