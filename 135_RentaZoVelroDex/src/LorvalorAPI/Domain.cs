/*
 * Holds types for a translation service: settings, parsed XML replies, a bounded cache of finished
 * translations, and domain lists. TranslationData and DomainCollection take a raw XML reply and
 * read named child elements into public fields. DomainCollection passes each child's XML to the
 * Domain constructor. TranslatedTextCollection keeps at most a fixed number of TranslatedText
 * entries keyed by source text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Web;
using System.Security;

namespace RentaZo.VelroDex.LorvalorAPI
{
    public class LorvalorOptions
    {
        public string Url;
        public string UserName;
        public string Password;
        public string Domain;
        public string SourceLanguage;
        public string TargetLanguage;

        public LorvalorOptions(string url, string userName, string password, string domain, string sourceLanguage, string targetLanguage)
        {
            Url = url;
            UserName = userName;
            Password = password;
            Domain = domain;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
        }
    }

    public class TranslationData
    {
        public string Status;

        public string Message;

        public string TranslationId;

        public string Translation;

        public TranslationData(string xml)
        {
            string translationString = null;

            string start = "<Translation>";
            string end = "</Translation>";

            try
            {
                // Takes the text between the first <Translation> and the first </Translation>. A
                // missing tag can make Substring throw; that is swallowed and leaves the xml
                // unchanged.
                translationString = xml.Substring(xml.IndexOf(start) + start.Length, xml.IndexOf(end) - xml.IndexOf(start) - start.Length);
            }
            catch
            {
            }

            if (!string.IsNullOrEmpty(translationString))
            {
                // Escaping twice lets markup characters in the translation survive LoadXml. For
                // example, "a & b" becomes "a &amp;amp; b", InnerText returns "a &amp; b", and the
                // HtmlDecode below restores "a & b".
                string translationString1 = HttpUtility.HtmlEncode(translationString);
                translationString1 = SecurityElement.Escape(translationString1);
                xml = xml.Replace(translationString, translationString1);
            }

            XmlDocument doc = new XmlDocument();
            // A null resolver stops the loader from fetching any external DTD or entity that the
            // reply names.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlNode root = doc["TranslationData"];
            // Status and Message are required: if either element is missing, the indexer yields
            // null and this throws NullReferenceException.
            Status = root["Status"].InnerText;
            Message = root["Message"].InnerText;
            try
            {
                // TranslationId and Translation are optional. A failure here is swallowed and
                // leaves Translation null, with TranslationId still set if it was read first.
                TranslationId = root["TranslationId"].InnerText;
                string s = HttpUtility.UrlDecode(root["Translation"].InnerText);
                s = HttpUtility.HtmlDecode(s);
                Translation = s.TrimEnd('\n');
            }
            catch
            {

            }
        }
    }

    /// <summary>
    /// 已经翻译过的文本
    /// </summary>
    public class TranslatedText : IEquatable<TranslatedText>
    {
        public string SourceText;

        public string Translation;

        public string Id;

        public TranslatedText(string sourceText, string translation, string id)
        {
            SourceText = sourceText;
            Translation = translation;
            Id = id;
        }

        public TranslatedText(string sourceText, string translation)
        {
            SourceText = sourceText;
            Translation = translation;
        }

        public bool Equals(TranslatedText other)
        {
            if (other == null)
                return false;
            // Equality rests only on the hash of SourceText, so Translation and Id are ignored. A
            // null SourceText throws NullReferenceException.
            return this.GetHashCode() == other.GetHashCode();
        }

        public override int GetHashCode()
        {
            return SourceText.GetHashCode();
        }
    }

    /// <summary>
    /// A dictionary keyed by source text whose one-argument Add keeps at most maxNumber entries,
    /// evicting the oldest added first.
    /// </summary>
    public class TranslatedTextCollection : Dictionary<string, TranslatedText>
    {
        private readonly int maxNumber;

        /// <summary>
        /// 存储Add的顺序
        /// </summary>
        private List<string> sources;

        public TranslatedTextCollection(int maxNumber)
        {
            this.maxNumber = maxNumber;
            this.sources = new List<string>();
        }

        /// <summary>
        /// 添加时要注意顺序！
        /// </summary>
        public new void Add(TranslatedText translatedText)
        {
            // With maxNumber 0, every call reaches the else branch, and sources[0] throws
            // ArgumentOutOfRangeException.
            if (this.Count < this.maxNumber)
            {
                this.sources.Add(translatedText.SourceText);
                base.Add(translatedText.SourceText, translatedText);
            }
            else
            {
                // The oldest key is dropped first, so Count never exceeds maxNumber. With
                // maxNumber 2, adding A, B, then C leaves B and C. A source text that is already
                // present makes base.Add throw ArgumentException.
                this.Remove(this.sources[0]);
                base.Add(translatedText.SourceText, translatedText);
                this.sources.RemoveAt(0);
                this.sources.Add(translatedText.SourceText);
            }
        }

        public TranslatedText GetTranslatedText(string sourceText)
        {
            if (this.ContainsKey(sourceText))
                return this[sourceText];
            return null;
        }
    }

    public class DomainCollection
    {
        public List<Domain> Domains;

        public DomainCollection(string xml)
        {
            Domains = new List<Domain>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // Expects a DomainData root; each child node is serialized with OuterXml and parsed
            // again by the Domain constructor.
            foreach (XmlNode domain in doc["DomainData"])
                Domains.Add(new Domain(domain.OuterXml));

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
            Name = name;
            Description = description;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
        }

        public Domain(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // The first child must hold domain, description, source and target elements; if any is
            // missing, this throws NullReferenceException.
            XmlNode domain = doc.ChildNodes[0];
            Name = domain["domain"].InnerText;
            Description = domain["description"].InnerText;
            SourceLanguage = domain["source"].InnerText;
            TargetLanguage = domain["target"].InnerText;
        }

        public override string ToString()
        {
            return Name;
        }

    }


}
