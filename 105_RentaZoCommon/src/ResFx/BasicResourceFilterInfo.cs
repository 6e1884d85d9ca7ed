using System;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Filters resources by every non-empty property: the name (or description) contains Name, and the
	/// language (pair) is the one given. Resources with no language pass a language filter only when
	/// ListLanguageIndependentResources is set.
	/// </summary>
	[Serializable]
	public class BasicResourceFilterInfo : ResourceFilterInfo
	{
		public BasicResourceFilterInfo()
		{
		}

		/// <summary>
		/// A filter for the resources of the given type (the desktop API's RemoteResourceManager lists the
		/// resources of T this way); the type goes to the server by its full name.
		/// </summary>
		public BasicResourceFilterInfo(Type resourceType)
		{
			if (resourceType == null) throw new ArgumentNullException(nameof(resourceType));
			ResourceTypeName = resourceType.FullName;
		}

		/// <summary>
		/// Full name of the resource type listed (set by the constructor taking the type); null when the
		/// filter is for a type the caller names separately. Optional in the serialized form, so filters
		/// written without it still read.
		/// </summary>
		[field: System.Runtime.Serialization.OptionalField]
		public string ResourceTypeName { get; set; }

		public string Name { get; set; }
		public string LangCode { get; set; }
		public string SourceLangCode { get; set; }
		public string TargetLangCode { get; set; }
		public bool ListLanguageIndependentResources { get; set; }
		public Guid CurrentProjectGuid { get; set; }
		public bool StrictLanguageCheck { get; set; }

		public override bool IsMatch(ResourceInfo resourceInfo)
		{
			if (!string.IsNullOrEmpty(Name) && !contains(resourceInfo.Name) && !contains(resourceInfo.Description))
				return false;
			if (string.IsNullOrEmpty(LangCode) && string.IsNullOrEmpty(SourceLangCode) && string.IsNullOrEmpty(TargetLangCode))
				return true;
			var withLang = resourceInfo as ResourceInfoWithLang;
			var withPair = resourceInfo as ResourceInfoWithLangPair;
			if (withLang != null)
				return string.IsNullOrEmpty(LangCode) || withLang.LanguageCode == LangCode;
			if (withPair != null)
				return (string.IsNullOrEmpty(SourceLangCode) || withPair.SourceLanguageCode == SourceLangCode)
					&& (string.IsNullOrEmpty(TargetLangCode) || withPair.TargetLanguageCode == TargetLangCode);
			return ListLanguageIndependentResources;
		}

		private bool contains(string text)
		{
			return text != null && text.IndexOf(Name, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}
