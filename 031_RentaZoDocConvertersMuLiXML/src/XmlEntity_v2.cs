/*
 * Holds an entity name together with a representation type, a character code and a display
 * abbreviation. It writes and reads itself as an "Entity" element whose name, type and unicode
 * attributes carry these values.
 */
using System;
using System.Xml;
using RentaZo.Common;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.MuLiXML
{
	[Serializable]
	public class XmlEntity_v2
	{
		private string name;
		private int character;

		/// <summary>
		/// Leaves character at 0 and type at its InlineTag default.
		/// </summary>
		public XmlEntity_v2(string name)
		{
			this.name = name;
		}

		public XmlEntity_v2(string name, EntityRepresentationType type, int character)
		{
			this.name = name;			
			this.type = type;
			this.character = character;
		}

		public string Name
		{
			get { return name; }
		}
		
		public int Character
		{
			get { return character; }
			set { character = value; }
		}

		/// <summary>
		/// Initialised here so that the one-argument constructor yields InlineTag.
		/// </summary>
		private EntityRepresentationType type = EntityRepresentationType.InlineTag;
		public EntityRepresentationType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Returns a localised abbreviation for the two known types and an empty string for any
		/// other.
		/// </summary>
		public string GetInfo()
		{
			switch (type)
			{
				case EntityRepresentationType.Character:
					return RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevEntityCharacter", null);
				case EntityRepresentationType.InlineTag:
					return RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevEntityInlineTag", null);
				default:
					return "";
			}
		}
		
		private const string Tag_Entity = "Entity";

		private const string Att_Name = "name";
		private const string Att_Type = "type";
		private const string Att_Unicode = "unicode";

		public void Save(XmlTextWriter config)
		{		
			config.WriteStartElement(Tag_Entity);
			config.WriteAttributeString(Att_Name, name);
			config.WriteAttributeString(Att_Type, type.ToString());
			config.WriteAttributeString(Att_Unicode, character.ToString());			
			config.WriteEndElement();
		}

		public static XmlEntity_v2 Load(XmlTextReader config, XmlTag_v2.XmlConfigVersion detectedversion)
		{
			// Returns null unless the reader is on an Entity element with all three attributes and
			// a type of "Character" or "InlineTag". A non-numeric unicode value makes int.Parse
			// throw.
			if (config.NodeType != XmlNodeType.Element || config.Name != Tag_Entity)
				return null;

			// Attributes are looked up by name, so their order within the element does not matter.
			if (!config.MoveToAttribute(Att_Name))
				return null;

			XmlEntity_v2 res = new XmlEntity_v2(config.Value);
			
			if (!config.MoveToAttribute(Att_Unicode))
				return null;

			res.character = int.Parse(config.Value);
			
			if (!config.MoveToAttribute(Att_Type))
				return null;

			switch (config.Value)
			{
				case "Character": res.type = EntityRepresentationType.Character; break;
				case "InlineTag": res.type = EntityRepresentationType.InlineTag; break;
				default: return null;
			}
			
			// Moves past the element so that the caller's reader is on the next node.
			config.Read();
			return res;			
		}
	}
}
