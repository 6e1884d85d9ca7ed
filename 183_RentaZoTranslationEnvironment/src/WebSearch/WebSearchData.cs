/*
 * Holds the web search provider settings in two forms. ProviderInfo and WebSearchData are the
 * binary-serializable runtime objects. PersistedWebSearchData and PersistedProviderInfo are an
 * XML-serializable mirror of them. Encodings are stored as code page numbers, so converting in
 * either direction rebuilds each Encoding from its code page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.WebSearch
{
	[Serializable]
	public class ProviderInfo
	{
		public bool UseInSearch;
		public string Name;
		public string SearchString; //URL
		public string MultiWordPhaseSeparator;
		public string QuotesEncodedAs;
		public bool UsePostRequest;
		public string PostData;

		/// <summary>
		/// Lets binary deserialization accept data that lacks this field, which then stays 0.
		/// </summary>
		[System.Runtime.Serialization.OptionalField()]
		public int EncodingCodePage;

		public ProviderInfo(bool useInSearch, string name, string searchString, string multiWordPhaseSeparator,
			string quotesEncodedAs, bool usePostRequest, string postData, System.Text.Encoding encoding)
		{
			UseInSearch = useInSearch;
			Name = name;
			SearchString = searchString;
			MultiWordPhaseSeparator = multiWordPhaseSeparator;
			QuotesEncodedAs = quotesEncodedAs;
			UsePostRequest = usePostRequest;
			PostData = postData;
			// Only the code page number is kept; GetPageEncoding rebuilds the Encoding from it on
			// each call.
			EncodingCodePage = encoding.CodePage;
		}

		public System.Text.Encoding GetPageEncoding()
		{
			return System.Text.Encoding.GetEncoding(this.EncodingCodePage);
		}

		/// <summary>
		/// Compares the listed fields by value, with strings compared by content.
		/// </summary>
		public bool Equals(ProviderInfo pi)
		{
			if (UseInSearch == pi.UseInSearch &&
				Name == pi.Name &&
				SearchString == pi.SearchString &&
				MultiWordPhaseSeparator == pi.MultiWordPhaseSeparator &&
				UsePostRequest == pi.UsePostRequest &&
				PostData == pi.PostData &&
				EncodingCodePage == pi.EncodingCodePage)
				return true;
			return false;
		}
	}

	[Serializable]
	public class WebSearchData : IDataWithTimestamp
	{
		public DateTime Timestamp { get; set; }
		/// <summary>
		/// Used by CreateDefault and Clone; the result starts with no providers and a default
		/// Timestamp.
		/// </summary>
		private WebSearchData() { }

		public WebSearchData(IEnumerable<ProviderInfo> source)
		{
			this.providers.AddRange(source);
		}

		public static WebSearchData CreateDefault()
		{
			return new WebSearchData();
		}

		public object Data
		{
			get { return this; }
		}

		/// <summary>
		/// Returns the web search providers.
		/// </summary>
		public List<ProviderInfo> Providers
		{
			get { return providers; }
		}

		/// <summary>
		/// Providers returns this list itself, so callers add or remove providers in place.
		/// </summary>
		readonly List<ProviderInfo> providers = new List<ProviderInfo>();

		/// <summary>
		/// Copies each provider into a new ProviderInfo, so changing the clone leaves the source
		/// unchanged.
		/// </summary>
		public WebSearchData Clone()
		{
			WebSearchData res = new WebSearchData();
			res.Timestamp = this.Timestamp;
			foreach (ProviderInfo p in Providers)
				res.Providers.Add(new ProviderInfo(
					p.UseInSearch,
					p.Name,
					p.SearchString,
					p.MultiWordPhaseSeparator,
					p.QuotesEncodedAs,
					p.UsePostRequest,
					p.PostData,
					p.GetPageEncoding()));
			return res;
		}
	}

	[System.Xml.Serialization.XmlRootAttribute("WebSearchData")]
	public class PersistedWebSearchData
	{
		#region Data members

		/// <summary>
		/// Returns the web search providers.
		/// </summary>
		public List<PersistedProviderInfo> Providers = new List<PersistedProviderInfo>();
		#endregion

		#region Constructors

		public PersistedWebSearchData() { }

		/// <summary>
		/// Timestamp is not copied, so GetWebSearchData returns an object with the default
		/// Timestamp.
		/// </summary>
		public PersistedWebSearchData(WebSearchData sourceData)
		{
			Providers.Clear();
			Providers.AddRange(sourceData.Providers.Select(p => new PersistedProviderInfo(p.UseInSearch, p.Name, p.SearchString,
				p.MultiWordPhaseSeparator, p.QuotesEncodedAs, p.UsePostRequest, p.PostData, p.EncodingCodePage)));
		}

		public WebSearchData GetWebSearchData()
		{
			return new WebSearchData(Providers.Select(p => p.GetProviderInfo()));
		}
		#endregion

		#region Data classes

		[System.Xml.Serialization.XmlRootAttribute("ProviderInfo")]
		public class PersistedProviderInfo
		{
			public bool UseInSearch;
			public string Name;
			public string SearchString;
			public string MultiWordPhaseSeparator;
			public string QuotesEncodedAs;
			public bool UsePostRequest;
			public string PostData;
			public int CodePage;

			public PersistedProviderInfo() { }

			public PersistedProviderInfo(bool useInSearch, string name, string searchString, string multiWordPhaseSeparator,
				string quotesEncodedAs, bool usePostRequest, string postData, int encoding)
			{
				UseInSearch = useInSearch;
				Name = name;
				SearchString = searchString;
				MultiWordPhaseSeparator = multiWordPhaseSeparator;
				QuotesEncodedAs = quotesEncodedAs;
				UsePostRequest = usePostRequest;
				PostData = postData;
				CodePage = encoding;
			}

			public ProviderInfo GetProviderInfo()
			{
				System.Text.Encoding Encoding = null;
				// A persisted entry without a CodePage value deserializes with 0, and in that case
				// UTF-8 is used.
				if (CodePage == 0)
					Encoding = System.Text.Encoding.UTF8;
				else
					Encoding = System.Text.Encoding.GetEncoding(CodePage);
				return new ProviderInfo(UseInSearch, Name, SearchString, MultiWordPhaseSeparator, QuotesEncodedAs, UsePostRequest, PostData, Encoding);
			}
		}
		#endregion
	}
}
