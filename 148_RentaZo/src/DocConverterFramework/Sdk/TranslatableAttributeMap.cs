using System;
using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Stores a mapping of translatable attribute [values] identified by indexes, and their
	/// translations which are in other attributes, also identified by the indexes.
	/// </summary>
	public class TranslatableAttributeMap
	{
		/// <summary>
		/// Records the index of a text holder (that is, the entry for a translatable attribute.)
		/// </summary>
		/// <param name="idx">Index.</param>
		public void RecordIndex(int idx)
		{
			// Duplicates are checked before the sign, so a repeated negative index throws
			// InvalidOperationException, not ArgumentException.
			if (items.Find(x => x.TextHolderIdx == idx) != null)
				throw new InvalidOperationException("Index already present in map.");

			if (idx < 0)
				throw new ArgumentException("Index must be non-negative.");

			items.Add(new Item() { TextHolderIdx = idx });
		}

		/// <summary>
		/// Records an association of an index and a source-side attribute.
		/// </summary>
		/// <param name="idx">Index of the text holder.</param>
		/// <param name="attr">Attribute instance on the source side.
		/// Its value holds the translatable text.</param>
		public void RecordSourceForIndex(int idx, SectionAttribute attr)
		{
			// The index must have been recorded with RecordIndex first, and each index takes one
			// source attribute only.
			var item = items.Find(x => x.TextHolderIdx == idx);

			if (item == null)
				throw new InvalidOperationException("Index not present in map.");

			if (item.SrcAttr != null)
				throw new InvalidOperationException("Source-side attribute has already been recorded for index.");

			item.SrcAttr = attr;
		}

		/// <summary>
		/// Records an association of a target-side attribute with an index.
		/// </summary>
		/// <param name="idx">Index.</param>
		/// <param name="attr">Attribute instance on the target side.
		/// Its value holds the translated text.</param>
		public void RecordTargetForIndex(int idx, SectionAttribute attr)
		{
			// Strict form: an unknown index throws instead of returning false.
			_ = TryRecordTargetForIndex(idx, attr, true);
		}

		/// <summary>
		/// Records a self-contained translatable attribute.
		/// </summary>
		/// <param name="attr">Attribute instance on the target side.</param>
		public void RecordSelfContainedTranslatable(SectionAttribute attr)
		{
			// Duplicates are not checked, and lookups are done by Contains on the list.
			selfContainedTranslatableAttributes.Add(attr);
		}

		private List<SectionAttribute> selfContainedTranslatableAttributes = new List<SectionAttribute>();

		/// <summary>
		/// Records a target-side attribute that refers to an existing (index, source-attribute) pair.
		/// </summary>
		/// <param name="idx">Index.</param>
		/// <param name="attr">Attribute, on the target side.</param>
		/// <returns>True if the target attribute was recorded, false if it was not.</returns>
		/// <exception cref="InvalidOperationException">
		/// Thrown if the index has been recorded before, and a target-side attribute has already been
		/// established for it.
		/// </exception>
		public bool TryRecordTargetForIndex(int idx, SectionAttribute attr, bool throwErrorIfIndexNotFound)
		{
			var item = items.Find(x => x.TextHolderIdx == idx);

			if (item == null)
			{
				if (throwErrorIfIndexNotFound)
					throw new InvalidOperationException("Index not present in map.");
				return false;
			}

			// A target that is already set throws even in the non-throwing mode; only a missing
			// index returns false.
			if (item.TrgAttr != null)
				throw new InvalidOperationException("Target-side attribute has already been recorded for index.");

			item.TrgAttr = attr;
			return true;
		}

		/// <summary>
		/// Gets the index of a text holder of which the given attribute is the source.
		/// </summary>
		/// <param name="attr">Attribute as source of a text holder.</param>
		/// <returns>
		/// Index of the text holder, or -1 if the attribute is not marked as a source.
		/// </returns>
		public int GetIndexForSrcAttr(SectionAttribute attr)
		{
			// Matching is by reference, so an equal-valued copy of the attribute, such as one made
			// by Clone, is not found.
			var item = items.Find(x => object.ReferenceEquals(x.SrcAttr, attr));
			if (item == null)
				return -1;
			return item.TextHolderIdx;
		}

		/// <summary>
		/// Gets the index of a text holder of which the given attribute is the target.
		/// </summary>
		/// <param name="attr">Attribute recorded as target.</param>
		/// <returns>
		/// Index of the text holder, or -1 if the attribute is not marked as a target.
		/// </returns>
		public int GetIndexForTrgAttr(SectionAttribute attr)
		{
			var item = items.Find(x => object.ReferenceEquals(x.TrgAttr, attr));
			if (item == null)
				return -1;
			return item.TextHolderIdx;
		}

		/// <summary>
		/// All indexes that have been recorded in this map.
		/// </summary>
		public int[] Indexes
		{
			get
			{
				var retInt = new int[items.Count];

				for (int i = 0; (i != items.Count); ++i)
				{
					retInt[i] = items[i].TextHolderIdx;
				}

				return retInt;
			}
		}
		
		/// <summary>
		/// Clones the instance.
		/// </summary>
		/// <returns></returns>
		public TranslatableAttributeMap Clone()
		{
			// The clone gets new attribute objects, so reference lookups against the old
			// attributes miss. Self-contained attributes are copied by reference.
			var ret = new TranslatableAttributeMap();
			ret.selfContainedTranslatableAttributes.AddRange(selfContainedTranslatableAttributes);
			foreach (var itm in items)
			{
				var itmClone = new Item() { TextHolderIdx = itm.TextHolderIdx };
				if (itm.SrcAttr != null)
					itmClone.SrcAttr = new SectionAttribute(itm.SrcAttr.Name, itm.SrcAttr.Value);
				if (itm.TrgAttr != null)
					itmClone.TrgAttr = new SectionAttribute(itm.TrgAttr.Name, itm.TrgAttr.Value);

				ret.items.Add(itmClone);
			}
			return ret;
		}

		/// <summary>
		/// Checks whether the given attribute is recorded as a self-contained translatable attribute
		/// in this map.
		/// </summary>
		/// <param name="sa">Attribute.</param>
		/// <returns>True if it is, false if not.</returns>
		public bool IsSelfContainedTranslatable(SectionAttribute sa)
		{
			return selfContainedTranslatableAttributes.Contains(sa);
		}

		private readonly List<Item> items = new List<Item>();

		private class Item
		{
			/// <summary>
			/// -1 marks an item that has no index yet; RecordIndex always sets a non-negative
			/// value.
			/// </summary>
			public int TextHolderIdx = -1;
			public SectionAttribute SrcAttr;
			public SectionAttribute TrgAttr;
		}
	}
}
