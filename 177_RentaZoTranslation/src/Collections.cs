/*
 * Defines document-info records for translation views and a list type that searches them.
 * TranslationViewInfo holds a view name and a list of source document names.
 * TranslationDynamicViewInfo takes its name and segment count from a TranslationDocument and gets
 * a new Guid. ViewInfoCollection finds entries by linear scan, matching on name, Guid, or name
 * plus target language code, and returns the first match.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.CollectionWithMemento;

namespace RentaZo.Translation
{
	[Serializable]
	public class TranslationViewInfo:DocumentInfo
	{
		public List<string> sourceDocumentNames;

		/// <summary>
		/// Gives the view the default name "View" and an empty Guid.
		/// </summary>
		private TranslationViewInfo():this("View", Guid.Empty)
		{
		}

		public TranslationViewInfo(string name, Guid documentGuid) : base(documentGuid)
		{
			this.Name = name;
			// The list starts empty, so it is never null after construction.
			sourceDocumentNames = new List<string>();
		}
	}

	public class TranslationDynamicViewInfo : DocumentInfo
	{
		public TranslationDynamicViewInfo(TranslationDocument dynamicViewDoc) : base(Guid.NewGuid())
		{
			Document = dynamicViewDoc;
			Name = dynamicViewDoc.Name;
			// The count is read once here, when the info is built.
			AllSegmentCount = dynamicViewDoc.ViewRowCount;
		}
	}

	public struct ViewCreateFilterOptions
	{
		public int frequencyThreshold;
		public bool keepDuplicates;
		public Common.RowFilterOptions statusSettings;
		public List<KeyValuePair<string, bool>> keywordsSource;
		public List<KeyValuePair<string, bool>> keywordsTarget;
		public int segmentRangeStart;
		public int segmentRangeEnd;

		public ViewCreateFilterOptions(int frequencyThreshold, bool keepDuplicates, int segmentRangeStart, int segmentRangeEnd, List<KeyValuePair<string, bool>> keywordsSource, List<KeyValuePair<string, bool>> keywordsTarget, Common.RowFilterOptions statusSettings)
		{
			this.frequencyThreshold = frequencyThreshold;
			this.keepDuplicates = keepDuplicates;
			this.segmentRangeStart = segmentRangeStart;
			this.segmentRangeEnd = segmentRangeEnd;
			this.statusSettings = statusSettings;
			this.keywordsSource = keywordsSource;
			this.keywordsTarget = keywordsTarget;
		}
	}

	[Serializable]
	public class ViewInfoCollection : List<TranslationViewInfo>
	{
		public ViewInfoCollection()
		{
		}

		public ViewInfoCollection(IEnumerable<TranslationViewInfo> collection) : base(collection)
		{
		}

		public ViewInfoCollection(int capacity) : base(capacity)
		{
		}

		public bool Contains(string name)
		{
			foreach (TranslationViewInfo info in this)
			{
				if (info.Name == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// When nothing matches, the method returns false and both out values stay null.
		/// </summary>
		public bool Contains(Guid guid, out string name, out string langCode)
		{
			name = null;
			langCode = null;
			foreach (TranslationViewInfo viewInfo in this)
			{
				if (viewInfo.DocumentGuid.Equals(guid))
				{
					name = viewInfo.Name;
					langCode = viewInfo.TargetLangCode;
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Both the target language code and the name must match, so on success the name output
		/// equals docName.
		/// </summary>
		public bool Contains(string docName, string targetLangCode, out Guid guid, out string name)
			{
				name = null;
				guid = Guid.Empty;
				foreach (TranslationViewInfo trViewInfo in this)
					if (trViewInfo.TargetLangCode == targetLangCode && trViewInfo.Name == docName)
					{
						name = trViewInfo.Name;
						guid = trViewInfo.DocumentGuid;
						return true;
					}
				return false;
			}

		/// <summary>
		/// Returns null when no entry matches both the name and the language.
		/// </summary>
		public TranslationViewInfo this[string name, string lang]
		{
			get
			{
				return GetTrViewInfoByNameAndLang(name, lang);
			}
		}

		/// <summary>
		/// Returns null when no entry has this Guid.
		/// </summary>
		public TranslationViewInfo this[Guid id]
		{
			get
			{
				foreach (TranslationViewInfo trViewInfo in this)
				{
					if (trViewInfo.DocumentGuid == id)
						return trViewInfo;
				}
				return null;
			}
		}
		
		public TranslationViewInfo GetTrViewInfoByNameAndLang(string name, string langIsoCode)
		{
			foreach (TranslationViewInfo trViewInfo in this)
			{
				// Uses ordinal string equality, so a null argument matches only entries whose
				// value is also null.
				if ( (trViewInfo.Name == name) && (trViewInfo.TargetLangCode == langIsoCode) )
					return trViewInfo;
			}
			return null;
		}
	}
}
