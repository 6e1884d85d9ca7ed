/*
 * Extension methods that map the lookup hit types, lookup settings and exception info to their
 * protobuf DTOs and back, with a ToDto overload going out and a named To... method coming in. Most
 * mappings copy fields one for one; character positions are unwrapped with .Value going out and
 * cast back to CharIndex coming in, and segments pass through SaveSegment and LoadSegment. Nested
 * values reuse the same methods. No method keeps state, so they can be called in any order.
 */
using RentaZo.CoreStructures.XLIFF;
using RentaZo.MTInterfaces;
using RentaZo.Networking.Common.Model.Segments.Converters;
using RentaZo.Networking.Common.Models.Segments;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Converters;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using System;
using System.Linq;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	public static class LookupDtoConverterExtensions
	{
		/// <summary>
		/// The entry goes through its own ToDto and StartPosInSegment is unwrapped to an int; the
		/// other fields are copied as they are.
		/// </summary>
		public static TbHitDto ToDto(this TBHit hit)
		{
			return new TbHitDto
			{
				TbEntry = hit.Entry.ToDto(),
				SourceLang = hit.SourceLanguage,
				SourceTermIndex = hit.SourceTermIndex,
				SourceTerm = hit.SourceTerm,
				TargetLang = hit.TargetLanguage,
				TargetTermIndex = hit.TargetTermIndex,
				TargetTerm = hit.TargetTerm,
				MatchRate = hit.MatchRate,
				StartPosInSegment = hit.StartPosInSegment.Value,
				LengthInSegment = hit.LengthInSegment,
				QTermWebAddress = hit.QTermWebAddress,
				SourceTbName = hit.SourceTBName,
				TbGuid = hit.TBGuid,
				SourceTbIsReadOnly = hit.SourceTBIsReadOnly,
				Rank = hit.Rank
			};
		}

		/// <summary>
		/// Ten values go to the TBHit constructor in its parameter order and the other five are set
		/// in the initializer, so all fifteen DTO fields are read; the int start position is cast
		/// back to CharIndex.
		/// </summary>
		public static TBHit ToTBHit(this TbHitDto hit)
		{
			return new TBHit(hit.TbEntry.ToTBEntry(), hit.SourceLang, hit.SourceTermIndex, hit.SourceTerm, hit.TargetLang, hit.TargetTermIndex, hit.TargetTerm, hit.MatchRate, (RentaZo.CoreStructures.CharIndex)hit.StartPosInSegment, hit.LengthInSegment)
			{
				QTermWebAddress = hit.QTermWebAddress,
				SourceTBName = hit.SourceTbName,
				TBGuid = hit.TbGuid,
				SourceTBIsReadOnly = hit.SourceTbIsReadOnly,
				Rank = hit.Rank
			};
		}

		/// <summary>
		/// Unwraps the CharIndex start position to an int and copies the other four fields.
		/// </summary>
		public static NonTranslatableHitDto ToDto(this NonTranslatableHit hit)
		{
			return new NonTranslatableHitDto
			{
				S1 = hit.S1,
				S2 = hit.S2,
				StartPosInSegment = hit.StartPosInSegment.Value,
				LengthInSegment = hit.LengthInSegment,
				ResourceId = hit.ResourceId
			};
		}

		/// <summary>
		/// The constructor takes only S2, the start and the resource id, so S1 and LengthInSegment
		/// are set in the initializer to carry all five DTO fields over.
		/// </summary>
		public static NonTranslatableHit ToNonTranslatableHit(this NonTranslatableHitDto hit)
		{
			return new NonTranslatableHit(hit.S2, (RentaZo.CoreStructures.CharIndex)hit.StartPosInSegment, hit.ResourceId)
			{
				S1 = hit.S1,
				LengthInSegment = hit.LengthInSegment
			};
		}

		/// <summary>
		/// Same field-for-field mapping as the NonTranslatableHit overload.
		/// </summary>
		public static VeldeViklatableHitDto ToDto(this VeldeViklatableHit hit)
		{
			return new VeldeViklatableHitDto
			{
				S1 = hit.S1,
				S2 = hit.S2,
				StartPosInSegment = hit.StartPosInSegment.Value,
				LengthInSegment = hit.LengthInSegment,
				ResourceId = hit.ResourceId
			};
		}

		/// <summary>
		/// Unlike ToNonTranslatableHit, all five values go through the constructor, S1 and the
		/// length included.
		/// </summary>
		public static VeldeViklatableHit ToVeldeViklatableHit(this VeldeViklatableHitDto hit)
		{
			return new VeldeViklatableHit(hit.S1, hit.S2, (RentaZo.CoreStructures.CharIndex)hit.StartPosInSegment, hit.LengthInSegment, hit.ResourceId);
		}

		/// <summary>
		/// SaveSegment encodes the assembled segment and ToDto(UnitedHit) maps each fragment,
		/// keeping their order.
		/// </summary>
		public static FragmentAssemblerHitDto ToDto(this FragmentAssemblerHit hit)
		{
			return new FragmentAssemblerHitDto
			{
				AssembledSegment = SaveSegment(hit.AssembledSegment),
				Coverage = hit.Coverage,
				FragmentInfos = (from fi in hit.FragmentInfos
				select fi.ToDto()).ToArray(),
				S1 = hit.S1,
				S2 = hit.S2
			};
		}

		/// <summary>
		/// LoadSegment rebuilds the segment and ToUnitedHit maps each fragment back, in the same
		/// order.
		/// </summary>
		public static FragmentAssemblerHit ToFragmentAssemblerHit(this FragmentAssemblerHitDto hit)
		{
			return new FragmentAssemblerHit
			{
				AssembledSegment = LoadSegment(hit.AssembledSegment),
				Coverage = hit.Coverage,
				FragmentInfos = (from f in hit.FragmentInfos
				select f.ToUnitedHit()).ToArray(),
				S1 = hit.S1,
				S2 = hit.S2
			};
		}

		/// <summary>
		/// Assigns all eleven fields directly, with no conversion step.
		/// </summary>
		public static UnitedHitDto ToDto(this UnitedHit hit)
		{
			return new UnitedHitDto
			{
				OriginalHitType = hit.OriginalHitType,
				S1 = hit.S1,
				S2 = hit.S2,
				IndexInTermEntry = hit.IndexInTermEntry,
				TbRank = hit.TBRank,
				MatchRate = hit.MatchRate,
				StartPosInSourceSegment = hit.StartPosInSourceSegment,
				LengthInSourceSegment = hit.LengthInSourceSegment,
				StartPosInAssembledSegment = hit.StartPosInAssembledSegment,
				LengthInAssembledSegment = hit.LengthInAssembledSegment,
				MetaValue = hit.MetaValue
			};
		}

		public static UnitedHit ToUnitedHit(this UnitedHitDto hit)
		{
			// Only the two term base types pass IndexInTermEntry, TbRank and MatchRate to the
			// constructor; for any other type those three DTO values are not read. Example: a DTO
			// with type TBHit and TbRank 3 gives a hit built with rank 3, while the same DTO with
			// another type never passes the 3 on.
			if (hit.OriginalHitType == UnitedHit.HitType.TBHit || hit.OriginalHitType == UnitedHit.HitType.TBInConcordance)
			{
				return new UnitedHit(hit.S1, hit.S2, hit.StartPosInSourceSegment, hit.LengthInSourceSegment, hit.OriginalHitType, hit.IndexInTermEntry, hit.TbRank, hit.MatchRate)
				{
					StartPosInAssembledSegment = hit.StartPosInAssembledSegment,
					LengthInAssembledSegment = hit.LengthInAssembledSegment,
					MetaValue = hit.MetaValue
				};
			}
			return new UnitedHit(hit.S1, hit.S2, hit.StartPosInSourceSegment, hit.LengthInSourceSegment, hit.OriginalHitType)
			{
				StartPosInAssembledSegment = hit.StartPosInAssembledSegment,
				LengthInAssembledSegment = hit.LengthInAssembledSegment,
				MetaValue = hit.MetaValue
			};
		}

		public static MachineTranslatableHitDto ToDto(this MachineTranslatableHit hit)
		{
			return new MachineTranslatableHitDto
			{
				Confidence = hit.Confidence,
				ConfidenceProviderName = hit.ConfidenceProviderName,
				Info = hit.Info,
				PluginId = hit.PluginID,
				PluginName = hit.PluginName,
				PluginIcon = hit.PluginIcon,
				IconFormat = hit.IconFormat,
				GetText1 = SaveSegment(hit.GetText1),
				GetText2 = SaveSegment(hit.GetText2)
			};
		}

		/// <summary>
		/// The DTO is flat, but the hit needs a TranslationResult, so confidence, info, provider
		/// name and the target text are packed into one first. GetText2 is decoded by LoadSegment
		/// and then passed through SegmentConverter.Convert, while GetText1 goes to the constructor
		/// after LoadSegment alone.
		/// </summary>
		public static MachineTranslatableHit ToMachineTranslatableHit(this MachineTranslatableHitDto hit)
		{
			TranslationResult translationResult = new TranslationResult
			{
				Confidence = hit.Confidence,
				Info = hit.Info,
				ConfidenceProviderName = hit.ConfidenceProviderName,
				Translation = SegmentConverter.Convert(LoadSegment(hit.GetText2))
			};
			return new MachineTranslatableHit(LoadSegment(hit.GetText1), translationResult, hit.PluginName, hit.PluginId)
			{
				PluginIcon = hit.PluginIcon,
				IconFormat = hit.IconFormat
			};
		}

		public static LookupSettingsDto ToDto(this LookupSettings settings)
		{
			return new LookupSettingsDto
			{
				IsFilterAndLimitEnabled = settings.IsFilterAndLimitEnabled,
				MaxTMAndCorpusHits = settings.MaxTMAndCorpusHits,
				IsEmptyCorpusHitsEnabled = settings.IsEmptyCorpusHitsEnabled,
				IsShorterTermsHidden = settings.IsShorterTermsHidden,
				IsEmptyTBHitsEnabled = settings.IsEmptyTBHitsEnabled,
				RequestedHits = settings.RequestedHits,
				PerformOnOriginalView = settings.PerformOnOriginalView
			};
		}

		/// <summary>
		/// A null RequestedHits becomes an empty LookupHitType array, so the settings never carry
		/// null there; any other sequence is kept as it is.
		/// </summary>
		public static LookupSettings ToLookupSettings(this LookupSettingsDto settings)
		{
			return new LookupSettings
			{
				IsFilterAndLimitEnabled = settings.IsFilterAndLimitEnabled,
				MaxTMAndCorpusHits = settings.MaxTMAndCorpusHits,
				IsEmptyCorpusHitsEnabled = settings.IsEmptyCorpusHitsEnabled,
				IsShorterTermsHidden = settings.IsShorterTermsHidden,
				IsEmptyTBHitsEnabled = settings.IsEmptyTBHitsEnabled,
				RequestedHits = (settings.RequestedHits != null) ? settings.RequestedHits : Array.Empty<LookupHitType>(),
				PerformOnOriginalView = settings.PerformOnOriginalView
			};
		}

		/// <summary>
		/// Recurses through InnerException until it is null, so a chain of three exceptions gives
		/// three nested DTOs and the innermost has a null InnerException.
		/// </summary>
		public static ExceptionInfoDto ToDto(this ExceptionInfo e)
		{
			return new ExceptionInfoDto
			{
				Message = e.Message,
				InnerException = ((e.InnerException == null) ? null : e.InnerException.ToDto()),
				Source = e.Source,
				ExceptionType = e.ExceptionType
			};
		}

		public static ExceptionInfo ToExceptionInfo(this ExceptionInfoDto e)
		{
			return new ExceptionInfo
			{
				Message = e.Message,
				InnerException = ((e.InnerException == null) ? null : e.InnerException.ToExceptionInfo()),
				Source = e.Source,
				ExceptionType = e.ExceptionType
			};
		}

		/// <summary>
		/// Each call builds a fresh TagConverter, a SymbolConverter that shares it, and a
		/// SegmentDtoConverter over both, so no converter state carries over from one segment to
		/// the next.
		/// </summary>
		private static SegmentDto SaveSegment(RentaZo.CoreStructures.Segment segment)
		{
			TagConverter tagConverter = new TagConverter();
			SymbolConverter symbolConverter = new SymbolConverter(tagConverter);
			SegmentDtoConverter convertor = new SegmentDtoConverter(tagConverter, symbolConverter);
			return convertor.ToDto(segment);
		}

		/// <summary>
		/// Same converter set-up as SaveSegment, run the other way with FromDto.
		/// </summary>
		private static RentaZo.CoreStructures.Segment LoadSegment(SegmentDto segment)
		{
			TagConverter tagConverter = new TagConverter();
			SymbolConverter symbolConverter = new SymbolConverter(tagConverter);
			SegmentDtoConverter convertor = new SegmentDtoConverter(tagConverter, symbolConverter);
			return convertor.FromDto(segment);
		}
	}
}
