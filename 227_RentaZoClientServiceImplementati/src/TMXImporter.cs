/*
 * Imports a TMX file into a local translation memory. The base importer is given global info built
 * from the memory's info, the TMX path and a parser made by a static helper. Entries are written
 * through a build session opened on the wrapped memory object. The nested parser turns the
 * client's import options into TMX import settings: one source and one target language, formatting
 * and Trados handling, how unknown properties, picklist values and mistyped properties are
 * treated, and default property values.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using MImp = RentaZo.TranslationMemory.Import;

namespace RentaZo.ClientService.Implementation
{
	internal class TMXImporter : MImp.LocalTMImporterBase<INoGuiContext, NotResumableContext>
	{
		private readonly RentaZo.TMEngineWrapper.TranslationMemory tmObject;

		public TMXImporter(RentaZo.TMEngineWrapper.TranslationMemory tmObject, TMInfo tmInfo, string tmxFile, TMImportOptions options, string logFilePath)
			: base(TMGlobalInfo.CreateFromTMInfo(tmInfo, TMType.Local, ""), tmxFile, createTMXParser(tmInfo, tmxFile, options, logFilePath))
		{
			this.tmObject = tmObject;
		}

		/// <summary>
		/// Static because it is evaluated inside the base constructor call, before any field of
		/// this instance is set; the metadata scheme is read from the memory's directory.
		/// </summary>
		private static MImp.ITMParser createTMXParser(TMInfo tmInfo, string tmxFile, TMImportOptions options, string logFilePath)
		{
			return new TMXParser(options, logFilePath, TMGlobalInfo.CreateFromTMInfo(tmInfo, TMType.Local, ""), tmxFile, TMOperationsHelper.GetMetaScheme(tmInfo.Directory));
		}

		/// <summary>
		/// Each import writes through a session from the wrapped memory, tagged as a batch add
		/// import.
		/// </summary>
		protected override BuildSession CreateBuildSession()
		{
			return tmObject.GetBuildSession(LifecycleManagedResourceTag.TMBatchAddImport);
		}

		private class TMXParser : MImp.TMTmxParser
		{
			public TMXParser(TMImportOptions options, string logFilePath, TMGlobalInfo tmGlobalInfo, string tmxFile, TMMetaScheme tmScheme)
				: base(tmGlobalInfo, tmScheme, tmxFile, false)
			{

				SourceLang = new StringCollection {options.TMXSourceLanguageCode};
				TargetLang = new StringCollection {options.TMXTargetLanguageCode};
				this.logFilePath = logFilePath;

				// Default values become entry metadata; a null array yields empty metadata, so
				// DefinedProperties below can still be read.
				TMEntryMetadata customMetas = getDefaultMetas(options.DefaultValues, tmScheme);
				// Trados optimization is a single switch: when on, IntelligentTMMigrationTrados is
				// on and ImportRentaZoFormatting, ImportTuAsTags and CustomTags are off; when off,
				// the reverse. With DefaultsOverrideInput every property defined in the defaults
				// overrides the TMX value, otherwise the override list is empty.
				ImportSettings = new MImp.TMXImportSettings
									{
										ImportRentaZoFormatting = !options.TradosImportOptimization,
										ImportTuAsTags = !options.TradosImportOptimization,
										CustomTags = !options.TradosImportOptimization,
										IntelligentTMMigrationTrados = options.TradosImportOptimization,
										TMStorageBehavior =	TMStorageBehavior.CreateImport(
															getNewPropBehavior(options.UndefinedPropertyBehavior),
															getPickListBehavior(options.UndefinedPicklistValueBehavior),
															getBadPropBehavior(options.WrongTypeBehavior)),
										CustomPropertyValues = customMetas,
										OverridePropertiesInTMX = options.DefaultsOverrideInput ? customMetas.DefinedProperties.ToList() : new System.Collections.Generic.List<string>()
									};
			}

			private static TMEntryMetadata getDefaultMetas(TMMetaValue[] metas, TMMetaScheme tmScheme)
			{
				if (metas == null)
					return new TMEntryMetadata();
				return TMHandler.GetCustomMetas(metas, tmScheme);
			}

			/// <summary>
			/// Each of these mappers throws NotSupportedException for any option value it has no
			/// case for.
			/// </summary>
			private TMBadPropertyTypeBehavior getBadPropBehavior(TMImportWrongTypeBehavior behavior)
			{
				switch (behavior)
				{
					case TMImportWrongTypeBehavior.IgnoreProperty:
						return TMBadPropertyTypeBehavior.IgnoreProperty;
					case TMImportWrongTypeBehavior.SkipTranslationUnit:
						return TMBadPropertyTypeBehavior.SkipTU;
					default:
						throw new NotSupportedException();
				}
			}

			private TMNewPickListValueBehavior getPickListBehavior(TMImportCustomFieldBehavior behavior)
			{
				switch (behavior)
				{
					case TMImportCustomFieldBehavior.ExpandScheme:
						return TMNewPickListValueBehavior.ExpandDefinition;
					case TMImportCustomFieldBehavior.SkipTranslationUnit:
						return TMNewPickListValueBehavior.SkipTU;
					case TMImportCustomFieldBehavior.IgnoreProperty:
						return TMNewPickListValueBehavior.IgnoreProperty;
					default:
						throw new NotSupportedException();
				}
			}

			private TMNewPropertyBehavior getNewPropBehavior(TMImportCustomFieldBehavior behavior)
			{
				switch (behavior)
				{
					case TMImportCustomFieldBehavior.IgnoreProperty:
						return TMNewPropertyBehavior.IgnoreProperty;
					case TMImportCustomFieldBehavior.ExpandScheme:
						return TMNewPropertyBehavior.ExpandDefinition;
					case TMImportCustomFieldBehavior.SkipTranslationUnit:
						return TMNewPropertyBehavior.SkipTU;
					default:
						throw new NotSupportedException();
				}
			}
		}
	}
}
