/*
 * In-memory copy of an XML style element that is read from an XmlTextReader, edited and written
 * back. Element and attribute names are stored with an underscore in place of the prefix colon
 * (style:name becomes style_name), and WriteToXml turns underscores back into colons. Besides
 * reading and writing, it strips bold, italic and underline attributes, builds variant styles that
 * carry them, and computes a string of the text properties a style inherits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class ODTStyleElement
	{
		/// <summary>
		/// Set by ODTInformationContainer for styles read from styles.xml; elements read from
		/// content.xml or built here keep false.
		/// </summary>
		internal bool FromStylesXml;
		internal bool AutomaticStyle;
		internal bool MasterStyle;

		// Do not create new
		private List<ODTStyleAttribute> attributes = new List<ODTStyleAttribute>();
		internal int AttributeCount
		{
			get
			{
				return attributes.Count;
			}
		}

		/// <summary>
		/// Appends without checking for an existing attribute of that name; lookups then return the
		/// first one.
		/// </summary>
		internal void AddAttribute(ODTStyleAttribute att)
		{
			this.attributes.Add(att);
		}

		internal bool HasAttribute(string name)
		{
			foreach (ODTStyleAttribute att in this.attributes)
			{
				if (att.Name == name)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Linear search returning the first match; throws ApplicationException when absent, so
		/// check HasAttribute first for optional attributes.
		/// </summary>
		internal string GetAttribute(string name)
		{
			foreach (ODTStyleAttribute att in this.attributes)
			{
				if (att.Name == name)
					return att.Value;
			}

			throw new System.ApplicationException("Attribute missing");
		}

		/// <summary>
		/// Removes only the last attribute with that name, scanning from the end; a missing name
		/// does nothing.
		/// </summary>
		internal void RemoveAttribute(string attname)
		{
			for (int i = this.attributes.Count - 1; i >= 0; i--)
			{
				if (this.attributes[i].Name == attname)
				{
					this.attributes.RemoveAt(i);
					break;
				}
			}
		}
		internal string GetNameAttributeValue()
		{
			foreach (ODTStyleAttribute att in this.attributes)
			{
				if (att.Name == "style_name")
					return att.Value;
			}

			throw new System.ApplicationException("Attribute missing");
		}



		//Do not create a new one
		private List<ODTStyleElement> childs = new List<ODTStyleElement>();
		internal List<ODTStyleElement> Childs
		{
			get
			{
				return this.childs;
			}
		}
		
		internal ODTStyleElement()
		{}

		//Name with prefix
		internal string Name { get; set; }

		/// <summary>
		/// The setter keeps the prefix up to "_"; a name with no "_" is replaced whole.
		/// </summary>
		internal string LocalName
		{
			// With no underscore IndexOf gives -1, so the whole Name is returned.
			get 
			{
				return Name.Substring(Name.IndexOf('_') + 1);
			}
			set
			{
				Name = Name.Substring(0, Name.IndexOf('_') + 1);
				Name += value;
			}
		}

		internal bool IsEmpty{ get; set; }
		/// <summary>
		/// Cleared for styles built by GetFormattedElement.
		/// </summary>
		internal bool ShouldExport = true;
		/// <summary>
		/// Renders only the start tag, with underscore names and no children, e.g. &lt;style_style
		/// style_name="A" &gt; or, when empty, &lt;style_style style_name="A" /&gt;.
		/// </summary>
		public override string ToString()
		{
			string serial = "<" + Name + " ";
			foreach (var att in attributes)
			{
				serial += att.ToString() + " ";
			}
			if (IsEmpty)
				serial += "/";
			serial += ">";

			return serial;
		}

		/// <summary>
		/// The reader must be on an element start. Reads the attributes and, recursively, the child
		/// elements, allowing only whitespace between them, and returns with the reader past the
		/// end tag; text, comments or a mismatched end tag throw.
		/// </summary>
		internal static ODTStyleElement ReadElement(XmlTextReader orig) 
		{
			if (orig.NodeType != XmlNodeType.Element)
			{
				throw new System.ApplicationException("Unexpected nodetype.");
			}
			ODTStyleElement thisElement = new ODTStyleElement();
			if (!string.IsNullOrEmpty(orig.Prefix))
			{
				thisElement.Name = orig.Prefix + "_" + orig.LocalName;
			}
			else
			{
				thisElement.Name = orig.Name;
			}
			thisElement.IsEmpty = orig.IsEmptyElement;
			//Attributes
			while (orig.MoveToNextAttribute())
			{
				if (!string.IsNullOrEmpty(orig.Prefix))
				{
					ODTStyleAttribute newattr = new ODTStyleAttribute(orig.Prefix + "_" + orig.LocalName, orig.Value);
					thisElement.attributes.Add(newattr);
				}
				else
				{
					ODTStyleAttribute newattr = new ODTStyleAttribute(orig.Name, orig.Value);
					thisElement.attributes.Add(newattr);
				}
			}
			// Returns from the attribute nodes to the element so IsEmptyElement and Read act on
			// the element itself.
			orig.MoveToElement();
			
			//If there is no endtag
			if (orig.IsEmptyElement)
			{
				orig.Read();
				return thisElement;
			}

			orig.Read();
			//Child nodes
			while (true)
			{
				switch (orig.NodeType)
				{
					case XmlNodeType.Element:
						ODTStyleElement child = ODTStyleElement.ReadElement(orig);
						thisElement.childs.Add(child);
						break;
					case XmlNodeType.EndElement:
					{
						if (!string.IsNullOrEmpty(orig.Prefix))
						{
							if (orig.Prefix + "_" + orig.LocalName != thisElement.Name)
							{
								throw new System.ApplicationException("Unexpected nodetype.");
							}
						}
						else
						{
							if (orig.Name != thisElement.Name)
							{
								throw new System.ApplicationException("Unexpected nodetype.");
							}
						}
						orig.Read();
						return thisElement;
					}
					case XmlNodeType.Whitespace:
						orig.Read();
						break;
					default:
						throw new System.ApplicationException("Unexpected nodetype.");
				}
			}
		}

		public void WriteToXml(XmlTextWriter dest)
		{
			// Every underscore becomes a colon, so style_text-properties is written as
			// style:text-properties.
			dest.WriteStartElement(Name.Replace("_", ":"));
			//Write Attributes
			foreach (var att in attributes)
			{
				dest.WriteAttributeString(att.Name.Replace("_", ":"), att.Value);
			}
			//Write inner content
			foreach (var child in childs)
			{
				child.WriteToXml(dest);
			}
			// A short end tag is possible only for an empty element without children; otherwise an
			// explicit end tag is written.
			if (IsEmpty)
			{
				dest.WriteEndElement();
			}
			else
			{
				dest.WriteFullEndElement();
			}
		}

		/// <summary>
		/// Only the first style_text-properties child is edited. An attribute is removed only with
		/// the exact value GetFormattedElement writes, so a weight of 700 stays; i-- keeps the
		/// index on the attribute that moved into the removed slot.
		/// </summary>
		internal void RemoveBIUAttributes()
		{
			foreach(ODTStyleElement child in this.childs)
			{
				if (child.Name == "style_text-properties")
				{
					for (int i = 0; i < child.AttributeCount; i++)
					{
						if (child.attributes[i].Name == "fo_font-weight" ||
							child.attributes[i].Name == "style_font-weight-asian" ||
							child.attributes[i].Name == "style_font-weight-complex")
						{
							if (child.attributes[i].Value == "bold")
							{
								child.attributes.RemoveAt(i);
								i--;
								continue;
							}
						}

						if (child.attributes[i].Name == "fo_font-style" ||
							child.attributes[i].Name == "style_font-style-asian" ||
							child.attributes[i].Name == "style_font-style-complex")
						{
							if (child.attributes[i].Value == "italic")
							{
								child.attributes.RemoveAt(i);
								i--;
								continue;
							}
						}

						if (child.attributes[i].Name == "style_text-underline-style" &&
							child.attributes[i].Value == "solid")
						{
							child.attributes.RemoveAt(i);
							i--;
							continue;
						}

						if (child.attributes[i].Name == "style_text-underline-width" &&
							child.attributes[i].Value == "auto")
						{
							child.attributes.RemoveAt(i);
							i--;
							continue;
						}

						if (child.attributes[i].Name == "style_text-underline-color"&&
							child.attributes[i].Value == "font-color")
						{
							child.attributes.RemoveAt(i);
							i--;
							continue;
						}

					}
					break;
				}
			}
			
		}

		/// <summary>
		/// Builds a text-family style with ShouldExport false. With name Body, bold and underline
		/// give mmq_Body_BU with parent Body; without a name it is emptystyle__BU. Text properties
		/// get the BIU attributes first, then each parent text property whose name is not yet used,
		/// so the BIU values win.
		/// </summary>
		internal static ODTStyleElement GetFormattedElement(bool bold, bool italic, bool underline, string name=null, ODTStyleElement parentStyle=null)
		{
			ODTStyleElement style = new ODTStyleElement();
			style.ShouldExport = false;
			style.Name = "style_style";


			if (String.IsNullOrEmpty(name))
			{
				style.AddAttribute(new ODTStyleAttribute("style_name", "emptystyle_" + name + "_" + (bold ? "B" : "") + (italic ? "I" : "") + (underline ? "U" : "")));

			}	
			else
			{
				style.AddAttribute(new ODTStyleAttribute("style_name", "mmq_" + name + "_" + (bold ? "B" : "") + (italic ? "I" : "") + (underline ? "U" : "")));
				style.AddAttribute(new ODTStyleAttribute("style_parent-style-name", name));
			}

			style.AddAttribute(new ODTStyleAttribute("style_family", "text"));

			ODTStyleElement textProps = new ODTStyleElement();
			textProps.Name = "style_text-properties";
			if (bold)
			{
				textProps.attributes.Add(new ODTStyleAttribute("fo_font-weight", "bold"));
				textProps.attributes.Add(new ODTStyleAttribute("style_font-weight-asian", "bold"));
				textProps.attributes.Add(new ODTStyleAttribute("style_font-weight-complex", "bold"));
			}
			if (italic)
			{
				textProps.attributes.Add(new ODTStyleAttribute("fo_font-style", "italic"));
				textProps.attributes.Add(new ODTStyleAttribute("style_font-style-asian", "italic"));
				textProps.attributes.Add(new ODTStyleAttribute("style_font-style-complex", "italic"));
			}
			if (underline)
			{
				textProps.attributes.Add(new ODTStyleAttribute("style_text-underline-style", "solid"));
				textProps.attributes.Add(new ODTStyleAttribute("style_text-underline-width", "auto"));
				textProps.attributes.Add(new ODTStyleAttribute("style_text-underline-color", "font-color"));
			}

			if (parentStyle != null)
			{
				HashSet<string> usedAttributes = new HashSet<string>(from a in textProps.attributes select a.Name);

				ODTStyleElement fullStyleTextProps = parentStyle.Childs.Find(child => child.Name == "style_text-properties");
				if (fullStyleTextProps != null)
				{
					foreach (ODTStyleAttribute attr in fullStyleTextProps.attributes)
					{
						// add all styles which are missing
						if (usedAttributes.Add(attr.Name))
						{
							textProps.attributes.Add(new ODTStyleAttribute(attr.Name, attr.Value));
						}
					}
				}
			}
			

			style.childs.Add(textProps);

			return style;
		}

		/// <summary>
		/// Concatenates the parent chain's text properties first, then this style's own, as
		/// name=value pairs with no separator; parent fo_font-weight=bold and own
		/// fo_font-style=italic give fo_font-weight=boldfo_font-style=italic. A parent missing from
		/// FullStyles throws.
		/// </summary>
		internal string GetUniqueValue(Dictionary<string, ODTStyleElement> FullStyles)
		{
			string returnValue = String.Empty;

			

			if (this.HasAttribute("style_parent-style-name"))
			{
				returnValue += FullStyles[this.GetAttribute("style_parent-style-name")].GetUniqueValue(FullStyles);
			}
			
			foreach (ODTStyleElement style in this.childs)
			{
				if (style.Name == "style_text-properties")
				{
					foreach (var att in style.attributes)
					{
						returnValue += att.Name + "=" + att.Value;
					}
					break;
				}
			}
			return returnValue;
		}
	}
}
