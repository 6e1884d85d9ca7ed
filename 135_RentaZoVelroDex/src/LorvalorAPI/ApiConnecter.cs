/*
 * Parses the service's XML replies and builds its request URLs. TranslationData reads one
 * translation reply, and DomainCollection and Domain read the domain list. ApiReference formats
 * the getdomains, translate and store URLs from session details, URL-encoding each value.
 * TranslatedText and TranslatedTextCollection hold source/translation pairs. The collection is
 * keyed by source text, capped at a fixed count, and drops the oldest added entry when full.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.VelroDex.LorvalorAPI
{
	public class TranslationData
	{
		public string Status;
		public string Message;
		public string TranslationId;
		public string Translation;

		/// <summary>
		/// Before parsing, the text between the tags is HTML-encoded and then XML-escaped inside
		/// the reply, so markup in a translation cannot break LoadXml. The XML parse later undoes
		/// the escape layer, and HtmlDecode undoes the HTML layer.
		/// </summary>
		public TranslationData(string xml)
		{
			String translation = null;

			string startStr = "<Translation>";
			string endStr = "</Translation>";

			try
			{
				// A missing or misplaced tag can make Substring throw; the empty catch then leaves
				// translation null, and the reply is parsed unchanged.
				translation = xml.Substring(xml.IndexOf(startStr) + startStr.Length, xml.IndexOf(endStr) - xml.IndexOf(startStr) - startStr.Length);
			}

			catch { }

			if (!string.IsNullOrEmpty(translation))
			{
				string encodedTranslation = System.Web.HttpUtility.HtmlEncode(translation);
                encodedTranslation = System.Security.SecurityElement.Escape(encodedTranslation); // Encodes markup characters in string data.
				// Replace swaps every occurrence of the translation text anywhere in the reply,
				// not just the one inside the tags.
				xml = xml.Replace(translation, encodedTranslation);
			}

			var doc = new System.Xml.XmlDocument();
			doc.LoadXml(xml);

			var root = doc["TranslationData"];

			// Status and Message must be present: a missing element makes the indexer return null,
			// and InnerText then throws, unlike the guarded fields below.
			this.Status = root["Status"].InnerText;

			this.Message = root["Message"].InnerText;

			try
			{
				TranslationId = root["TranslationId"].InnerText;
				string decodedTranslation = System.Web.HttpUtility.UrlDecode(root["Translation"].InnerText); //URL decode
				decodedTranslation = System.Web.HttpUtility.HtmlDecode(decodedTranslation);
				// Trailing newlines are stripped. If TranslationId or Translation is missing, the
				// catch leaves the fields not yet set as null.
				Translation = decodedTranslation.TrimEnd('\n');
			}
			catch { }
		}
	}

	public class TranslatedText : IEquatable<TranslatedText>
	{
		public string SourceText;
		public string Translation;
		public string Id;

		public TranslatedText(string sourceText, string translation, string id)
		{
			this.SourceText = sourceText;
			this.Translation = translation;
			this.Id = id;
		}

		public TranslatedText(string sourceText, string translation)
		{
			this.SourceText = sourceText;
			this.Translation = translation;
		}

		/// <summary>
		/// Equality compares only the hash codes of SourceText, so two items with the same source
		/// text are equal whatever their translation or Id.
		/// </summary>
		public bool Equals(TranslatedText other)
		{
			if(other == null)
				return false;

			return this.GetHashCode() == other.GetHashCode();
		}

		/// <summary>
		/// A null SourceText throws here.
		/// </summary>
		public override int GetHashCode()
		{
			return SourceText.GetHashCode();
		}
	}

	public class TranslatedTextCollection:Dictionary<string, TranslatedText>
	{
		int maxNumber;

		/// <summary>
		/// Keys in insertion order, so the oldest one can be found for eviction.
		/// </summary>
		List<string> sources;

		public TranslatedTextCollection(int maxNumber)
		{
			this.maxNumber = maxNumber;
			sources = new List<string>();
		}

		/// <summary>
		/// Below the cap the pair is simply added; at the cap the oldest key is evicted first. With
		/// maxNumber 2, adding A, B and C leaves B and C. A source text that is already present
		/// makes base.Add throw, unless it is the oldest key at the cap.
		/// </summary>
		public void Add(TranslatedText translatedText)
		{
			if (this.Count < maxNumber)
			{
				sources.Add(translatedText.SourceText);
				base.Add(translatedText.SourceText, translatedText);
			}

			else
			{
				// sources[0] is used for the dictionary removal before it is dropped from the
				// list, keeping both in step. With maxNumber 0 or less, sources is empty, and this
				// index throws.
				Remove(sources[0]);
				base.Add(translatedText.SourceText, translatedText);
				sources.RemoveAt(0);
				sources.Add(translatedText.SourceText);
			}

		}

		/// <summary>
		/// Returns null instead of throwing when the source text has no entry.
		/// </summary>
		public TranslatedText GetTranslatedText(string sourceText)
		{
			if (ContainsKey(sourceText))
				return this[sourceText];
			else
				return null;
		}
	}

	public class DomainCollection
	{
		public List<Domain> Domains;

		/// <summary>
		/// Each child of the DomainData root becomes a Domain by reparsing its outer XML. A reply
		/// without that root makes the foreach throw.
		/// </summary>
		public DomainCollection(string xml)
		{
			Domains = new List<Domain>();
			var doc = new System.Xml.XmlDocument();
			doc.LoadXml(xml);
			foreach (XmlNode node in doc["DomainData"])
			{
				Domains.Add(new Domain(node.OuterXml));
			}
		}
	}

	public class Domain
	{
		public string Name;
		public string Description;
		public string SourceLanguage;
		public string TargetLanguage;

		public Domain()
		{
			
		}

		public Domain(string name, string description, string sourceLanguage, string targetLanguage)
		{
			this.Name = name;
			this.Description = description;
			this.SourceLanguage = sourceLanguage;
			this.TargetLanguage = targetLanguage;
		}

		/// <summary>
		/// Reads the domain, description, source and target children of the first node; any missing
		/// child throws on InnerText.
		/// </summary>
		public Domain(string xml)
		{
			var doc = new System.Xml.XmlDocument();
			doc.LoadXml(xml);
			var node = doc.ChildNodes[0];
			Name = node["domain"].InnerText;
			Description = node["description"].InnerText;
			SourceLanguage = node["source"].InnerText;
			TargetLanguage = node["target"].InnerText;
		}

		public override string ToString()
		{
			// The display text is the domain name alone.
			return this.Name;
		}
	}

	public class ApiReference
	{
		static readonly string GetDomainsWithoutSession = "getdomains";

		/// <summary>
		/// Placeholders 0 to 5 are user, password, domain, source, target and text;
		/// StoreTranslation adds the translation as 6 on the same translate path.
		/// </summary>
		static readonly string GetTranslation = "translate?user={0}&password={1}&domain={2}&source={3}&target={4}&text={5}";

		static readonly string StoreTranslation = "translate?user={0}&password={1}&domain={2}&source={3}&target={4}&text={5}&translation={6}";

		public static string BuildGetDomainsWithoutSessionUrl(string serviceUrl)
		{
			// The slash makes getdomains a separate path segment: a base of host/api yields
			// host/api/getdomains.
			serviceUrl = Helpers.RestHelper.FixTrailingBackslashOnUrl(serviceUrl);
			return serviceUrl + GetDomainsWithoutSession;
		}

		public static string BuildGetTranslationUrl(string sourceText, VelroDexSessionInformation sessionInfo)
		{
			string encodedText = System.Web.HttpUtility.UrlEncode(sourceText);
			// BaseUrl is concatenated as given, without the slash fix; the text is URL-encoded
			// directly, and the other values go through Encode.
			return sessionInfo.BaseUrl + string.Format(GetTranslation, Encode(sessionInfo.Username), Encode(sessionInfo.Password), Encode(sessionInfo.Domain), Encode(sessionInfo.SourceLanguage), Encode(sessionInfo.TargetLanguage), encodedText);
		}

		public static string BuildStoreTranslationUrl(string sourceText, string targetText, VelroDexSessionInformation sessionInfo)
		{
			string encodedSourceText = System.Web.HttpUtility.UrlEncode(sourceText);
			string encodedTargetText = System.Web.HttpUtility.UrlEncode(targetText);
			return sessionInfo.BaseUrl + string.Format(StoreTranslation, Encode(sessionInfo.Username), Encode(sessionInfo.Password), Encode(sessionInfo.Domain), Encode(sessionInfo.SourceLanguage), Encode(sessionInfo.TargetLanguage), encodedSourceText, encodedTargetText);
		}

		private static string Encode(string value)
		{
			// Null stays null, and string.Format renders it as an empty parameter value.
			return value == null ? null : System.Web.HttpUtility.UrlEncode(value);
		}
	}
}
