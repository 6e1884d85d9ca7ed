using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Represents a section tag - that is, a tag outside the source text.
	/// </summary>
	[DebuggerDisplay("{ddt}")]
	public class SectionTag
	{
		/// <summary>
		/// Types od the tag.
		/// </summary>
		public enum Types
		{
			/// <summary>
			/// Opening tag.
			/// </summary>
			Open,
			/// <summary>
			/// Closing tag.
			/// </summary>
			Close,
			/// <summary>
			/// Empty tag.
			/// </summary>
			Empty,
			// The names the newer filters (XLIFF 2, MXLIFF, PO, JSON, SRT) use for the same three kinds.
			Opening = Open,
			Closing = Close,
			Standalone = Empty
		}

		/// <summary>
		/// Converts the native <see cref="Types"/> to <see cref="InlineTagTypes"/>.
		/// </summary>
		/// <param name="types">The SectionTag type.</param>
		public static InlineTagTypes ToCoreStruct(Types types)
		{
			switch (types)
			{
				case Types.Open:
					return InlineTagTypes.Open;
				case Types.Close:
					return InlineTagTypes.Close;
				case Types.Empty:
					return InlineTagTypes.Empty;
				default:
					// Any value outside the three named members throws; there is no default
					// mapping.
					throw new ArgumentOutOfRangeException("types");
			}
		}

		/// <summary>
		/// Convert core to SectionTag type
		/// </summary>
		/// <param name="types">Inline tag type</param>
		public static Types FromCoreStruct(InlineTagTypes types)
		{
			switch (types)
			{
				case InlineTagTypes.Open:
					return Types.Open;
				case InlineTagTypes.Close:
					return Types.Close;
				case InlineTagTypes.Empty:
					return Types.Empty;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Gets or sets the name of the tag.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// Rejects null and empty names, so every constructed tag has a usable name.
				if (String.IsNullOrEmpty(value))
					throw new ArgumentException("Tag name must be non-null and not empty.");

				name = value;
			}
		}
		private string name;

		/// <summary>
		/// Gets list of all attributes in this tag.
		/// </summary>
		public List<SectionAttribute> Attributes { get { return attributes; } }
		private List<SectionAttribute> attributes = new List<SectionAttribute>();

		/// <summary>
		/// The <see cref="Types"/> of this tag.
		/// </summary>
		public Types TagType;

		/// <summary>
		/// Parameterless constructor used when loading from XML.
		/// </summary>
		private SectionTag()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SectionTag"/> class.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="name">The name.</param>
		public SectionTag(Types type, string name)
		{
			TagType = type;
			Name = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SectionTag"/> class.
		/// when direct transfer of inline tags from filters to segmenter is performed, this constructor is used
		/// for conversion from inline tag to section tag
		/// </summary>
		/// <param name="itag">inline tag to convert to section tag</param>
		public SectionTag(InlineTag itag)
		{
			this.Name = itag.Name;
			this.TagType = FromCoreStruct(itag.TagType);
			foreach (AttrValPair av in itag.Attributes)
			{
				SectionAttribute sa = new SectionAttribute(av.Name,av.ValueString);
				// An attribute counts as translatable if it is translatable either self-contained
				// or as a separate row.
				sa.IsTranslatable = av.IsSelfContainedTranslatable || av.IsSeparateRowTranslatable;
				this.Attributes.Add(sa);
			}
		}

		/// <summary>
		/// Clones this section tag.
		/// </summary>
		public SectionTag Clone()
		{
			// Goes through the public constructor, so the name is validated again, and attributes
			// are copied as new objects.
			SectionTag rslt = new SectionTag(TagType, Name);
			foreach (SectionAttribute sa in Attributes)
			{
				SectionAttribute newSa = new SectionAttribute(sa.Name, sa.Value);
				newSa.IsTranslatable = sa.IsTranslatable;
				rslt.Attributes.Add(newSa);
			}

			return rslt;
		}

		/// <summary>
		/// Serializes <see cref="SectionTag"/> to preview key string.
		/// </summary>
		/// <param name="sTag">Tag.</param>
		public static string GetPreviewKeyForSectionTag(SectionTag sTag)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<");
			// Builds a key such as <b id="1" /> or </b >. The space before the closing bracket is
			// always written.
			if (sTag.TagType == Types.Close) sb.Append("/");
			sb.Append(sTag.Name);
			foreach(SectionAttribute sa in sTag.Attributes)
			{
				// Translatable attributes are left out of the key, so tags that differ only in
				// them share one preview key. Only double quotes in values are escaped.
				if (!sa.IsTranslatable)
				{
					sb.Append(" " + sa.Name);
					sb.Append("=\"" + sa.Value.Replace("\"", "&quot;") + "\"");
				}
			}
			sb.Append(" ");
			if (sTag.TagType == Types.Empty) sb.Append("/");
			sb.Append(">");
			return sb.ToString();
		}

		/// <summary>
		/// Returns a hash code.
		/// </summary>
		public override int GetHashCode()
		{
			StringBuilder hashCode = new StringBuilder();
			hashCode.Append(this.name);
			hashCode.Append(this.TagType.ToString());
			foreach (SectionAttribute sa in this.attributes)
			{
				// Attribute hashes are concatenated in list order, so the same attributes in a
				// different order give a different hash.
				hashCode.Append(sa.GetHashCode());
			}
				
			return hashCode.ToString().GetHashCode();
		}

		private string ddt
		{
			get
			{
				string result = "<";
				if (TagType == Types.Close) result += "/";
				result += Name;
				foreach (SectionAttribute sa in attributes)
				{
					result += " " + sa.Name;
					result += "='";
					result += sa.Value;
					result += "'";
				}
				if (TagType == Types.Empty) result += "/";
				result += ">";
				return result;
			}
		}

		/// <summary>
		/// Loaded and saved part of the Section Tag
		/// </summary>
		internal const String Tag_SectionTag = "SectionTag";
		internal const String Attrib_Name = "Name";
		internal const String Attrib_TagType = "TagType";

		/// <summary>
		/// Saves a section tag.
		/// </summary>
		public void SaveDataContent(XmlWriter dest)
		{
			// save section tag
			dest.WriteStartElement(Tag_SectionTag);
			dest.WriteAttributeString(Attrib_Name, this.Name);
			dest.WriteAttributeString(Attrib_TagType, this.TagType.ToString());

			// save list if section attributes
			foreach (SectionAttribute sa in attributes)
			{
				sa.SaveDataContent(dest);
			}

			dest.WriteEndElement();
		}

		/// <summary>
		/// Loads a section tag.
		/// </summary>
		public static SectionTag LoadDataContent(XmlReader orig)
		{
			// verify with the caller that it has sent us on the right track
			if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_SectionTag)
			{
				throw new XmlException("Tag SectionTag not found, while loading XML!");
			}

			// The private constructor leaves Name null until the attribute below is read, and Name
			// rejects empty values.
			SectionTag rslt = new SectionTag();

			string name = orig.GetAttribute(Attrib_Name);
			if (name == null) throw new XmlException("Attrinute Name not found, while loading XML!");
			rslt.Name = name;

			string tagTypeStr = orig.GetAttribute(Attrib_TagType);
			if (tagTypeStr == null) throw new XmlException("Attrinute TagType not found, while loading XML!");
			// TryParse is case-sensitive here and also accepts numeric strings, so "5" passes as a
			// Types value that is not named in the enum.
			if (!Enum.TryParse<SectionTag.Types>(tagTypeStr, out rslt.TagType)) throw new XmlException("Attribute TagType is not correct!");

			// For a self-closing element the reader stays on the start element, whose name still
			// matches the check below.
			if (!orig.IsEmptyElement)
			{
				orig.Read(); // over start element of members
				while (orig.NodeType != XmlNodeType.EndElement && !orig.EOF)
				{
					// Only SectionAttribute start elements are loaded; whitespace and any other
					// nodes are skipped.
					if (orig.Name == SectionAttribute.Tag_SectionAttribute && orig.NodeType == XmlNodeType.Element)
					{
						SectionAttribute sa = SectionAttribute.LoadDataContent(orig);
						rslt.Attributes.Add(sa);
					}
					orig.Read();
				}
			}

			// After the loop the reader should sit on the SectionTag end element. A truncated
			// document ends at EOF and fails this check.
			if (orig.Name != Tag_SectionTag) throw new XmlException("Closing SectionTag not found!");

			return rslt;
		}


	}
}
