using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// An attribute is non-translatable (empty GUID), self-contained translatable (reserved GUID
	/// with its value held here), or translatable with its value stored in a separate document row
	/// identified by the GUID.
	/// </summary>
	public class AttrValPair : ICompactSerializable
	{
		private static Guid guidNonTrans = Guid.Empty;
		/// <summary>
		/// This reserved GUID marks self-contained translatable values, so it can never be used as
		/// a row GUID; the row-GUID constructor rejects it.
		/// </summary>
		internal static Guid GuidSelfContainedTrans = new Guid("00000000000000000000000000000001");

		private readonly string name;

		private readonly string valueString;

		private readonly Guid valueGuid;

		public string Name => name;

		/// <summary>
		/// This is true only for a real row GUID, meaning neither reserved value; only such pairs
		/// have a null value string.
		/// </summary>
		public bool IsSeparateRowTranslatable => valueGuid != guidNonTrans && valueGuid != GuidSelfContainedTrans;

		public bool IsSelfContainedTranslatable => valueGuid == GuidSelfContainedTrans;

		public bool IsTranslatable => valueGuid != guidNonTrans;

		public string ValueString
		{
			get
			{
				if (IsSeparateRowTranslatable)
				{
					throw new InvalidOperationException("Translatable attributes (with value in document row) do not have a value string.");
				}
				return valueString;
			}
		}

		public Guid ValueRowGuid
		{
			get
			{
				if (!IsSeparateRowTranslatable)
				{
					throw new InvalidOperationException("Attribute is not translated in a different row.");
				}
				return valueGuid;
			}
		}

		public override int GetHashCode()
		{
			// Separate-row pairs hash to the same value whatever their row GUID, because Equals
			// ignores the GUID at the default comparison level.
			int hash = StringHasher.GetHash(name);
			if (valueString != null)
			{
				hash = hash * 31 + StringHasher.GetHash(valueString);
			}
			hash *= 31;
			return (!IsSeparateRowTranslatable) ? (hash + valueGuid.GetHashCode()) : (hash + 3);
		}

		/// <summary>
		/// Compares two AttrValPair instances.
		/// </summary>
		/// <param name="nvp1">The first instance</param>
		/// <param name="nvp2">The second instance</param>
		/// <param name="compLevel">Comparison level: Name, Name + Value or Name + Value + Location</param>
		/// <returns>Equality</returns>
		public static bool Equals(AttrValPair nvp1, AttrValPair nvp2, InlineTag.AttributeComparisonLevel compLevel = InlineTag.AttributeComparisonLevel.NameValueComparison)
		{
			// Names are compared with ordinal string equality, so names differing only in case are
			// unequal.
			if (nvp1.name != nvp2.name)
			{
				return false;
			}
			if (compLevel == InlineTag.AttributeComparisonLevel.AttributeName)
			{
				return true;
			}
			// At the default level, two row-referencing pairs with the same name are equal even if
			// their rows differ; only NameValueLocationComparison also compares the GUIDs.
			if (nvp1.IsSeparateRowTranslatable && nvp2.IsSeparateRowTranslatable)
			{
				if (compLevel == InlineTag.AttributeComparisonLevel.NameValueLocationComparison && nvp1.ValueRowGuid != nvp2.ValueRowGuid)
				{
					return false;
				}
				return true;
			}
			if (nvp1.valueString != nvp2.valueString)
			{
				return false;
			}
			if (nvp1.valueGuid != nvp2.valueGuid)
			{
				return false;
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is AttrValPair attrVal)
			{
				return Equals(this, attrVal);
			}
			return false;
		}

		/// <summary>
		/// Initializes an AttrValPair with a constant attribute value
		/// </summary>
		/// <param name="name">Name</param>
		/// <param name="selfContainedTranslatable">Means that the attribute value of this attribute pair is self contained translatable, for this it can't reference outter attribrute, it must define it self</param>
		public AttrValPair(string name, string value, bool selfContainedTranslatable = false)
		{
			if (string.IsNullOrEmpty(name))
			{
				// An empty name is rejected too, although the exception type names only null.
				throw new ArgumentNullException("name", "Attribute name cannot be null or empty");
			}
			this.name = name;
			valueString = value;
			valueGuid = ((!selfContainedTranslatable) ? guidNonTrans : GuidSelfContainedTrans);
		}

		/// <summary>
		/// Initializes an AttrValPair with a GUID reference. The value of the
		/// attribute is stored in a document row (it is usually of some translatable
		/// type, e.g. Display Text)
		/// </summary>
		/// <param name="name">Name</param>
		/// <param name="rowGuid">The GUID of the document row in which the attribute's
		/// value is stored</param>
		public AttrValPair(string name, Guid rowGuid)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name", "Attribute name cannot be null");
			}
			// Both reserved GUIDs are refused, so a pair built here always reports
			// IsSeparateRowTranslatable.
			if (rowGuid == guidNonTrans)
			{
				throw new ArgumentException("Guid is reserved for nontranslatable attributes.", "rowGuid");
			}
			if (rowGuid == GuidSelfContainedTrans)
			{
				throw new ArgumentException("Guid is reserved for self-contained translatable attributes.", "rowGuid");
			}
			this.name = name;
			valueString = null;
			valueGuid = rowGuid;
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
			// Flag 1 means a value string follows and flag 2 means a GUID follows. An absent flag
			// reads back as null or the empty GUID, so nothing is lost by omitting those fields.
			if (valueString != null)
			{
				compactSerializationHelper.SetFlag(1);
			}
			if (valueGuid != Guid.Empty)
			{
				compactSerializationHelper.SetFlag(2);
			}
			compactSerializationHelper.SaveFlags();
			// Fields are written in a fixed order: the flags, the name, the optional value, then
			// the optional GUID. The loader reads them in the same order.
			buf.WriteString(name);
			if (valueString != null)
			{
				buf.WriteString(valueString);
			}
			if (valueGuid != Guid.Empty)
			{
				buf.WriteGUID(valueGuid);
			}
		}

		public AttrValPair(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			name = buf.ReadString();
			if (compactSerializationHelper.IsFlagSet(1))
			{
				valueString = buf.ReadString();
			}
			else
			{
				valueString = null;
			}
			if (compactSerializationHelper.IsFlagSet(2))
			{
				valueGuid = buf.ReadGUID();
			}
			else
			{
				valueGuid = Guid.Empty;
			}
			// This skips any trailing bytes in the skip region that this reader does not consume.
			if (compactSerializationHelper.GetSkipBytes())
			{
				compactSerializationHelper.SkipToEndOfSkipRegion();
			}
		}
	}
}
