using System;
using System.Xml;

using System.Xml.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// The target TB store object stored in the project database: describes a collection of term bases to be used for a given language.
	/// </summary>
	public class TBProjectInfoLanguageForXmlSerialization
	{
        // Support for forward-compatible deserialization
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        // Visible members

        public string TargetLanguage;
		public int Rank;
		public bool IsPrimary;
		public Guid TBGuid; // only used when treated as TranslationProviderConfiguration and used to have multiple term bases for the same language
		public bool ExcludeFromQA;
		/// <summary>
		/// Guid.Empty stands for no filter and is also the result when the XML has no FilterGuid
		/// element.
		/// </summary>
		private Guid filterGuid = Guid.Empty;
		public Guid FilterGuid
		{
			get { return filterGuid; }
			set { filterGuid = value; }
		}

		/// <summary>
		/// Only the language-specific members and the TB guid are stored. Username, password hash
		/// and permission are not part of this shape.
		/// </summary>
		public static TBProjectInfoLanguageForXmlSerialization FromProjectTBInfo(TBProjectInfo tBProjectInfo)
		{
			return new TBProjectInfoLanguageForXmlSerialization()
					   {
						   IsPrimary = tBProjectInfo.IsPrimary,
						   TargetLanguage = tBProjectInfo.TargetLanguage, Rank = tBProjectInfo.Rank,
						   TBGuid = ((ResourceProjectInfo)tBProjectInfo).Guid,
						   FilterGuid = tBProjectInfo.FilterGuid,
                           ExcludeFromQA = tBProjectInfo.ExcludeFromQA,
					   };
		}

		/// <summary>
		/// Writes the stored values back onto an existing TBProjectInfo. TBGuid is not applied
		/// here, so the caller must set the identity of the target object.
		/// </summary>
		public void FillTBProjectInfo(TBProjectInfo tbProjectInfo)
		{
			tbProjectInfo.TargetLanguage = TargetLanguage;
			tbProjectInfo.Rank = Rank;
			tbProjectInfo.IsPrimary = IsPrimary;
			tbProjectInfo.FilterGuid = FilterGuid;
            tbProjectInfo.ExcludeFromQA = ExcludeFromQA;
		}
	}
}
