/*
 * Pairs a converter with its localized display name and file type, and sorts lists of such pairs
 * for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class LocalizedConverter
	{
		public readonly string LocalizedName;
		public readonly string LocalizedFileType;
		public IDocumentConverter Converter;

		public LocalizedConverter(IDocumentConverter conv)
		{
			this.LocalizedName = RentaZoResourceManager.Instance.GetString("DocConverters." + conv.ToString());
			this.LocalizedFileType = DocumentConverterFactoryProvider.Instance.GetLocalizedFileType(conv);
			this.Converter = conv;
		}

		public override string ToString()
		{
			return LocalizedName;
		}

		/// <summary>
		/// Sorts the passed list in place with culture-sensitive string comparison and returns an
		/// array copy, so the caller's list is reordered too. A null name on the left side throws.
		/// </summary>
		public static LocalizedConverter[] SortForUiBasedOnName(List<LocalizedConverter> list)
		{
			list.Sort(new Comparison<LocalizedConverter>(
				delegate(LocalizedConverter x, LocalizedConverter y)
				{
					return x.LocalizedName.CompareTo(y.LocalizedName);
				}));

			return list.ToArray();
		}

		/// <summary>
		/// Works the same way as the name sort but is keyed on the localized file type.
		/// </summary>
		public static LocalizedConverter[] SortForUiBasedOnFileType(List<LocalizedConverter> list)
		{
			list.Sort(new Comparison<LocalizedConverter>(
				delegate(LocalizedConverter x, LocalizedConverter y)
				{
					return x.LocalizedFileType.CompareTo(y.LocalizedFileType);
				}));

			return list.ToArray();
		}
	}
}
