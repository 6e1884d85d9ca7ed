using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using RentaZo.Common;

namespace RentaZo.DocConverters.SDLXLIFF
{
	/// <summary>
	/// Representing a sdlxliff tag that is defined in the tag catalog
	/// </summary>
	public class SDLXLIFFTag
	{
		#region enums
		public enum TagType
		{
			NotSet = 0,
			/// <summary>
			/// For example lockedContent
			/// </summary>
			SpecialTag,
			/// <summary>
			/// ph element
			/// For example linebreaks, tabs, footnotes
			/// </summary>
			PlaceHolder,
			/// <summary>
			/// For example style, hyperlink, bold, italic...
			/// </summary>
			TagPair
		}
		#endregion

		#region Private members
		TagType type = TagType.NotSet;
		PairTag bpt, ept;
		string openTagValue = string.Empty;
		string closeTagValue = string.Empty;
		string formatIdentifier = string.Empty;
		string properties;
		string eptProperties;
		List<string> otherValuesInBptPropsTag = new List<string>();
		bool hasDisplayTextValue = false;
		bool displayTextAlreadyClaculated = false;
		#endregion
		#region Properties
		public TagType Type
		{
			get { return type; }
			set { type = value; }
		}
		public bool IsTagPairType
		{
			get { return type == TagType.TagPair; }
		}
		public PairTag Bpt
		{
			get
			{
				if (Type != TagType.TagPair)
				{
					throw new Exception("Tag does not have a bpt tag.");
				}
				return bpt;
			}
		}
		public PairTag Ept
		{
			get
			{
				if (Type != TagType.TagPair)
				{
					throw new Exception("Tag does not have a ept tag.");
				}
				return ept;
			}
		}
		public string OpenTagValue
		{
			get { return openTagValue; }
			set { openTagValue = value; }
		}
		public string CloseTagValue
		{
			get
			{
				if (Type != TagType.TagPair)
				{
					throw new Exception("Tag does not have a close tag value.");
				}
				return closeTagValue;
			}
			set {
				if (Type != TagType.TagPair)
				{
					throw new Exception("Tag should not have a close tag value.");
				}
				closeTagValue = value; }
		}
		public string FormatIdentifier
		{
			get
			{
				if (Type != TagType.TagPair)
				{
					throw new Exception("Tag does not hold a reference to a format identifier.");
				}
				if (formatIdentifier == null)
				{
					throw new Exception("Tag does not hold a reference to a format identifier.");
				}
				return formatIdentifier;
			}
			set
			{
				if (Type != TagType.TagPair)
				{
					throw new Exception("Tag should not hold a reference to a format identifier.");
				}
				formatIdentifier = value;
			}
		}
		public bool HasFormatIdentifier
		{
			get {
				if (Type != TagType.TagPair)
				{
					throw new Exception("Tag does not hold a reference to a format identifier.");
				}
				return formatIdentifier != null; }
		}
		public string Properties
		{
			get { return properties; }
			set { properties = value; }
		}
		public bool HasOtherValuesInBptPropsTag
		{
			get { return otherValuesInBptPropsTag.Count > 0; }
		}
		public string EptProperties
		{
			get { return eptProperties; }
		}
		public string LongOpenTagDisplayText {  get; private set; }
		public string LongCloseTagDisplayText { get; private set; }
		public string MediumOpenTagDisplayText { get; private set; }
		public string MediumCloseTagDisplayText { get; private set; }
		#endregion

        #region Constructor
        private SDLXLIFFTag() { }
        public SDLXLIFFTag(string openTagValue, string closeTagValue, string formatIdentifier, PairTag bpt, PairTag ept, string bptProperties,
                           string eptProperties = "")
        {
            type = TagType.TagPair;
            this.openTagValue = openTagValue;
			this.closeTagValue = closeTagValue;
			this.formatIdentifier = formatIdentifier;
			this.properties = bptProperties;
			this.eptProperties = eptProperties;
			this.bpt = bpt;
			this.ept = ept;
        }
		public SDLXLIFFTag(TagType type, string openTagValue, string properties)
		{
			this.type = type;
			this.openTagValue = openTagValue;
			this.properties = properties;
		}
		#endregion Constructor

		/// <summary>
		/// Read the sdlxliff tag catalog
		/// </summary>
		public static SDLXLIFFTagCatalog ReadSDLXliffTagCatalog(string tagDefs, out int maxIndex, Extension ext, List<string> notProcessedElementList)
		{
			maxIndex = 0;
			SDLXLIFFTagCatalog tagCatalog = new SDLXLIFFTagCatalog();

			// Load from XML
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(tagDefs);
			// tag nodes
			XmlNodeList tagNodes = xmlDoc.GetElementsByTagName("tag");
			// If no "tag" element is found under its plain name, the lookup is repeated with the
			// SDLXLIFF namespace URI.
			if (tagNodes.Count == 0)
			{
				// if no found with this namespace, try to use "http://sdl.com/FileTypes/SdlXliff/1.0" namespace
				tagNodes = xmlDoc.GetElementsByTagName("tag", "http://sdl.com/FileTypes/SdlXliff/1.0");
			}
			List<string> multipleLevelTags = new List<string>();
			foreach ( XmlElement tag in tagNodes)
			{
				string currentId = tag.GetAttribute("id");
				SDLXLIFFTag catalogTag = readSDLXliffTag(tag, currentId, multipleLevelTags, notProcessedElementList, ext);
	
				// Tags of type SpecialTag are read and validated but never added to the catalogue.
				// They still count toward maxIndex.
				if (catalogTag.Type == TagType.TagPair)
				{
					tagCatalog.AddTagPair(currentId, catalogTag, false);
				}
				else if (catalogTag.type == TagType.PlaceHolder)
				{
					tagCatalog.AddPlaceHolder(currentId, catalogTag);
				}

				// Gererate new indexes
				if (int.TryParse(currentId, out int index))
				{
					maxIndex = Math.Max(maxIndex, index);
				}
			}

			maxIndex = maxIndex + 1;
			tagCatalog.AddMultiLevelTags(multipleLevelTags);

			return tagCatalog;
		}

		private static SDLXLIFFTag readSDLXliffTag(XmlElement element, string currentId, List<string> tagsWithMultiLevelBpt, 
                                                   List<string> notProcessedElementList, Extension ext)
		{
			TagType type = TagType.NotSet;
			string openTagValue = string.Empty;
			string closeTagValue = string.Empty;
			string formatIdentifier = null;
			string properties = string.Empty;
			string eptProperties = string.Empty;
			bool openTagFound = false;
			bool closeTagFound = false;
			bool formatIdFound = false;
			PairTag bptTag = new PairTag(PairTag.PairTagType.bpt);
			PairTag eptTag = new PairTag(PairTag.PairTagType.ept);

			foreach ( XmlElement child in element.ChildNodes)
			{
				switch (child.LocalName) {
					case "bpt":
						if (!openTagFound)
						{
							openTagFound = true;
							type = TagType.TagPair;
							openTagValue = getValueFromElement(child, tagsWithMultiLevelBpt, currentId);
							bptTag.SetAttributes(child.Attributes);
						}
						else
						{
							throw new Exception("Duplicate open tag value (bpt) in tag catalog element with " + currentId + " id.");
						}
						break;
					case "ept":
						// An ept is accepted when no open value has been seen yet, or when the
						// open value came from a bpt. An ept after a ph or st throws. An ept seen
						// before the bpt is also accepted.
						if (!openTagFound || (openTagFound && type == TagType.TagPair))
						{
							closeTagFound = true;
							type = TagType.TagPair;
							closeTagValue = getValueFromElement(child, tagsWithMultiLevelBpt, currentId);
							eptTag.SetAttributes(child.Attributes);
						}
						else
						{
							throw new Exception("Open tag value different than bpd found in tag catalog element with " + currentId + " id.");
						}
						break;
					case "ph":
					case "st":
						// A ph or st must be the first typed child, and it must appear before any
						// fmt element, since a placeholder cannot carry a format identifier.
						if (type == TagType.NotSet && !formatIdFound)
						{
							openTagFound = true;
							type = child.LocalName == "ph" ? TagType.PlaceHolder : TagType.SpecialTag;
							openTagValue = getValueFromElement(child, tagsWithMultiLevelBpt, currentId);
						}
						else
						{
							throw new Exception("Other open or close tag value found before ph element or fmt element is present in tag catalog element with " + currentId + " id.");
						}
						break;
					case "fmt":
						// A fmt is allowed before or after the bpt/ept, but not after a ph or st.
						if (type == TagType.NotSet || type == TagType.TagPair)
						{
							formatIdFound = true;
							formatIdentifier = child.GetAttribute("id");
						}
						else
						{
							throw new Exception("Fmt tag should not be present in tag catalog element with " + currentId + " id.");
						}
						break;
					case "props":
					case "bpt-props":
						// The SDLXLIFF default namespace declaration, with its surrounding spaces,
						// is removed so the stored properties compare and write out without it. A
						// later props element overwrites an earlier one.
						properties = System.Text.RegularExpressions.Regex.Replace(child.OuterXml, " *xmlns=\"http://sdl.com/FileTypes/SdlXliff/1.0\" *", "");
						break;
					case "ept-props":
						eptProperties = System.Text.RegularExpressions.Regex.Replace(child.OuterXml, " *xmlns=\"http://sdl.com/FileTypes/SdlXliff/1.0\" *", "");
						break;
					default:
						// Unknown child names are collected once each in the caller's list and
						// otherwise ignored.
						if (!notProcessedElementList.Contains(child.LocalName))
						{
							notProcessedElementList.Add(child.LocalName);
						}
						break;
				}
			}

			// Every catalogue element has to yield a type, and a tag pair needs both bpt and ept.
			// Any missing piece throws with the tag id.
			if (type == TagType.NotSet)
			{
				throw new Exception("Type was not set in tag catalog element with " + currentId + " id.");
			}
			else if (type == TagType.TagPair)
			{
				if (!openTagFound)
				{
					throw new Exception("Open tag value missing in tag catalog element with " + currentId + " id.");
				}
				if (!closeTagFound)
				{
					throw new Exception("Close tag value missing in tag catalog element with " + currentId + " id.");
				}
				SDLXLIFFTag tagPair = new SDLXLIFFTag(openTagValue, closeTagValue, formatIdentifier, bptTag, eptTag, properties, eptProperties);
				tagPair.AddOtherValuesFromBptProps(ext);
				return tagPair;
			}
			else
			{
				if (!openTagFound)
				{
					throw new Exception("Open tag value missing in tag catalog element with " + currentId + " id.");
				}
				return new SDLXLIFFTag(type, openTagValue, properties);
			}
		}

		private static string getValueFromElement(XmlElement el, List<string> tagsWithMultiLevelBpt, string id)
		{
			if (el.ChildNodes.Count == 1 && el.FirstChild.NodeType == XmlNodeType.Text)
			{
				// The text is read unescaped, so '&' is escaped again to keep the value in the
				// same escaped form as the values built from child elements. For example "A&B"
				// becomes "A&amp;B".
				string value = el.InnerText.Replace("&", "&amp;");
				return removeInvalidCharacters(value);
			}
			else
			{
				// it would only be remembered if needed
				if (!tagsWithMultiLevelBpt.Contains(id))
				{
					tagsWithMultiLevelBpt.Add(id);
				}

				return removeInvalidCharacters(getValueFromChildren(el));
			}
		}

		/// <summary>
		/// Read the child elements of an xml element, they are part of the value
		/// </summary>
		/// <param name="el"></param>
		/// <returns></returns>
		private static string getValueFromChildren(XmlElement el)
		{
			StringBuilder val = new StringBuilder();
			foreach (XmlNode node in el.ChildNodes)
			{
				switch (node.NodeType)
				{
					case XmlNodeType.Element:
						val.Append("&lt;" + node.Name);
						// Add attributes
						foreach (XmlAttribute att in node.Attributes)
						{
							// don't add the xmlns attributes
							if (att.Name != "xmlns" && att.Value != "http://sdl.com/FileTypes/SdlXliff/1.0")
							{
								val.Append(" " + att.Name + "=&quot;" + att.Value + "&quot;");
							}
						}
						val.Append("&gt;");
						// Add child nodes
						if (node.HasChildNodes)
						{
							val.Append(getValueFromChildren(node as XmlElement));
						}
						// Close
						val.Append("&lt;/" + node.Name + "&gt;");
						break;
					default:
						val.Append(node.InnerText.Replace("&", "&amp;"));
						break;
				}
			}
			return val.ToString();
		}

		/// <summary>
		/// Remove invalid characters from the given text
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		private static string removeInvalidCharacters(string text)
		{
            // Characters that XmlConvert.IsXmlChar rejects are dropped rather than escaped, so the
            // value can still be written into XML. Surrogate halves are tested one at a time.
            char[] goodCharactersData = text.Where(ch => XmlConvert.IsXmlChar(ch)).ToArray();
            return new string(goodCharactersData);
        }

		/// <summary>
		/// Look for other formatting values hidden in the bpt-props tag
		/// </summary>
		/// <param name="ext"></param>
		public void AddOtherValuesFromBptProps(Extension ext)
		{
			// A null or empty properties string is skipped. Hidden values are only looked for in
			// DOCX and PPTX.
			if (string.IsNullOrEmpty(properties))
				return;
			if (ext == Extension.DOCX || ext == Extension.PPTX)
			{
				string keyValueAttribute = FormatingInfoForExtensions.GetKeyAttributeOfValueElement(ext);
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(properties);
				XmlNode props = xmlDoc.FirstChild;
				foreach (XmlNode el in props.ChildNodes)
				{
					XmlNode childNode = el as XmlNode;
					// Get value elements
					if (childNode.Name == "value")
					{
						bool containsKeyValueAttribute = false;

						// Returns the attribute collection of the given element, if it contains the key value attribute
						foreach (XmlAttribute attribute in childNode.Attributes)
						{
							// Only "value" children whose key equals the extension's key attribute
							// are examined. All others are ignored.
							if (attribute.Name == "key" && attribute.Value == keyValueAttribute)
							{
								containsKeyValueAttribute = true;
							}
						}

						if (containsKeyValueAttribute)
						{
							// Get child attribute's of the given element, and return with the other formatting values found
							Dictionary<string, string> otherValues = checkForOtherValues(childNode, ext);

							if (otherValues.Count > 0)
							{

								// Add those values to the openTagValue
								addValuesFoundToOpenTag(otherValues, ref openTagValue);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Look for other values in the attributes that are not supposed to be visible and not included in the openTagValue
		/// </summary>
		/// <param name="node"></param>
		/// <param name="ext"></param>
		/// <returns></returns>
		private Dictionary<string, string> checkForOtherValues(XmlNode node, Extension ext)
		{
			XmlDocument rPrDoc = new XmlDocument();
			// The first child of the value element holds escaped run-property XML as text. It is
			// parsed with namespaces turned off, so prefixed names such as "w:spacing" keep their
			// prefix in LocalName.
			using (System.IO.StringReader reader = new System.IO.StringReader(node.FirstChild.Value)) {
				using ( XmlTextReader localReader = new XmlTextReader(reader) { Namespaces = false })
				{
					rPrDoc.Load(localReader);
					switch (ext)
					{
						case Extension.DOCX:
							{
								return checkForOtherValuesDocx(rPrDoc.FirstChild as XmlNode);
							}
						case Extension.PPTX:
							{
								return checkForOtherValuesPptx(rPrDoc.FirstChild as XmlNode);
							}
						default:
							{
								throw new Exception("This extension should not be checked for any formatting hidden in bpt-props tag!");
							}
					}
				}
			}
		}

		/// <summary>
		/// Look for other keys and values in docx, store the info in a Dictionary and return it
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private Dictionary<string, string> checkForOtherValuesDocx(XmlNode node)
		{
			Dictionary<string, string> otherValues = new Dictionary<string, string>();
			foreach (XmlNode rPrValue in node.ChildNodes)
			{
				// Get contents node, because that is the only appropriate value source in this case
				switch (rPrValue.LocalName)
				{
					// Check for spacing exception
					case "w:spacing":
						{
							string value = string.Empty;
							foreach (XmlAttribute attribute in rPrValue.Attributes)
							{
								// Because namespaces are off, the attribute LocalName includes the
								// "w:" prefix.
								if (attribute.LocalName == "w:val")
								{
									value = attribute.Value;
								}
							}
							// Adding a second spacing element to the same node would throw on the
							// duplicate key.
							otherValues.Add("spacing", value);
							break;
						}
				}
			}
			return otherValues;
		}

		/// <summary>
		/// Look for other keys and values in pptx, store the info in a Dictionary and return it
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private static Dictionary<string, string> checkForOtherValuesPptx(XmlNode node)
		{
			Dictionary<string, string> otherValues = new Dictionary<string, string>();

			// Get values directly from the parent attributes
			foreach (XmlAttribute attribute in node.Attributes)
			{
				switch (attribute.LocalName)
				{
					case "spc":
						{
							otherValues.Add(attribute.LocalName, attribute.Value);
							break;
						}
				}
			}

			foreach (XmlNode rPrValue in node.ChildNodes)
			{
				// Get contents node, because that is the only appropriate value source in this case
				switch (rPrValue.LocalName)
				{
					// Check for highlight exception
					case "a:highlight":
						{
							string value = string.Empty;
							// The highlight value is read from the first child element, the colour
							// element, rather than from a:highlight itself.
							foreach (XmlAttribute attribute in rPrValue.FirstChild.Attributes)
							{
								if (attribute.LocalName == "val")
								{
									value = attribute.Value;
								}
							}
							otherValues.Add("highlight", value);
							break;
						}
				}
			}

			return otherValues;
		}

		/// <summary>
		/// Add other values to open tag, and save the added ones
		/// </summary>
		/// <param name="otherValuesFound"></param>
		private void addValuesFoundToOpenTag(Dictionary<string, string> otherValuesFound, ref string openTagValue)
		{
			string openTagValueValue = openTagValue ;
			List<string> openTagAttributes = new List<string>();
			XmlDocument openTagDoc = new XmlDocument();
			using (XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(openTagValueValue)))
			{
				reader.Read();
				XmlNode node = openTagDoc.CreateNode(XmlNodeType.Element, reader.Name, "");
				for (int i = 0; i < reader.AttributeCount; i++)
				{
					reader.MoveToAttribute(i);
					XmlAttribute attribute = openTagDoc.CreateAttribute(reader.Name);
					attribute.Value = reader.Value;
					node.Attributes.Append(attribute);
					openTagAttributes.Add(reader.Name);
				}

				foreach (var valueToAdd in otherValuesFound)
				{
					if (!openTagAttributes.Contains(valueToAdd.Key))
					{
						XmlAttribute attribute = openTagDoc.CreateAttribute(valueToAdd.Key);
						attribute.Value = valueToAdd.Value;
						node.Attributes.Append(attribute);
						openTagAttributes.Add(valueToAdd.Key);
						// Only the names added here are remembered; RemoveAddedValuesFromOpenTag
						// strips exactly these and leaves the original attributes alone.
						otherValuesInBptPropsTag.Add(valueToAdd.Key);
					}
				}

				// Serialising the rebuilt element gives a self-closing form such as <cf size="10"
				// />; removing the character before the final '>' drops the slash and leaves an
				// open tag, <cf size="10" >.
				openTagValue = node.OuterXml.Remove(node.OuterXml.Length - 2, 1);
			}
		}

		/// <summary>
		/// Remove the added values, so this version of the tag would not be added to tag catalog
		/// </summary>
		/// <returns></returns>
        public string RemoveAddedValuesFromOpenTag(string openTagValueAtExport)
        {
            if (!HasOtherValuesInBptPropsTag)
            {
                return openTagValueAtExport;
            }

            XmlDocument openTagDoc = new XmlDocument();
            using (XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(openTagValueAtExport)))
            {
                reader.Read();
                XmlNode node = openTagDoc.CreateNode(XmlNodeType.Element, reader.Name, "");
                for (int i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    if (!otherValuesInBptPropsTag.Contains(reader.Name))
                    {
                        XmlAttribute attribute = openTagDoc.CreateAttribute(reader.Name);
                        attribute.Value = reader.Value;
                        node.Attributes.Append(attribute);
                    }
                }
                // Same trim as when the values were added: the self-closing element is turned back
                // into an open tag so the result matches the stored form.
                return node.OuterXml.Remove(node.OuterXml.Length - 2, 1);
            }
        }

        /// <summary>
        /// Compares the given SDLXLIFF tag to the current one
        /// </summary>
        /// <param name="tag">Compared tag</param>
        /// <returns>True if the other tag equals the current tag</returns>
        public bool Equals(SDLXLIFFTag tag)
        {
            if (Type != tag.Type)
            {
                return false;
            }
            // Open tag values are compared as XML, by element name and by the set of attribute
            // name/value pairs with order ignored. For example <cf a="1" b="2"> equals <cf b="2"
            // a="1">.
            if (!openTagValuesAreEqual(OpenTagValue, tag.OpenTagValue))
            {
                return false;
            }
            if (tag.Type == TagType.TagPair)
            {
                if (!CloseTagValue.Equals(tag.CloseTagValue))
                {
                    return false;
                }
                if (this.HasFormatIdentifier != tag.HasFormatIdentifier)
                {
                    return false;
                }
                if (this.HasFormatIdentifier && !this.FormatIdentifier.Equals(tag.FormatIdentifier))
                {
                    return false;
                }
                if (!Bpt.Equals(tag.Bpt))
                {
                    return false;
                }
                if (!Ept.Equals(tag.Ept))
                {
                    return false;
                }
            }
            // Properties are compared for every tag type. This throws if this tag's properties are
            // null.
            if (!Properties.Equals(tag.Properties))
            {
                return false;
            }
            return true;
        }

        private bool openTagValuesAreEqual(string value1, string value2)
        {
            // If either value is not well-formed XML, the comparison falls back to an exact string
            // compare.
            try
            {
                using (System.IO.StringReader reader1 = new System.IO.StringReader(value1))
                {
                    using (XmlTextReader xmlReader1 = new XmlTextReader(reader1))
                    {
                        using (System.IO.StringReader reader2 = new System.IO.StringReader(value2))
                        {
                            using (XmlTextReader xmlReader2 = new XmlTextReader(reader2))
                            {
                                // Moving the readers to the tag 
                                xmlReader1.Read();
                                xmlReader2.Read();

                                // First the local names
                                if (xmlReader1.Name != xmlReader2.Name)
                                {
                                    return false;
                                }
                                //Second the attributes
                                if (xmlReader1.AttributeCount != xmlReader2.AttributeCount)
                                {
                                    return false;
                                }
                                for (int i = 0; i < xmlReader1.AttributeCount; i++)
                                {
                                    xmlReader1.MoveToAttribute(i);
                                    if (!xmlReader2.MoveToAttribute(xmlReader1.Name))
                                    {
                                        return false;
                                    }
                                    if (xmlReader1.Value != xmlReader2.Value)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (XmlException)
            {
                return value1.Equals(value2);
            }
        }

		/// <summary>
		/// Clone the given SDLXLIFF tag
		/// </summary>
		/// <returns></returns>
		public SDLXLIFFTag Clone()
		{
			SDLXLIFFTag clone = new SDLXLIFFTag();
			clone.type = this.type;
			clone.openTagValue = this.openTagValue;
			clone.properties = this.properties;
			clone.eptProperties = this.eptProperties;
			if (this.type == TagType.TagPair)
			{
				clone.closeTagValue = this.closeTagValue;
				clone.formatIdentifier = this.formatIdentifier;
				// The pair tags are deep-copied, so changing a clone's attributes does not affect
				// the original. The list of values added from bpt-props is not copied, so the
				// clone has none.
				clone.bpt = this.bpt.Clone();
				clone.ept = this.ept.Clone();
			}
			return clone;
		}

		#region Writing xml
		/// <summary>
		/// Write the SDLXLIFFTag in an xml tag format
		/// </summary>
		public void WriteTag(XmlWriter writer, string id)
		{
			writer.WriteStartElement("tag");
			writer.WriteAttributeString("id", id);
			writeInnerTag(writer);
			writer.WriteFullEndElement();
		}

		/// <summary>
		/// Write it inside of a tag element
		/// </summary>
		/// <param name="writer"></param>
		private void writeInnerTag(XmlWriter writer)
		{
			// Bpt, Ept and CloseTagValue throw unless the tag is a TagPair, so only pair tags can
			// be written this way, and ToString throws for other types too.
			this.Bpt.WritePairTagStartElement(writer);
			writer.WriteString(this.OpenTagValue);
			writer.WriteEndElement();
			// Write properties (could be an open tag properties or a placeholder properties)
			writer.WriteRaw(this.Properties);

			this.Ept.WritePairTagStartElement(writer);
			writer.WriteString(this.CloseTagValue);
			writer.WriteEndElement();
			// Write properties (corresponding to ept tag)
			if (type == TagType.TagPair)
			{
				if (!string.IsNullOrEmpty(eptProperties))
				{
					writer.WriteRaw(eptProperties);
				}
			}
			// When formatIdentifier is null, the fmt element is left out. That is the case when
			// the catalogue had no fmt child.
			if (this.HasFormatIdentifier)
			{
				writer.WriteStartElement("fmt");
				writer.WriteAttributeString("id", this.FormatIdentifier);
				writer.WriteEndElement();
			}
		}
		#endregion

		/// <summary>
		/// Extract the local-name of the open tag
		/// </summary>
		public string GetShortCatalogValue()
        {
			try
			{
				XmlDocument openTagDoc = new XmlDocument();
				using (XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(this.OpenTagValue)))
				{
					reader.Read();
					if (reader.NodeType == XmlNodeType.Element)
					{
						return reader.Name;
					}
					else
					{
						return openTagValue;
					}
				}
			}
			catch (XmlException)
			{
				return openTagValue;
			}
		}

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            XmlWriterSettings writerSettings = new XmlWriterSettings();
            // Fragment conformance lets the sibling elements be written without a single root
            // element.
            writerSettings.ConformanceLevel = ConformanceLevel.Fragment;
			using (XmlWriter writer = XmlWriter.Create(result, writerSettings))
			{
				this.writeInnerTag(writer);
			}
            return result.ToString();
        }

		#region DisplayText
		/// <summary>
		/// If there is display text in the given openTag or closeTag, it'll be collected
		/// </summary>
		public bool HasDisplayTex
		{
			get
			{
				ensureDisplayTextCalculated();
				return hasDisplayTextValue;
			}
		}
		/// <summary>
		/// Determines the RentaZoDisplayText of the tag based on whether it has PropText
		/// </summary>
		private void ensureDisplayTextCalculated()
		{
			if (displayTextAlreadyClaculated)
			{
				return;
			}
			calculateDisplayText(true);
			calculateDisplayText(false);
		}
		private void calculateDisplayText(bool isOpenTag)
		{
			byte[] bytes;
			// Get Displatext of the tag
			if (isOpenTag)
			{
				// This throws if properties is null. The constructors taking properties never
				// default it.
				bytes = Encoding.UTF8.GetBytes(this.properties);
			}
			else
			{
				if (eptProperties != null)
				{
					bytes = Encoding.UTF8.GetBytes(eptProperties);
				}
				else
				{
					// ends method to avoid reading the empty array
					return;
				}
			}
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes))
			{
				using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
				{
					using (RentaZoXmlReader tagReader = new RentaZoXmlReader(reader, null, false))
					{
						while (!tagReader.EOF)
						{
							tagReader.Read();
							if (isOpenTag)
							{
								// The long display texts are simply the raw open and close tag
								// values.
								this.LongOpenTagDisplayText = this.openTagValue;
							}
							else
							{
								this.LongCloseTagDisplayText = this.closeTagValue;
							}

							// For a "value" element keyed "hasDisplayText", the next read reaches
							// its text. That text must parse as a bool, such as "True" or "false",
							// or bool.Parse throws.
							if (tagReader.Tag.Attributes.Any(a => a.Name == "key"))
							{
								if (tagReader.Tag.Attributes.First(a => a.Name == "key").Value == "hasDisplayText")
								{
									// Read the bool value
									tagReader.Read();
									this.hasDisplayTextValue = bool.Parse(tagReader.FullValue);
								}
							}

							if (tagReader.Tag.Attributes.Any(a => a.Name == "key"))
							{
								if (tagReader.Tag.Attributes.First(a => a.Name == "key").Value == "displayText")
								{
									string displayText = GetMediumDisplayText(tagReader);
									if (isOpenTag)
									{
										this.MediumOpenTagDisplayText = displayText;
									}
									else
									{
										this.MediumCloseTagDisplayText = displayText;
									}
								}
							}
						}
					}
				}
			}
			// The cached flag is set after each pass. If the close pass returns early because
			// eptProperties is null, the flag was already set by the open pass.
			this.displayTextAlreadyClaculated = true;
		}

		/// <summary>
		/// Reads the medium display text from the renderer xml
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		private string GetMediumDisplayText(RentaZoXmlReader reader)
		{
			string mediumDispText = "";
			// Read the xserializable property tag
			reader.Read();

			// Read the string value where the displayText is
			while (reader.State != RentaZoXmlReaderStates.stag)
			{
				// It can be an other character entity that contains more "StringValueParts"
				switch (reader.State)
				{
					case RentaZoXmlReaderStates.sbase:
						{
							mediumDispText += reader.FullValue;
							break;
						}
					case RentaZoXmlReaderStates.sentity:
						{
							switch (reader.FullValue)
							{
								case "&lt;":
									{
										mediumDispText += "<";
										break;
									}
								case "&gt;":
									{
										mediumDispText += ">";
										break;
									}
								case "&apos;":
									{
										mediumDispText += "'";
										break;
									}
								case "&amp;":
									{
										mediumDispText += "&";
										break;
									}
								case "&quot;":
									{
										mediumDispText += "\"";
										break;
									}
							}
							break;
						}
					default:
						{
							throw new Exception("This type of tag is unexcepted");
						}
				}
				reader.Read();
			}
			return mediumDispText;
		}

		#endregion DisplayText

	}

	public class PairTag
	{
		public enum PairTagType
		{
			bpt,
			ept
		}

		Dictionary<string, string> attributes;
		PairTagType tagType;

        public PairTag(PairTagType tagType)
		{
			this.attributes = new Dictionary<string, string>();
			this.tagType = tagType;
		}

		public PairTag(PairTagType tagType, Dictionary<string, string> attributes)
		{
			this.tagType = tagType;
			this.attributes = attributes;
		}

		/// <summary>
		/// Set the attribute collection
		/// All are needed to preserve formatting and compare tags
		/// </summary>
		/// <param name="attributes"></param>
		public void SetAttributes(XmlAttributeCollection attributes)
		{
			this.attributes = new Dictionary<string, string>();
			foreach (XmlAttribute attribute in attributes)
			{
				// A duplicate attribute name cannot occur in well-formed XML. If it did,
				// Dictionary.Add would throw.
				this.attributes.Add(attribute.Name, attribute.Value);
			}
		}

		/// <summary>
		/// Compare the current tag to the other in terms of tag type and attributes
		/// </summary>
		/// <param name="tag">The compared tag</param>
		/// <returns></returns>
		public bool Equals(PairTag tag)
		{
			// Equality means the same bpt/ept kind and identical attribute name/value pairs, with
			// order ignored.
			if (tagType != tag.tagType)
			{
				return false;
			}
			if (this.attributes.Count != tag.attributes.Count)
			{
				return false;
			}
			foreach (string key in this.attributes.Keys)
			{
				if (!tag.attributes.ContainsKey(key))
				{
					return false;
				}
				if (tag.attributes[key] != this.attributes[key])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Clone
		/// Not reference, but different object
		/// </summary>
		/// <returns></returns>
		public PairTag Clone()
		{
			PairTag clone = new PairTag(this.tagType);
			foreach (KeyValuePair<string, string> attribute in this.attributes)
			{
				clone.attributes.Add(attribute.Key, attribute.Value);
			}
			return clone;
		}

		public void WritePairTagStartElement(XmlWriter writer)
		{
			// The element name comes from the enum member name, "bpt" or "ept".
			writer.WriteStartElement(tagType.ToString());
			// Write other attributes
			foreach (var attribute in attributes)
			{
				writer.WriteAttributeString(attribute.Key, attribute.Value);
			}
		}
		/// <summary>
		/// Determines whether this paired tag differs as a formatting region marker
		/// </summary>
		/// <returns></returns>
		public bool NameAttributeDiffersFromCF()
		{
			// True only when a name attribute is present with a value other than "cf". When the
			// attribute is missing, the result is false.
			if (this.attributes.ContainsKey("name") && !this.attributes["name"].Equals("cf"))
			{
				// if it is a bpt or ept tag, and it doesn't consists formatting info, then it is added.
				return true;
			}
			return false;
		}

	}

	/// SDLXLIFF tags are interpreted and the position indexes don't match with the original indexes
	/// This class is responsible for collecting all tag positions and calculates new positions based on the interpreted tags.
	public class TagPositionStorageForSectionCreation
	{
		private TagPositionStorage sourcePositions;
		private TagPositionStorage targetPositions;
		private bool processingSource;

		public TagPositionStorageForSectionCreation()
		{
			this.sourcePositions = new TagPositionStorage();
			this.targetPositions = new TagPositionStorage();
			this.processingSource = true;
		}

		public void SourceFinishedSwitchToTarget()
		{
			this.processingSource = false;
		}

		public void AddInterpretedTagPosition(int index)
		{
			if (this.processingSource)
			{
				this.sourcePositions.AddInterpretedTagPosition(index);
			}
			else
			{
				this.targetPositions.AddInterpretedTagPosition(index);
			}
		}
		public void AddEmptyTagPosition(int index)
		{
			if (this.processingSource)
			{
				this.sourcePositions.AddEmptyTagPosition(index);
			}
			else
			{
				this.targetPositions.AddEmptyTagPosition(index);
			}
		}
		public void AddMergedTagPosition(int index)
		{
			if (this.processingSource)
			{
				this.sourcePositions.AddMergedTagPosition(index);
			}
			else
			{
				this.targetPositions.AddMergedTagPosition(index);
			}
		}
		public void AddCombinedNewLineTagPosition(int index)
		{
			if (this.processingSource)
			{
				this.sourcePositions.AddCombinedNewLineTagPosition(index);
			}
			else
			{
				this.targetPositions.AddCombinedNewLineTagPosition(index);
			}
		}
		public void AddInvisibleTagPosition(int index)
		{
			if (this.processingSource)
			{
				this.sourcePositions.AddInvisibleTagPosition(index);
			}
			else
			{
				this.targetPositions.AddInvisibleTagPosition(index);
			}
		}

		/// Subtract these calculated values from the actual tag position to get the real position index in the real content string
		public int CountInterpretedPositionsBeforeIndex(int index, bool countForSource)
		{
			if (!countForSource)
			{
				return this.targetPositions.CountInterpretedPositionsBeforeIndex(index);
			}
			return this.sourcePositions.CountInterpretedPositionsBeforeIndex(index);
		}
	}
}
