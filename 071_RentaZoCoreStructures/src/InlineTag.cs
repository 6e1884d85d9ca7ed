/*
 * Represents an inline markup tag as a tag type, a non-empty name and an ordered attribute array,
 * and gives it value semantics. Equality and hashing run at a chosen AttributeComparisonLevel. The
 * full NameValueLocationComparison level keeps its hash cached in the instance, and both the
 * static Equals and GetHashCodeWithOptions use that cache. Persistence goes through the compact
 * ByteBuffer format, which ISerializable wraps as one byte array, so the compact writer and reader
 * must keep the same flag and field order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures;

[DebuggerDisplay("{Ddt}")]
[Serializable]
public class InlineTag : ICompactSerializable, ISerializable
{
	public enum AttributeComparisonLevel
	{
		NoComparison,
		NameValueComparison,
		/// <summary>
		/// WithAttributesIncludingTextualContent and AllAttributes below share
		/// NameValueLocationComparison's value, so passing either one takes the cached-hash and
		/// hash short-circuit paths exactly like the full level.
		/// </summary>
		NameValueLocationComparison, Content, TagSignature, TagCount,
		// 082's import worker: attribute names only
		AttributeName,
		// 222's TargetValidity and ConfigValidity: attributes compared with the rows holding their text
		WithAttributesIncludingTextualContent = NameValueLocationComparison,
		// 147's DefaultCommandHandler (tag copy): every attribute compared, as StandardAttributeFlags.All
		AllAttributes = NameValueLocationComparison
	}

	public enum StandardAttributeFlags { All = (int)AttributeComparisonLevel.NameValueLocationComparison }

	/// <summary>
	/// Shared by every tag built with a null attribute list, so AttrCount and the attribute loops
	/// see zero attributes instead of null.
	/// </summary>
	private static readonly AttrValPair[] emptyAttrValArr = new AttrValPair[0];

	private readonly InlineTagTypes tagType;

	private readonly string name;

	private readonly AttrValPair[] attrs;

	private int hash;

	private bool hashCalculated;

	public string Ddt
	{
		get
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("<");
			if (TagType == InlineTagTypes.Close)
			{
				stringBuilder.Append("/");
			}
			stringBuilder.Append(Name);
			foreach (AttrValPair attribute in Attributes)
			{
				stringBuilder.Append(" " + attribute.Name + "='" + (attribute.IsTranslatable ? "@trans" : attribute.ValueString) + "'");
			}
			if (TagType == InlineTagTypes.Empty)
			{
				stringBuilder.Append("/");
			}
			stringBuilder.Append(">");
			return stringBuilder.ToString();
		}
	}

	public InlineTagTypes TagType => tagType;

	public string Name => name;

	public int AttrCount => attrs.Length;

	public AttrValPair GetAttrAt(int pos)
	{
		return attrs[pos];
	}

	/// <summary>
	/// Returns the first attribute whose name matches by ordinal string equality, or null when none
	/// does.
	/// </summary>
	public AttrValPair GetAttr(string attName)
	{
		AttrValPair[] array = attrs;
		foreach (AttrValPair attrValPair in array)
		{
			if (attrValPair.Name == attName)
			{
				return attrValPair;
			}
		}
		return null;
	}

	public IEnumerable<AttrValPair> Attributes => attrs;

	public InlineTag(InlineTagTypes tagType, string name, params AttrValPair[] attrs)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException("name", "Inline tag name cannot be null or empty");
		}
		this.tagType = tagType;
		this.name = name;
		// The array is kept by reference, not copied, and a null list becomes the shared empty
		// array.
		this.attrs = attrs ?? emptyAttrValArr;
	}

	public override int GetHashCode()
	{
		if (hashCalculated)
		{
			return hash;
		}
		hash = getHashCode(AttributeComparisonLevel.NameValueLocationComparison);
		hashCalculated = true;
		return hash;
	}

	public int GetHashCodeWithOptions(AttributeComparisonLevel compLevel)
	{
		if (compLevel == AttributeComparisonLevel.NameValueLocationComparison)
		{
			return GetHashCode();
		}
		return getHashCode(compLevel);
	}

	/// <summary>
	/// Every level other than NoComparison folds in each attribute's own GetHashCode in order, so
	/// all those levels yield the same value; NoComparison hashes only type and name. Example: with
	/// no attributes the result is (int)tagType * 31 + hash(name) at any level.
	/// </summary>
	private int getHashCode(AttributeComparisonLevel compLevel)
	{
		int num = (int)tagType;
		num = num * 31 + StringHasher.GetHash(name);
		if (compLevel != AttributeComparisonLevel.NoComparison)
		{
			AttrValPair[] array = attrs;
			foreach (AttrValPair attrValPair in array)
			{
				num = num * 31 + attrValPair.GetHashCode();
			}
		}
		return num;
	}

	/// <summary>
	/// Skips attributes that the tag definition marks as not content-specific. Recomputed on every
	/// call, so it never overwrites the cached hash of GetHashCode.
	/// </summary>
	public int GetHashCodeForMonolingualReview(TagDefinition tagDef)
	{
		int num = (int)tagType;
		num = num * 31 + StringHasher.GetHash(name);
		HashSet<string> hashSet = new HashSet<string>();
		// Without a tag definition, or with no entry for this tag's name, nothing is excluded and
		// the result equals the full-level hash.
		if (tagDef != null && tagDef.GetTag(name) != null)
		{
			foreach (TagDefinitionAttribute attribute in tagDef.GetTag(name).Attributes)
			{
				if (!attribute.ContentSpecific && !hashSet.Contains(attribute.Name))
				{
					hashSet.Add(attribute.Name);
				}
			}
		}
		AttrValPair[] array = attrs;
		foreach (AttrValPair attrValPair in array)
		{
			if (!hashSet.Contains(attrValPair.Name))
			{
				num = num * 31 + attrValPair.GetHashCode();
			}
		}
		return num;
	}

	/// <summary>
	/// Attributes are compared pairwise by position, so the same attributes in a different order
	/// make the tags unequal. The cached-hash shortcut runs only at the full level, the one level
	/// whose hash is cached.
	/// </summary>
	public static bool Equals(InlineTag it1, InlineTag it2, AttributeComparisonLevel compLevel = AttributeComparisonLevel.NameValueLocationComparison)
	{
		if (it1 == null)
		{
			return it2 == null;
		}
		if (it2 == null)
		{
			return false;
		}
		if (compLevel == AttributeComparisonLevel.NameValueLocationComparison && it1.GetHashCode() != it2.GetHashCode())
		{
			return false;
		}
		if (it1.tagType != it2.tagType)
		{
			return false;
		}
		if (it1.name != it2.name)
		{
			return false;
		}
		if (compLevel == AttributeComparisonLevel.NoComparison)
		{
			return true;
		}
		if (it1.attrs == null && it2.attrs != null || it1.attrs != null && it2.attrs == null)
		{
			return false;
		}
		if (it1.attrs != null)
		{
			if (it1.attrs.Length != it2.attrs.Length)
			{
				return false;
			}
			for (int i = 0; i != it1.attrs.Length; i++)
			{
				if (!AttrValPair.Equals(it1.attrs[i], it2.attrs[i], compLevel))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Uses the full level, matching GetHashCode, so equal tags also hash alike as dictionary or
	/// set keys.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj != null && obj is InlineTag && Equals(this, obj as InlineTag, AttributeComparisonLevel.NameValueLocationComparison))
		{
			return true;
		}
		return false;
	}

	public bool IsNonEditable
	{
		get
		{
			if (!(name == "tw:it"))
			{
				return name == "st:it";
			}
			return true;
		}
	}

	/// <summary>
	/// The whole tag travels as one compact byte array under the compactbytes key; the
	/// deserialization constructor below reads it back.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
	}

	public InlineTag(SerializationInfo info, StreamingContext context)
		: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
	{
	}

	public void CompactSave(ByteBuffer buf)
	{
		CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
		// Only the low two bits of the tag type are written, as flags 1 and 2; the reader adds 1
		// and 2 back, so type value 3 sets both flags and reloads as 3.
		byte b = (byte)TagType;
		if ((b & 1) != 0)
		{
			compactSerializationHelper.SetFlag(1);
		}
		if ((b & 2) != 0)
		{
			compactSerializationHelper.SetFlag(2);
		}
		// Flag 3 marks a non-empty attribute list, so a tag without attributes stores no array at
		// all.
		if (attrs.Length != 0)
		{
			compactSerializationHelper.SetFlag(3);
		}
		compactSerializationHelper.SaveFlags();
		buf.WriteString(Name);
		if (attrs.Length != 0)
		{
			buf.CompactSaveArray(attrs, false);
		}
	}

	public InlineTag(ByteBuffer buf)
	{
		CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
		byte b = 0;
		if (compactSerializationHelper.IsFlagSet(1))
		{
			b++;
		}
		if (compactSerializationHelper.IsFlagSet(2))
		{
			b++;
			b++;
		}
		tagType = (InlineTagTypes)b;
		name = buf.ReadString();
		// A missing flag 3 yields a fresh empty array, matching the save side that omits empty
		// lists.
		if (compactSerializationHelper.IsFlagSet(3))
		{
			attrs = buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new AttrValPair(b));
		}
		else
		{
			attrs = new AttrValPair[0];
		}
		// When the helper reports a skip region, the reader moves to its end before the tag is
		// complete.
		if (compactSerializationHelper.GetSkipBytes())
		{
			compactSerializationHelper.SkipToEndOfSkipRegion();
		}
	}
}
