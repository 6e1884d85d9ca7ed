using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ContentSource
{
	/// <summary>
	/// Combines content id, version, target language code and authenticated guid.
	/// The CP content IDs are paths relative to the content
	/// repository root (i.e. they include the content's
	/// folder.)
	/// </summary>
	public class VersionedDocLangWithGuidInfo : VersionedDocLangInfo
	{

		public readonly Guid DocumentGuid;

		/// <summary>
		/// Create an instance of this class from its pieces.
		/// </summary>
		/// <param name="contentId">Content ID</param>
		/// <param name="version">Version</param>
		/// <param name="targetLangCode">Target language</param>
		/// <param name="docGuid">authenticated document guid</param>
		public VersionedDocLangWithGuidInfo(string contentId, string version, string targetLangCode, Guid docGuid):
		 base(contentId, version, targetLangCode)
		{
			// DocumentGuid is included in both GetHashCode and Equals.
			DocumentGuid = docGuid;
		}

		/// <summary>
		/// Create an instance of this class from a versioned
		/// content ID and a target language.
		/// </summary>
		/// <param name="versionedContentId">Versioned content ID</param>
		/// <param name="targetLangCode">Target language</param>
		/// <param name="docGuid">authenticated document guid</param>
		public VersionedDocLangWithGuidInfo(string versionedContentId, string targetLangCode, Guid docGuid) : 
			base(versionedContentId, targetLangCode)
		{
			DocumentGuid = docGuid;
		}

		#region IEquatable methods

		public static bool operator ==(VersionedDocLangWithGuidInfo a, VersionedDocLangWithGuidInfo b) 
		{
			if((object)a == (object)b)
			{
				return true;
			}

			if((object)a == null || (object)b == null)
			{
				return false;
			}

			return a.Equals((object)b);
		}

		public override bool Equals(object obj)
		{
			// An object that is only the base type gives null after the cast and so is unequal.
			// DocumentGuid is compared in addition to the inherited Equals(VersionedDocLangInfo).
			VersionedDocLangWithGuidInfo other = obj as VersionedDocLangWithGuidInfo;
			return (object)other != null && Equals((VersionedDocLangInfo)other) && DocumentGuid == other.DocumentGuid;
		}

		#endregion

		public override int GetHashCode()
		{
			// Two instances that differ only by DocumentGuid are not Equal and may hash differently.
			return ContentId.GetHashCode() ^ Version.GetHashCode() ^ TargetLangCode.GetHashCode() ^ DocumentGuid.GetHashCode();
		}

		public static bool operator !=(VersionedDocLangWithGuidInfo a, VersionedDocLangWithGuidInfo b) 
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return string.Format("{0}, DocumentGuid: {1}", base.ToString(), DocumentGuid);
		}

	}

}
