using System;
using System.Xml;

using System.Xml.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// 2014.6.3.4.
	/// A TB is described by many aspects. Unfortunately, we introduced TBGlobalInfo separately from TBProjectInfo, adding TBSettings to
	/// TBProjectInfo was a last-minute fix. We should probably rework this. Anyway this class packs together all information that
	/// describes a styled TB for serialization.
	/// </summary>
	public class TBProjectInfoForXmlSerialization
	{
        // Support for forward-compatible deserialization
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        // Visible members

        public string Username;
		public string PasswordHash;
		/// <summary>
		/// Guid.Empty means no filter is assigned, and it is the value when the element is absent
		/// from the XML.
		/// </summary>
		private Guid filterGuid = Guid.Empty;
		public bool IsPrimary;
		public int Rank;

		public int Permission;

		/// <summary>
		/// Don't serialize - from ProjectDocument, projectinfo.xml is used.
		/// </summary>
		private TBGlobalInfo tbGlobalInfo;
		/// <summary>
		/// The public property makes XmlSerializer write this member, even though the summary above
		/// says it comes from projectinfo.xml.
		/// </summary>
		public TBGlobalInfo GlobalInfo
		{
			get { return tbGlobalInfo; }
			set { tbGlobalInfo = value; }
		}

		/// <summary>
		/// Don't serialize - from ProjectDocument, projectinfo.xml is used.
		/// </summary>
		private TBSettings tbSettings;
		public TBSettings TBSettings
		{
			get { return tbSettings; }
			set { tbSettings = value; }
		}

		public Guid FilterGuid
		{
			get { return filterGuid; }
			set { filterGuid = value; }
		}

		/// <summary>
		/// Copies every serialized member back onto a new TBProjectInfo. Any member added to this
		/// class must also be set here and in ConvertTBProjectInfo, or it is lost on a round trip.
		/// </summary>
		public TBProjectInfo ToTBProjectInfo()
		{
			var tbProjectInfo = new TBProjectInfo() 
			{ 
				FilterGuid=FilterGuid,
				GlobalInfo=GlobalInfo,
				IsPrimary = IsPrimary,
				PasswordHash=PasswordHash
			};
			((ResourceProjectInfo)tbProjectInfo).Permission = Permission;
			tbProjectInfo.Rank = Rank;
			tbProjectInfo.TBSettings = TBSettings;
			tbProjectInfo.Username = Username;
			return tbProjectInfo;
		}

		/// <summary>
		/// Inverse of ToTBProjectInfo: packs a TBProjectInfo into the form that XmlSerializer
		/// writes. tbInfo must not be null.
		/// </summary>
		public static TBProjectInfoForXmlSerialization ConvertTBProjectInfo(TBProjectInfo tbInfo)
		{
			return new TBProjectInfoForXmlSerialization()
				     {
					     FilterGuid = tbInfo.FilterGuid,
					     GlobalInfo = tbInfo.GlobalInfo,
					     IsPrimary = tbInfo.IsPrimary,
					     PasswordHash = tbInfo.PasswordHash,
					     Permission = ((ResourceProjectInfo)tbInfo).Permission,
					     Rank = tbInfo.Rank,
					     TBSettings = tbInfo.TBSettings,
					     Username = tbInfo.Username,
				     };
		}
	}
}
