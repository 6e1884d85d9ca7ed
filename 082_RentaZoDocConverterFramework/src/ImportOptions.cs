using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Options that pertain to single document import. This one is sent to us (the doc conv framework)
	/// from rentaZo, and we have the opportunity to change it, when saving imports to the repository, so to 
	/// reflect info about the import.
	/// </summary>
	public class ImportOptions
	{
		/// <summary>
		/// When only targets are given, they also become the possible targets, so the subset check
		/// passes. Both may be null.
		/// </summary>
		public ImportOptions(string originalPath, string originalFileRelativePath, IEnumerable<string> targetLangCodes, IEnumerable<string> possibleTargetLangCodes = null)
		{
			this.OriginalPath = originalPath;
			this.DocumentName = Path.GetFileName(originalPath);
			// A null relative path falls back to the bare file name.
			this.RelativePath = originalFileRelativePath ?? Path.GetFileName(originalPath);
			this.Skip = false;
			if (targetLangCodes != null && possibleTargetLangCodes == null)
			{
				possibleTargetLangCodes = targetLangCodes;
			}
			this.SetTargetLanguages(possibleTargetLangCodes == null ? null : possibleTargetLangCodes, targetLangCodes);
		}

		/// <summary>
		/// Passes originalPath as the relative path too, so RelativePath holds the full path here.
		/// </summary>
		public ImportOptions(string originalPath, string targetLangCode)
			: this(originalPath, originalPath, new string[] { targetLangCode })
		{
		}

		public ImportOptions(string originalPath, string originalFileRelativePath, string targetLangCode)
			: this(originalPath, originalFileRelativePath, new string[] { targetLangCode })
		{
		}

		/// <summary>
		/// Path of original file, in local file system. Absolute. Cannot modify
		/// </summary>
		public string OriginalPath { get; private set; }

		/// <summary>
		/// Path of original file, relative to root of 'project' (folder that contains all imported files). Cannot modify
		/// </summary>
		public string RelativePath { get; private set; }

		/// <summary>
		/// Extension of the original file
		/// </summary>
		public string FileExtension
		{
			get { return Path.GetExtension(this.OriginalPath); }
		}

		/// <summary>
		/// Should we or did we create preview?
		/// </summary>
		public bool CreatePreview { get; set; }

		/// <summary>
		/// Should we or did we import OLE objects?
		/// </summary>
		public bool ImportEmbeddedObjects { get; set; }
		/// <summary>
		/// Should we or did we import images?
		/// </summary>
		public bool ImportEmbeddedImages { get; set; }

		/// <summary>
		/// Known only in rentaZo version 4.5 and higher. In 4.4 we have to
		/// ignore it, because there was no place in the tables to store row spans.
		/// </summary>
		public bool CanEmitBreakingWS { get; set; }

		/// <summary>
		/// Document name, without paths and all. For display purposes
		/// </summary>
		public string DocumentName { get; set; }

		/// <summary>
		/// Document name with relative paths. For display purposes
		/// </summary>
		public string DocumentRelativePath { get; set; }

		/// <summary>
		/// Gets the language(s) we want to translate to, i.e. which languages should be in the imported
		/// document. Typically, if more than one languages are here, then the imported document will be
		/// in a bilingual format, and not exactly in the original format anymore.
		/// </summary>
		public List<string> TargetLangCodes
		{
			get { return this.targetLangCodes; }
			// Stores the given list itself, not a copy, then validates it. It throws
			// ApplicationException if a non-null list contains a code outside PossibleTargetLangs,
			// or if the possibles are null; the invalid list stays assigned when it throws.
			set { this.targetLangCodes = value; AssertTargetLangCodesSubsetOfPossibleTargetLangs(); }
		}

		/// <summary>
		/// Usually the same as TargetLangCodes. It is a subset, if and only if due to
		/// a template the target lang codes were limited or changed to non-original values
		/// </summary>
		public ReadOnlyCollection<string> PossibleTargetLangs
		{
			get { return this.possibleTargetLangs; }
		}

		/// <summary>
		/// Both sequences are copied. The possible targets are set first so the check runs against
		/// the new pair.
		/// </summary>
		public void SetTargetLanguages(IEnumerable<string> newPossiblerTargetLanguages, IEnumerable<string> newTargetLanguages)
		{
			this.possibleTargetLangs = newPossiblerTargetLanguages == null ? null :
				new ReadOnlyCollection<string>(new List<string>(newPossiblerTargetLanguages));
			this.targetLangCodes = newTargetLanguages == null ? null : new List<string>(newTargetLanguages);
			AssertTargetLangCodesSubsetOfPossibleTargetLangs();
		}

		private void AssertTargetLangCodesSubsetOfPossibleTargetLangs()
		{
			bool targetLangSubsetOfPossiblesCheck;

			// A null target list is always accepted; a non-null one needs a non-null possible list
			// that contains every code.
			if (this.targetLangCodes == null)
			{
				targetLangSubsetOfPossiblesCheck = true;
			}
			else if (this.possibleTargetLangs == null)
			{
				targetLangSubsetOfPossiblesCheck = false;
			}
			else
			{
				targetLangSubsetOfPossiblesCheck = true;
				foreach (string l in this.targetLangCodes)
				{
					if (!this.possibleTargetLangs.Contains(l))
					{
						targetLangSubsetOfPossiblesCheck = false;
						break;
					}
				}
			}
			if (!targetLangSubsetOfPossiblesCheck)
			{
				throw new ApplicationException("The target language list is not a subset of the possible target language list!");
			}
		}

		public enum BilingualFormats
		{
			No = 0, // No bilingual format for output
			XLIFF = 1, // XLIFF 1.2
			TableRTF = 2, //RTF with bilingual table. Single or multi target lang format.
			BilingRTF = 3, //Simple bilingual RTF format.
			LegacyMbd = 4 //Old TMX-like output format, only used in BackTrans imports
		}

		public BilingualFormats BilingualFormat { get; set; }

		/// <summary>
		/// If it is sure that an import wants to produce a bilingual output, it can
		/// set this object to reflect the document birth ID. It means two things:
		///  - the birth ID will NOT be generated, but set to this value.
		///  - no edited other format mirrors are created
		/// </summary>
		public Guid? ParsedDocumentBirthId { get; set; }

		/// <summary>
		/// For the native export in the XLIFF (and maybe later in other bilingual formats)
		/// it is crucial to know the version of rentaZo that makes the export. In such a case,
		/// the framework detects this version and sets it through this property.
		/// 
		/// If you don't export native files, the value won't be set. Be sure to fall back to
		/// a value if it isn't set!
		/// </summary>
		public RentaZoVersion CreatorRentaZoVersion { get; set; }

		/// <summary>
		/// If we do not set this, it means that the default config was used for the document parse
		/// </summary>
		public DocumentConverterConfigurationBase ImportConfig { get; set; }

		/// <summary>
		/// How to store in the repository the import time. Usually, this will be set by the framework
		/// to Now, but in some cases (like: it is a bug fix from a release) we set it to the old release
		/// date.
		/// </summary>
		public TimeStamp ImportTimeStampToStore { get; set; }
		public ReimportOptions ReimportOptions { get; set; }

		/// <summary>
		/// Metadata takes precedence. When metadata exists but is not Stored, the result is null
		/// even if ImportConfig has a name.
		/// </summary>
		public string FilterConfigName { get
			{
				if (ImportMetaData != null)
				{
					var metaData = ImportMetaData.Type;
					if (metaData == MetaDataType.Stored)
					{
						return ImportMetaData.Name;
					}
					return null;
				}
				else if (ImportConfig != null)
				{
					return ImportConfig.Name;
				}
				return null;
			}
		}

		public void SetImportConfigAndMetaData(DocumentConverterConfigurationBase filterConfiguration, ImportMetaData importMetaData, bool useDeepCopyForConfig = true)
		{
			// A null configuration clears the metadata as well, even if metadata was passed in.
			if (filterConfiguration == null)
			{
				this.ImportConfig = null;
				this.ImportMetaData = null;
				return;
			}
			if (filterConfiguration != null)
			{
				if (useDeepCopyForConfig)
				{
					this.ImportConfig = filterConfiguration.Clone();
				}
				else
				{
					this.ImportConfig = filterConfiguration;
				}
				this.ImportMetaData = importMetaData;
			}
		}

		/// <summary>
		/// Tells if the import/export config has been selected because of an examination of the supplied document.
		/// Needed to know when to report back the exam result to the rentaZo UI.
		/// </summary>
		public bool ImportConfigDeterminedBasedOnExamination { get; set; }
		/// <summary>
		/// Tells if the import/export config has been selected because of an examination of the supplied document.
		/// New document is the criterion.
		/// Needed to know when to report back the exam result to the rentaZo UI.
		/// </summary>
		public bool ImportConfigNewCreatedBasedOnExamination { get; set; }
		/// <summary>
		/// Tells if the import/export config has been selected because of a template.
		/// Needed to know when to report back the exam result to the rentaZo UI.
		/// </summary>
		public bool ImportConfigDeterminedByTemplate { get; set; }

		public enum AutoSelectedConfigTypes
		{
			Local,
			Pinned
		};

		public AutoSelectedConfigTypes AutoSelectedConfigType { get; set; }

		/// <summary>
		/// Is set when the user opts to skip importing one or more specific document(s).
		/// </summary>
		public bool Skip { get; set; }

		/// <summary>
		/// Is set by RentaZo when it has to decide whether to activate the 'full metadata import' feature.
		/// Not used at all by DC framework.
		/// </summary>
		public AdditionalFileInfo AdditionalFileInfo { get; set; }

		public ImportMetaData ImportMetaData { get; set; }

		public bool IsPartOfChainFilter { get; set; }

		public bool FilterConfigProvidedByUser;
		private ReadOnlyCollection<string> possibleTargetLangs;
		private List<string> targetLangCodes;

		/// <summary>
		/// The baton object to temporarily hold aspect objects in here.
		/// </summary>
		private Dictionary<Type, object> optionsAspects = new Dictionary<Type, object>();

		/// <summary>
		/// The shallow copy shares ImportMetaData, the read-only possible targets and the other
		/// references. Target codes, the config and cloneable aspects are copied.
		/// </summary>
		public ImportOptions Clone()
		{
			ImportOptions clone = (ImportOptions)this.MemberwiseClone();
			if (this.TargetLangCodes != null)
			{
				clone.TargetLangCodes = new List<string>(this.TargetLangCodes);
			}
			if (this.ImportConfig != null)
			{
				clone.ImportConfig = this.ImportConfig.Clone();
			}
			clone.optionsAspects = new Dictionary<Type, object>();
			foreach (KeyValuePair<Type, object> kvp in this.optionsAspects)
			{
				// Re-keyed by the value's runtime type, which matches the key SetAspect uses, so
				// lookups keep working on the clone.
				clone.optionsAspects.Add(kvp.Value.GetType(),
					kvp.Value is ICloneable ? ((ICloneable)kvp.Value).Clone() : kvp.Value);
			}
			return clone;
		}

		/// <summary>
		/// Lookup needs the exact runtime type that was stored; asking by a base type or interface
		/// returns default.
		/// </summary>
		public T GetAspect<T>()
		{
			return this.optionsAspects.ContainsKey(typeof(T)) ? (T)this.optionsAspects[typeof(T)] : default(T);
		}

		public void SetAspect(object aspect)
		{
			if (aspect == null)
				throw new ArgumentNullException("aspect");

			// One aspect per runtime type; setting another of the same type replaces the earlier
			// one.
			this.optionsAspects[aspect.GetType()] = aspect;
		}

		public void ResetOriginalFilePath(string originalPath, string relativePath) {
			OriginalPath = originalPath;
			RelativePath = relativePath;
		}

		/// <summary>
		/// Disposes the aspects but leaves them in the dictionary.
		/// </summary>
		internal void Dispose()
		{
			this.ImportConfig = null;
			foreach (KeyValuePair<Type, object> kvp in this.optionsAspects)
			{
				if (kvp.Value is IDisposable)
				{
					((IDisposable)kvp.Value).Dispose();
				}
			}
		}

		/// <summary>
		/// Requires ImportConfig to be set whenever ImportMetaData is. It replaces the metadata's
		/// configuration with OrigConfig before writing. A null file name falls back to the default
		/// name.
		/// </summary>
		public void SaveImportMetaData(string folderPath, string customFileName = null)
		{
			if (this.ImportMetaData != null)
			{
				this.ImportMetaData.CorrespondingConfiguration = this.ImportConfig.OrigConfig;
				this.ImportMetaData.SaveImportMetaData(folderPath, customFileName);
			}
		}

		/// <summary>
		/// Returns null when there is no metadata; it has the same ImportConfig requirement as the
		/// file overload.
		/// </summary>
		public string SaveImportMetaData()
		{
			if (this.ImportMetaData != null)
			{
				this.ImportMetaData.CorrespondingConfiguration = this.ImportConfig.OrigConfig;
				return this.ImportMetaData.SaveImportMetaDataToString();
			}
			return null;
		}
	}
}
