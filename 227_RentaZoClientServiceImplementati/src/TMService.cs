/*
 * Carries out translation-memory operations on a TM identified by its folder path, behind two
 * interfaces. Each ITMServiceScripting member passes a lambda that calls the matching public
 * ITMService method to Helper.ExecRetValWrap, so scripting callers get a RetVal while direct
 * callers get exceptions. The public methods validate their arguments, read the TM's current info
 * through TMOperationsHelper.GetInfoFromEngineBasedOnDir and then either call TMOperationsHelper
 * directly or open the TM with TMHandler. In the second case they hand the engine object to a
 * repair controller, exporter or importer inside nested using blocks. Two private switches
 * translate optimization preferences between the client-service enum and the
 * TranslationMemory.Common enum.
 */
using System;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
// using RentaZo.TMEngineWrapper.Exceptions; (in no part: its TMException is 078's RentaZo.TMEngineWrapper one)
// using RentaZo.TranslationMemory.Service; (in no part)
using System.IO;
// using RentaZo.ClientService.Model; (in no part: the service interfaces and structures are 226's RentaZo.ClientService)

namespace RentaZo.ClientService.Implementation
{
	partial class TMService
	{
		#region ITMServiceScripting implementation
		RetVal ITMServiceScripting.CreateTM(string tmFolder, TMInfoFixed fixedInfo, TMInfoMutable mutableInfo)
		{
			// CreateTM returns void, so the Action overload is used and the RetVal reports only
			// success or the error.
			return Helper.ExecRetValWrap(() => CreateTM(tmFolder, fixedInfo, mutableInfo));
		}


		RetVal ITMServiceScripting.DeleteTM(string tmFolder)
		{
			return Helper.ExecRetValWrap(() => DeleteTM(tmFolder));
		}


		RetVal ITMServiceScripting.RepairTM(string tmFolder, string tmxFileName)
		{
			return Helper.ExecRetValWrap(() => RepairTM(tmFolder, tmxFileName));
		}


		RetVal ITMServiceScripting.GetProperties(string tmFolder)
		{
			// GetProperties returns a value, so the Func<object> overload stores the TMInfoAll in
			// ResultData.
			return Helper.ExecRetValWrap(() => GetProperties(tmFolder));
		}


		RetVal ITMServiceScripting.ChangeProperties(string tmFolder, TMInfoMutable newProperties)
		{
			return Helper.ExecRetValWrap(() => ChangeProperties(tmFolder, newProperties));
		}


		RetVal ITMServiceScripting.GetMetaScheme(string tmFolder)
		{
			// The scheme XML string returned by GetMetaScheme ends up in ResultData.
			return Helper.ExecRetValWrap(() => GetMetaScheme(tmFolder));
		}


		RetVal ITMServiceScripting.ExtendMetaScheme(string tmFolder, string metaSchemeXml)
		{
			return Helper.ExecRetValWrap(() => ExtendMetaScheme(tmFolder, metaSchemeXml));
		}


		RetVal ITMServiceScripting.ExportToTMX(string tmFolder, string tmxFileName)
		{
			return Helper.ExecRetValWrap(() => ExportToTMX(tmFolder, tmxFileName));
		}

		RetVal ITMServiceScripting.ImportFromTMX(string tmFolder, string tmxFileName, TMImportOptionsScripting importOptions, string logFileName)
		{
			// The scripting options are copied field by field into a TMImportOptions.
			// DefaultValues is converted from object[] with a null array allowed, but a null
			// element or a non-TMMetaValue element throws ArgumentException. The copy runs inside
			// the lambda, so such errors, or a null importOptions, come back as a failed RetVal
			// rather than an exception.
			return Helper.ExecRetValWrap(() => ImportFromTMX(tmFolder, tmxFileName, new TMImportOptions()
			{
				DefaultsOverrideInput = importOptions.DefaultsOverrideInput,
				TMXSourceLanguageCode = importOptions.TMXSourceLanguageCode,
				TMXTargetLanguageCode = importOptions.TMXTargetLanguageCode,
				TradosImportOptimization = importOptions.TradosImportOptimization,
				UndefinedPicklistValueBehavior = importOptions.UndefinedPicklistValueBehavior,
				UndefinedPropertyBehavior = importOptions.UndefinedPropertyBehavior,
				WrongTypeBehavior = importOptions.WrongTypeBehavior,
				DefaultValues = importOptions.DefaultValues.ConvertArrayToType<TMMetaValue>("importOptions.DefaultValues", true)
			}, logFileName));
		}
		#endregion

		#region ITMService implementation
		/// <summary>
		/// Requires three non-null arguments and a tmFolder that does not yet exist. The name and
		/// both language codes in fixedInfo must be non-empty, while the description, client and
		/// other mutable fields may be null or empty.
		/// </summary>
		public void CreateTM(string tmFolder, TMInfoFixed fixedInfo, TMInfoMutable mutableInfo)
		{
			if (tmFolder == null) throw new ArgumentNullException("tmFolder");
			if (fixedInfo == null) throw new ArgumentNullException("fixedInfo");
			if (mutableInfo == null) throw new ArgumentNullException("mutableInfo");
			if (Directory.Exists(tmFolder)) throw new ArgumentException("tmFolder already exists");

			if (string.IsNullOrEmpty(fixedInfo.Name)) throw new ArgumentException("fixedInfo.Name");
			if (string.IsNullOrEmpty(fixedInfo.SourceLangCode)) throw new ArgumentException("fixedInfo.SourceLangCode");
			if (string.IsNullOrEmpty(fixedInfo.TargetLangCode)) throw new ArgumentException("fixedInfo.TargetLangCode");

			TMCreateInfo createInfo = new TMCreateInfo(tmFolder, fixedInfo.Name, mutableInfo.Description, fixedInfo.CreatingUser,
				mutableInfo.Client, mutableInfo.Project, mutableInfo.Domain, mutableInfo.Subject, mutableInfo.ReadOnly, new Bridarix.Utils.LangCodePair(fixedInfo.SourceLangCode, fixedInfo.TargetLangCode),
				fixedInfo.UseContext, fixedInfo.IceSpice, fixedInfo.AllowReverseLookup, fixedInfo.AllowMultipleTranslations, mutableInfo.StoreDocumentName, getTranslationMemoryOptimizationPreference(mutableInfo.OptimizationPreference));

			// Only the parent directory of tmFolder is created here, and any missing ancestors are
			// created with it. For a root path, GetDirectoryName returns null and CreateDirectory
			// throws.
			Directory.CreateDirectory(Path.GetDirectoryName(tmFolder));
			TMOperationsHelper.Create(createInfo);
		}

		public void DeleteTM(string tmFolder)
		{
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			TMInfo info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);
			// The engine-side GUID read from the folder is passed together with the folder path to
			// identify the TM being deleted.
			TMOperationsHelper.Delete(info.Guid, tmFolder, true);
		}


		public void RepairTM(string tmFolder, string tmxFileName)
		{
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			if (string.IsNullOrEmpty(tmxFileName)) throw new ArgumentNullException("tmxFileName");

			// This info is read before the TM is opened. The repair controller uses its engine
			// type and name.
			var info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);

			using (var handler = new TMHandler())
			{
				var tm = handler.Open(tmFolder, null);
				var engTM = tm.TMObject;

				using (var controller = new TMRepairController(info.TMEngineType, info.Name, engTM))
				{
					controller.TmxDumpFileName = tmxFileName;
					// The memory is dumped to tmxFileName before it is reindexed, so the entries
					// are written out before the index is rebuilt.
					controller.DumpMemory();
					controller.ReindexMemory();
				}

			}
			// The info is read again after the handler and controller are disposed, because the
			// copy taken earlier reflects the state before the repair. If the TM is still not
			// intact, a plain Exception is thrown.
			info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);
			if (!info.IsIntact) throw new Exception("Repair was unsuccessfull.");
		}


		/// <summary>
		/// Splits the engine's TMInfo into the three parts of TMInfoAll: fixed creation settings,
		/// editable settings and engine facts such as the GUID, entry count and intact flag. An
		/// optimization preference outside the four known values throws ArgumentException.
		/// </summary>
		public TMInfoAll GetProperties(string tmFolder)
		{
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			var info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);

			TMInfoMutable mutable = new TMInfoMutable()
			{
				Domain = info.DefaultDomain,
				Project = info.ProjectID,
				Subject = info.DefaultSubject,
				Client = info.ClientID,
				Description = info.Description,
				OptimizationPreference = getClientServiceOptimizationPreference(info.OptimizationPreference),
				ReadOnly = info.IsReadOnly,
				StoreDocumentName = info.StoreDocumentName
			};

			TMInfoFixed fixedInfo = new TMInfoFixed()
			{
				Name = info.Name,
				CreatingUser = info.AuthorInfo,
				SourceLangCode = info.LangCodePair.SourceLangCode,
				TargetLangCode = info.LangCodePair.TargetLangCode,
				UseContext = info.UseContext,
				IceSpice = info.IceSpice,
				AllowMultipleTranslations = info.AllowMultipleTranslations,
				AllowReverseLookup = info.AllowReverseLookup
			};

			TMInfoEngine engineInfo = new TMInfoEngine()
			{
				Guid = info.Guid,
				EntryNumber = info.EntryNumber,
				Intact = info.IsIntact,
			};

			return new TMInfoAll(fixedInfo, mutable, engineInfo);
		}


		public void ChangeProperties(string tmFolder, TMInfoMutable newProperties)
		{
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			if (newProperties == null) throw new ArgumentNullException("newProperties");
			var info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);

			// Only the editable fields come from the caller. StoreFullPath and TMEngineType are
			// taken from the TM's current info, and the first constructor argument is passed as
			// null.
			TMUpdateInfo updateInfo = new TMUpdateInfo(null, newProperties.Description, newProperties.Client, newProperties.Project, newProperties.Domain,
				newProperties.Subject, newProperties.ReadOnly, getTranslationMemoryOptimizationPreference(newProperties.OptimizationPreference), newProperties.StoreDocumentName, info.StoreFullPath, info.TMEngineType);

			TMOperationsHelper.UpdateInfo(tmFolder, updateInfo);

		}

		/// <summary>
		/// Maps each of the four engine values to the client-service value of the same name. Any
		/// other value throws ArgumentException.
		/// </summary>
		private TMOptimizationPreference getClientServiceOptimizationPreference(TranslationMemory.Common.TMOptimizationPreference optPref)
		{
			switch (optPref)
			{
				case TranslationMemory.Common.TMOptimizationPreference.Big: return TMOptimizationPreference.Big;
				case TranslationMemory.Common.TMOptimizationPreference.FastEditing: return TMOptimizationPreference.FastEditing;
				case TranslationMemory.Common.TMOptimizationPreference.FastLookup: return TMOptimizationPreference.FastLookup;
				case TranslationMemory.Common.TMOptimizationPreference.Normal: return TMOptimizationPreference.Normal;
				default: throw new ArgumentException("Unkonwn TMOptimizationPreference");
			}
		}
		/// <summary>
		/// Inverse of the mapping above, used when creating a TM and when changing its properties.
		/// The same four names are accepted and anything else throws.
		/// </summary>
		private TranslationMemory.Common.TMOptimizationPreference getTranslationMemoryOptimizationPreference(TMOptimizationPreference optPref)
		{
			switch (optPref)
			{
				case TMOptimizationPreference.Big: return TranslationMemory.Common.TMOptimizationPreference.Big;
				case TMOptimizationPreference.FastEditing: return TranslationMemory.Common.TMOptimizationPreference.FastEditing;
				case TMOptimizationPreference.FastLookup: return TranslationMemory.Common.TMOptimizationPreference.FastLookup;
				case TMOptimizationPreference.Normal: return TranslationMemory.Common.TMOptimizationPreference.Normal;
				default: throw new ArgumentException("Unkonwn TMOptimizationPreference");
			}
		}

		public string GetMetaScheme(string tmFolder)
		{
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			TMInfo info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);
			TMMetaScheme scheme = TMOperationsHelper.GetMetaScheme(tmFolder);
			// The scheme is serialized through an XmlWriter into an in-memory StringWriter.
			using (StringWriter strWriter = new StringWriter())
			{
				using (var xwriter = System.Xml.XmlWriter.Create(strWriter))
				{
					scheme.WriteXml(xwriter);
				}
				// The inner XmlWriter is disposed first, which flushes its output, so ToString
				// sees the complete XML.
				return strWriter.ToString();
			}

		}


		public void ExtendMetaScheme(string tmFolder, string metaSchemeXml)
		{
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			if (string.IsNullOrEmpty(metaSchemeXml)) throw new ArgumentNullException("metaSchemeXml");

			TMInfo info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);


			// The caller's XML is parsed into a fresh TMMetaScheme, and malformed XML throws from
			// the reader. The scheme is then passed with the engine type, name and folder taken
			// from the TM's current info.
			TMMetaScheme scheme = new TMMetaScheme();
			using (StringReader strReader = new StringReader(metaSchemeXml))
			using (var xreader = System.Xml.XmlReader.Create(strReader))
			{
				scheme.ReadXml(xreader);
			}
			TMOperationsHelper.SetMetaScheme(info.TMEngineType, info.Name, tmFolder, scheme);
		}


		public void ExportToTMX(string tmFolder, string tmxFileName)
		{
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			if (string.IsNullOrEmpty(tmxFileName)) throw new ArgumentNullException("tmxFileName");

			TMInfo info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);

			// The TM is opened for the export and stays open until the exporter, then the handler,
			// is disposed. The exporter receives the engine object, the info and the target file
			// name.
			using (var handler = new TMHandler())
			{
				var tm = handler.Open(tmFolder, null);
				var engTM = tm.TMObject;
				using (var exporter = new TMXExporter(engTM, info, tmxFileName))
				{
					exporter.DoJob();
				}
			}
		}


		public void ImportFromTMX(string tmFolder, string tmxFileName, TMImportOptions importOptions, string logFileName)
		{
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			if (string.IsNullOrEmpty(tmxFileName)) throw new ArgumentNullException("tmxFileName");
			if (!File.Exists(tmxFileName)) throw new FileNotFoundException("Specified TMX file not found.", tmxFileName);
			if (string.IsNullOrEmpty(tmFolder)) throw new ArgumentNullException("tmFolder");
			if (string.IsNullOrEmpty(logFileName)) throw new ArgumentNullException("logFileName");
			// A null importOptions causes a NullReferenceException here, not an
			// ArgumentNullException. The language codes must be non-empty before anything is read
			// from the TM.
			if (string.IsNullOrEmpty(importOptions.TMXSourceLanguageCode)) throw new ArgumentException("TMX source language not specified.");
			if (string.IsNullOrEmpty(importOptions.TMXTargetLanguageCode)) throw new ArgumentException("TMX target language not specified.");

			TMInfo info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmFolder, true);

			if (importOptions.DefaultValues != null)
			{
				// Runs only when default values were supplied, checking them against the TM's
				// current meta scheme before the TM is opened for import.
				TMHandler.GetCustomMetas(importOptions.DefaultValues, TMOperationsHelper.GetMetaScheme(tmFolder));
			}

			using (var handler = new TMHandler())
			{
				var tm = handler.Open(tmFolder, null);
				var engTM = tm.TMObject;

				// The importer receives the engine object, the TM info, the options and the log
				// file name, and does all its work in DoJob while the TM is held open.
				using (TMXImporter importer = new TMXImporter(engTM, info, tmxFileName, importOptions, logFileName))
				{
					importer.DoJob();
				}
			}
		}





		#endregion
	}
}
