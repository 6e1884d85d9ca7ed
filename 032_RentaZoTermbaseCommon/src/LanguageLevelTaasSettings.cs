/*
 * Per-target-language TaaS settings holding a language and a primary flag, serializable to XML.
 */
using System;
using RentaZo.Common.Model;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Xml;


namespace RentaZo.Termbase.Common
{
	public class LanguageLevelTaasSettings
	{
		public string TargetLanguage { get; set; }
		public Boolean IsPrimary { get; set; }

		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements = null;

		/// <summary>
		/// Clone copies only TargetLanguage and IsPrimary; the copy's __forwardCompatibleElements
		/// stays null.
		/// </summary>
		public LanguageLevelTaasSettings Clone() { return new LanguageLevelTaasSettings { TargetLanguage = TargetLanguage, IsPrimary = IsPrimary };}
	}
}
