/*
 * Maps a server Muse create request to its DTO and back. ToDto and ToModel return null for null
 * input, and a null CreateInfo or LangCodePair stays null. Permissions pass through the security
 * mappers' ToDto and ToModel. Base HrCreateInfo fields are read and written through a variable
 * typed as HrCreateInfo.
 */
using System.Runtime.CompilerServices;
using RentaZo.Networking.Common.HeavyResources.Muse.Models;
using RentaZo.Networking.Common.Security.Mappers;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.Server;
using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.Networking.Common.HeavyResources.Muse.Mappers;

public static class ServerMuseCreateInfoMapper
{
	public static ServerMuseCreateInfoDto? ToDto(this ServerMuseCreateInfo? model)
	{
		if (model is null) return null;

		// Permissions are mapped even when CreateInfo is null.
		return new ServerMuseCreateInfoDto
		{
			CreateInfo = model.CreateInfo is not null ? MapToMuseCreateInfoDto(model.CreateInfo) : null,
			Permissions = model.Permissions.ToDto()
		};
	}

	public static ServerMuseCreateInfo? ToModel(this ServerMuseCreateInfoDto? dto)
	{
		if (dto == null) return null;
		
		return new ServerMuseCreateInfo(
			createInfo: dto.CreateInfo is not null ? MapToMuseCreateInfo(dto.CreateInfo) : null,
			permissions: dto.Permissions.ToModel()
		);
	}


	private static MuseCreateInfoDto MapToMuseCreateInfoDto(MuseCreateInfo source)
	{
		// Every base field is read through the HrCreateInfo view, so MapToMuseCreateInfo can
		// restore all of them.
		HrCreateInfo baseInfo = source;

		return new MuseCreateInfoDto
		{
			LangCodePair = source.LangCodePair is not null ? MapToLangCodePairDto(source.LangCodePair) : null,
			Directory = baseInfo.Directory,
			Name = baseInfo.Name,
			AuthorInfo = baseInfo.AuthorInfo,
			Description = baseInfo.Description,
			ClientID = baseInfo.ClientID,
			ProjectID = baseInfo.ProjectID,
			DefaultDomain = baseInfo.DefaultDomain,
			DefaultSubject = baseInfo.DefaultSubject,
			IsReadOnly = baseInfo.IsReadOnly
		};
	}

	private static MuseCreateInfo MapToMuseCreateInfo(MuseCreateInfoDto source)
	{
		// Arguments are positional, so their order must match the MuseCreateInfo constructor.
		// Directory and IsReadOnly are not constructor arguments, so they are set afterwards
		// through the base view.
		var result = new MuseCreateInfo(
			source.Name,
			source.Description,
			source.AuthorInfo,
			source.ClientID,
			source.ProjectID,
			source.DefaultDomain,
			source.DefaultSubject,
			source.LangCodePair is not null ? MapToLangCodePair(source.LangCodePair) : null
		);

		HrCreateInfo baseInfo = result;
		baseInfo.Directory = source.Directory;
		baseInfo.IsReadOnly = source.IsReadOnly;

		return result;
	}

	private static LangCodePairDto MapToLangCodePairDto(LangCodePair source)
	{
		return new LangCodePairDto
		{
			SourceLangCode = source.SourceLangCode,
			TargetLangCode = source.TargetLangCode
		};
	}

	private static LangCodePair MapToLangCodePair(LangCodePairDto source)
	{
		return new LangCodePair(source.SourceLangCode, source.TargetLangCode);
	}
}
