/*
 * Holds the tag name and the author and time attribute names that mark tracked insertions and
 * deletions, with value equality, so two settings naming the same tags and attributes compare and
 * hash alike.
 */
using System;

namespace RentaZo.DocConverters.XML
{
	public class TrackChangesRangeTagAndAttrNames
	{
		public string TagName;
		public string AuthorAttrName;
		public string TimeAttrName;

		public bool Equals(TrackChangesRangeTagAndAttrNames obj)
		{
			if (obj == null)
			{
				return false;
			}
			// The static string.Equals compares ordinally, and two null names count as equal.
			return string.Equals(TagName, obj.TagName) && 
				string.Equals(AuthorAttrName, obj.AuthorAttrName) &&
				string.Equals(TimeAttrName, obj.TimeAttrName);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TrackChangesRangeTagAndAttrNames);
		}

		public override int GetHashCode()
		{
			// Each non-null name is folded in as hash * 31 plus its own hash, starting from 19. A
			// null name is skipped, which stays consistent with Equals because null equals only
			// null.
			int hash = 19;
			if (TagName != null)
			{
				hash = hash * 31 + TagName.GetHashCode();
			}
			if (AuthorAttrName != null)
			{
				hash = hash * 31 + AuthorAttrName.GetHashCode();
			}
			if (TimeAttrName != null)
			{
				hash = hash * 31 + TimeAttrName.GetHashCode();
			}
			return hash;
		}
	}

	public class TrackChangesTagAndAttrNames
	{
		public TrackChangesRangeTagAndAttrNames Insertion;
		public TrackChangesRangeTagAndAttrNames Deletion;

		public TrackChangesTagAndAttrNames(TrackChangesRangeTagAndAttrNames insertion, TrackChangesRangeTagAndAttrNames deletion)
		{
			Insertion = insertion;
			Deletion = deletion;
		}

		public bool Equals(TrackChangesTagAndAttrNames obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Object.Equals handles null parts and otherwise calls the range class's override.
			return Object.Equals(Insertion, obj.Insertion) && Object.Equals(Deletion, obj.Deletion);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TrackChangesTagAndAttrNames);
		}

		public override int GetHashCode()
		{
			int hash = 19;
			if (Insertion != null)
			{
				hash = hash * 31 + Insertion.GetHashCode();
			}
			if (Deletion != null)
			{
				hash = hash * 31 + Deletion.GetHashCode();
			}
			return hash;
		}
	}
}
