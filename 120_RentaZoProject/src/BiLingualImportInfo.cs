using System;
using System.Collections.Generic;

namespace RentaZo.Project
{
	/// <summary>
	/// The bilingual file format a multiple import/update dialog was made for (in no part of the first commit; written
	/// from TranslationDocImportControllerBase's calls).
	/// </summary>
	public enum BiLingualImportMode
	{
		Mbd,
		Xliff,
		TradosBilingRtf,
		TwoColumnRtf
	}

	/// <summary>
	/// Whether a bilingual file belongs to a document or to a view (in no part of the first commit; written from the
	/// import update settings controls and TranslationDocImportControllerBase).
	/// </summary>
	public enum BilingDocType
	{
		Document,
		View,
		// TwoColumnRtfImportUpdateSettingsCtrl's name for a document.
		Doc = Document
	}

	/// <summary>
	/// What a multiple bilingual import found, for the import update settings controls: the target language and the
	/// files sorted into groups, each a dictionary from file path to its row values; the group index and the row layout
	/// are fixed by the control of each mode (in no part of the first commit; written from its callers).
	/// </summary>
	public class BiLingualImportInfo
	{
		private readonly List<Dictionary<string, List<object>>> fileGroups = new List<Dictionary<string, List<object>>>();

		public BiLingualImportInfo(string targetLangIsoCode, BiLingualImportMode mode, bool multipleTargetLanguages)
		{
			TargetLangIsoCode = targetLangIsoCode;
			Mode = mode;
			MultipleTargetLanguages = multipleTargetLanguages;
		}

		public string TargetLangIsoCode { get; }

		public BiLingualImportMode Mode { get; }

		public bool MultipleTargetLanguages { get; }

		/// <summary>The groups in the order they were added.</summary>
		public IList<Dictionary<string, List<object>>> FileGroups => fileGroups;

		public void AddFileGroup(Dictionary<string, List<object>> fileGroup)
		{
			fileGroups.Add(fileGroup);
		}
	}

	/// <summary>
	/// The choice for one bilingual file: the target language to import it into (null: skip the file), whether to
	/// import into every target language, and the guid of the document a file without one is to take
	/// (in no part of the first commit; written from its callers).
	/// </summary>
	public class BiLingualImportSettings
	{
		public BiLingualImportSettings(string targetLang, bool importToAllLang)
			: this(targetLang, importToAllLang, Guid.Empty)
		{
		}

		public BiLingualImportSettings(string targetLang, bool importToAllLang, Guid documentGuidToSet)
		{
			TargetLang = targetLang;
			ImportToAllLang = importToAllLang;
			DocumentGuidToSet = documentGuidToSet;
		}

		public string TargetLang { get; }

		public bool ImportToAllLang { get; }

		public Guid DocumentGuidToSet { get; }
	}

	/// <summary>
	/// The choices of a multiple bilingual import by file path, plus the two-column RTF options
	/// (in no part of the first commit; written from its callers).
	/// </summary>
	public class BiLingualImportSettingsCollection
	{
		private readonly Dictionary<string, BiLingualImportSettings> fileList = new Dictionary<string, BiLingualImportSettings>();

		public bool TwoColumnRtf_TagsMustBeFormattedMqInternal { get; set; }

		public bool TwoColumnRtf_UpdateEvenIfSourceDifferent { get; set; }

		public IDictionary<string, BiLingualImportSettings> FileList => fileList;

		/// <summary>How many files have a choice.</summary>
		public int FileCount => fileList.Count;

		/// <summary>A later choice for the same file replaces the earlier one.</summary>
		public void AddOrUpdateSettings(string fileName, BiLingualImportSettings settings)
		{
			fileList[fileName] = settings;
		}

		/// <summary>The target language chosen for the file; null when the file is to be skipped or imported into every target language.</summary>
		public string GetTargetLang(string fileName)
		{
			BiLingualImportSettings s;
			return fileList.TryGetValue(fileName, out s) ? s.TargetLang : null;
		}

		/// <summary>Whether the file is to be imported into every target language.</summary>
		public bool GetImportToAllLang(string fileName)
		{
			BiLingualImportSettings s;
			return fileList.TryGetValue(fileName, out s) && s.ImportToAllLang;
		}

		/// <summary>The guid chosen for the document of a file without one; Guid.Empty when none was chosen.</summary>
		public Guid GetDocumentGuidToSet(string fileName)
		{
			BiLingualImportSettings s;
			return fileList.TryGetValue(fileName, out s) ? s.DocumentGuidToSet : Guid.Empty;
		}
	}
}
