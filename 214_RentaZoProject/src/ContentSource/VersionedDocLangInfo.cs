using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ContentSource
{
	/// <summary>
	/// Combines content id, version, and target language code.
	/// The CP content IDs are paths relative to the content
	/// repository root (i.e. they include the content's
	/// folder.)
	/// </summary>
	public class VersionedDocLangInfo : IComparable, IComparable<VersionedDocLangInfo>, IEquatable<VersionedDocLangInfo>
	{
		public readonly string ContentId;
		public string Version;
		public readonly string TargetLangCode;

		/// <summary>
		/// Create an instance of this class from its pieces.
		/// </summary>
		/// <param name="contentId">Content ID</param>
		/// <param name="version">Version</param>
		/// <param name="targetLangCode">Target language</param>
		public VersionedDocLangInfo(string contentId, string version, string targetLangCode)
		{
			ContentId = contentId;
			Version = version;
			TargetLangCode = targetLangCode;
		}

		/// <summary>
		/// Create an instance of this class from a versioned
		/// content ID and a target language.
		/// </summary>
		/// <param name="versionedContentId">Versioned content ID</param>
		/// <param name="targetLangCode">Target language</param>
		public VersionedDocLangInfo(string versionedContentId, string targetLangCode)
		{
			CpVersionedDocInfo vdi = CpHelper.GetVersionedDocInfoFromContentId(versionedContentId);
			ContentId = vdi.ContentId;
			Version = vdi.Version;
			TargetLangCode = targetLangCode;
		}

		#region IComparable methods

		/// <summary>
		/// Ordering looks at ContentId, then TargetLangCode, and ignores Version. So two instances
		/// can compare as 0 and still be unequal under Equals.
		/// </summary>
		public int CompareTo(VersionedDocLangInfo other)
		{
			int r = ContentId.CompareTo(other.ContentId);
			return (r == 0) ? TargetLangCode.CompareTo(other.TargetLangCode) : r;
		}

		#endregion

		#region IEquatable methods

		/// <summary>
		/// Whether this object is equal to an other one.
		/// </summary>
		/// <param name="other">Other object</param>
		/// <returns>True if it is the same content ID, version and target language</returns>
		public bool Equals(VersionedDocLangInfo other)
		{
			// The object cast avoids calling the overloaded == and recursing. Equality needs
			// ContentId, Version and TargetLangCode all to match.
			return (object)other != null && ContentId == other.ContentId && Version == other.Version && TargetLangCode == other.TargetLangCode;
		}

		/// <summary>
		/// Whether this object is a VersionedDocLangInfo that equals
		/// to the other object.
		/// </summary>
		/// <param name="obj">Another object</param>
		/// <returns>True if it is a VersionedDocLangInfo and as such it is the same content ID, version and target language</returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as VersionedDocLangInfo);
		}

		#endregion

		public override int GetHashCode()
		{
			// Version is public and mutable. Changing it while the object is a dictionary or set
			// key makes that entry unreachable. A null field throws here.
			return ContentId.GetHashCode() ^ Version.GetHashCode() ^ TargetLangCode.GetHashCode();
		}

		public int CompareTo(object obj)
		{
			// A non-VersionedDocLangInfo argument throws InvalidCastException here, not
			// ArgumentException.
			return this.CompareTo((VersionedDocLangInfo)obj);
			
		}

		public static bool operator ==(VersionedDocLangInfo a, VersionedDocLangInfo b) 
		{
			// The reference check first makes null == null true without calling Equals.
			if((object)a == (object)b)
			{
				return true;
			}

			if((object)a == null || (object)b == null)
			{
				return false;
			}

			return a.Equals(b);
		}

		public static bool operator !=(VersionedDocLangInfo a, VersionedDocLangInfo b) 
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return string.Format("ContentId: {0}, Version: {1}, TargetLangCode: {2}", ContentId, Version, TargetLangCode);
		}


		public static PathEqualityComparer GetPathEqualityComparer()
		{
			return new PathEqualityComparer();
		}

		/// <summary>
		/// This comparer matches on ContentId only. For example, the same path in two languages or
		/// two versions counts as a duplicate.
		/// </summary>
		public class PathEqualityComparer : IEqualityComparer<VersionedDocLangInfo>
		{
			#region IEqualityComparer implementation

			public bool Equals(VersionedDocLangInfo x, VersionedDocLangInfo y)
			{
				// Either argument being null throws here.
				return x.ContentId == y.ContentId;
			}

			public int GetHashCode(VersionedDocLangInfo obj)
			{
				return obj.ContentId.GetHashCode();
			}

			#endregion

		}
		
	}

}
