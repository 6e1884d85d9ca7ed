using System;
using System.Collections.Generic;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.OpenXML.Common
{

	/// <summary>
	/// Maps formatting structures to sequential string ids so recurring structures can be replaced
	/// by short tags named after the catalog, and looked up again by id.
	/// </summary>
	public class StructureCatalog
	{
		/// <summary>
		/// Name of the catalog.
		/// </summary>
		public string Name { get { return name; } }


		//Initialization construct.

		private string name = string.Empty;
		private Dictionary<string, string> str2id = new Dictionary<string, string>();
		private Dictionary<string, ITransUnitObject> id2str = new Dictionary<string, ITransUnitObject>();

		public StructureCatalog(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Checks, whether the catalog contains structure defined by rPr.
		/// </summary>
		/// <param name="rPr">Structure to find.</param>
		/// <returns>True, if stucture is catalogized.</returns>
		public bool ContainsStructure(ITransUnitObject rPr)
		{
			// Structures are compared by their ToString text, so two objects with equal text count
			// as the same structure.
			return str2id.ContainsKey(rPr.ToString());
		}

		/// <summary>
		/// Adds rPr struture to the catalog.
		/// </summary>
		/// <param name="rPr">Struture to catalogize.</param>
		public void CatalogizeStructure(ITransUnitObject rPr)
		{
			// Ids are the insertion count as text: "0", "1", "2"... Adding a structure already
			// catalogued throws from Dictionary.Add, so check ContainsStructure first. Both maps
			// grow together, so the two counts stay equal.
			str2id.Add(rPr.ToString(), str2id.Count.ToString());
			id2str.Add(id2str.Count.ToString(), rPr);

		}

		/// <summary>
		/// Retrives replacement tag for a structure - single tag with structure id attribute based on catalog name.
		/// </summary>
		/// <param name="rPr">Structure to find.</param>
		/// <returns>Multi transunit object with tag full of attributes.</returns>
		public TransUnitElement GetReplacementTagForStructure(ITransUnitObject rPr)
		{
			return GetReplacementTagForStructure(rPr, false);
		}


        public TransUnitElement GetReplacementClosure()
        {
            // A closing tag with no id attribute, named after the catalog.
            return new TransUnitElement(name, null, false, true, true);
        }

		/// <summary>
		/// Retrives replacement tag for a structure - open or empty tag with structure id attribute based on catalog name.
		/// </summary>
		/// <param name="entry">Structure to find.</param>
		/// <returns>Multi transunit object with tag full of attributes.</returns>
		public TransUnitElement GetReplacementTagForStructure(ITransUnitObject entry, bool empty)
		{
            return GetReplacementTagForStructure(entry, empty, true);
		}

        public TransUnitElement GetReplacementTagForStructure(ITransUnitObject entry, bool empty, bool isSimpleToken)
        {
            TransUnitElement res = new TransUnitElement(name, null, empty, false, isSimpleToken);
            // Throws KeyNotFoundException if the structure was not catalogued first.
            res.AddAttribute(new TransUnitAttribute(Att_ID, null, str2id[entry.ToString()]));

            return res;
        }

		/// <summary>
		/// Retrives replacement tag without structure - single tag with structure.
		/// </summary>
		/// <returns>Multi transunit object with tag.</returns>
		public ITransUnitObject GetReplacementTagWhitoutStructure()
		{
			return GetReplacementTagWhitoutStructure(false);
		}

		public ITransUnitObject GetReplacementTagWhitoutStructure(bool addTransformOpenAttribute)
		{
			TransUnitElement res = new TransUnitElement(name, null, true, false, true);

			if (addTransformOpenAttribute)
				res.AddTransformAttribute(ExITagType.Open);

			return res;
		}

		/// <summary>
		/// Retrives replacement closure tag with structure id attribute based on catalog name.
		/// </summary>
		/// <param name="entry">Structure to find.</param>
		/// <returns>Multi transunit object with closure full of attributes.</returns>
		public ITransUnitObject GetReplacementClosureForStructure(ITransUnitObject entry)
		{
			TransUnitElement res = new TransUnitElement(name, null, true, false, true);
			// Written as an empty tag carrying transform="close" rather than a real closing tag.
			res.AddAttribute(new TransUnitAttribute(Att_ID, null, str2id[entry.ToString()]));
			res.AddAttribute(new TransUnitAttribute("transform", null, "close"));

			return res;

		}

		public ITransUnitObject GetStructure(string id)
		{
			// Unknown ids return null instead of throwing.
			if (!id2str.ContainsKey(id))
				return null;

			return id2str[id];
		}

		//Constant definitions to load and save catalogs to rentaZo tag xml format.
		const string Tag_Catalogs = "Catalogs";
		const string Tag_Catalog = "Catalog";
		const string Att_Name = "name";
		const string Tag_Structure = "Structure";
		const string Att_ID = "id";

		/// <summary>
		/// Saves catalog structurs to xml format.
		/// </summary>
		/// <param name="scs">Catalogs to save.</param>
		/// <param name="xml">Stream to save to.</param>
		public static void SaveCatalogs(List<StructureCatalog> scs, XmlTextWriter xml)
		{
			//Save catalog header.
			xml.WriteStartElement(Tag_Catalogs);
			//For every catalog.
			foreach (var catalog in scs)
			{
				xml.WriteStartElement(Tag_Catalog);
				xml.WriteAttributeString(Att_Name, catalog.name);
				//For every structure.
				foreach (string id in catalog.id2str.Keys)
				{
					xml.WriteStartElement(Tag_Structure);
					xml.WriteAttributeString(Att_ID, id);

					// Works on a clone so that adding SCTransform attributes leaves the catalogued
					// structure unchanged.
					ITransUnitObject str = catalog.id2str[id].Clone();

					//Modify attributes compatible
					AddSCTransformAttributesToTags(str);
					str.WriteSimpleXmlForm(xml, true, null);

					//For as whitespaces are ignored.
					xml.WriteFullEndElement();
				}
				xml.WriteFullEndElement();
			}
			xml.WriteFullEndElement();
		}

		/// <summary>
		/// Saves str to as for rentaZo for client-server spoecific.
		/// </summary>
		/// <param name="xml">Xml stream to write to.</param>
		/// <param name="str">Structure to write to the stream.</param>
		private static void WriteTransformedStructure(XmlTextWriter xml, ITransUnitObject str)
		{
			//Text.
			if (str is TransUnitText)
			{
				(str as TransUnitText).WriteSimpleXmlForm(xml, null);
			}
			//Open.
			else if (str is TransUnitElement)
			{
				TransUnitElement te = str as TransUnitElement;

				//Ns.
				string teName = te.Name;
				int nsIdx = teName.IndexOf(":");
				if (nsIdx >= 0)
				{
					// Replaces only the first colon with an underscore, e.g. "w:rPr" becomes
					// "w_rPr", so the prefix is not written as an XML namespace.
					teName = teName.Remove(nsIdx, 1);
					teName = teName.Insert(nsIdx, "_");
				}

				//Open.
				xml.WriteStartElement(teName);

				//Attributes.
				foreach (TransUnitAttribute attr in te.Attributes)
				{
					attr.WriteSimpleXmlForm(xml, true);
				}
				// For an empty element the end tag is written before the children, so any children
				// land after it.
				if (te.IsEmpty)
				{
					xml.WriteEndElement();
				}

				//Childs.
				foreach (ITransUnitObject tuo in te.Childs)
				{
					WriteTransformedStructure(xml, tuo);
				}
			}
			//Unknown.
			else
				throw new ApplicationException("Unexpected type.");

		}

		/// <summary>
		/// Modifies struture to save as catalog attributes.
		/// </summary>
		/// <param name="str">str to modify.</param>
		private static void AddSCTransformAttributesToTags(ITransUnitObject str)
		{
			//Text.
			if (str is TransUnitText)
			{
				return;
			}
			//Open.
			else if (str is TransUnitElement)
			{
				TransUnitElement te = str as TransUnitElement;

				//Only the simple tokens are transformed.
				if (te.IsSimpleToken)
				{
					//Get transform value.
					ExITagType type = ExITagType.Open;
					if (te.IsClose)
						type = ExITagType.Close;
					if (type == ExITagType.Open && te.IsEmpty)
						type = ExITagType.OpenClose;

					te.AddTransformAttribute(type, "SCTransform");
					te.ChangeType(ExITagType.OpenClose);
				}

				//Childs.
				foreach (ITransUnitObject tuo in te.Childs)
				{
					AddSCTransformAttributesToTags(tuo);
				}
			}
			//Unknown.
			else
				throw new ApplicationException("Unixpected type.");
		}

		/// <summary>
		/// Loads catalogs (with predefined sample structs to compare) from stream.
		/// </summary>
		/// <param name="scs">Catalog to load.</param>
		/// <param name="xml">Sream to read from.</param>
		public static void LoadCatalogs(List<StructureCatalog> scs, XmlTextReader xml)
		{
			//Read header.
			if (!xml.ReadToFollowing(Tag_Catalogs))
				throw new Exception("Catalog reading error.");

			//For every catalog.
			foreach (var catalog in scs)
			{
				//Reading error.
				if (!xml.ReadToFollowing(Tag_Catalog))
					return;

				//Reading error.
				if (!xml.MoveToAttribute(Att_Name))
					throw new Exception("Catalog reading error.");

				//Checking.
				if (catalog.name != xml.Value)
					throw new Exception("Catalog reading error.");
				// Returns from the name attribute to the element so Read advances to the first
				// child.
				xml.MoveToElement();
				xml.Read();

				//For every structure.
				while (xml.Name != Tag_Catalog)
				{
					//Reading error.
					if (xml.Name != Tag_Structure)
						throw new Exception("Catalog reading error.");

					//Reading error.
					if (!xml.MoveToAttribute(Att_ID))
						throw new Exception("Catalog reading error.");

					//Catalogize.
					string id = xml.Value;

					xml.Read();
					ITransUnitObject str;

					//Similar as String.empty
					if (xml.NodeType == XmlNodeType.EndElement && xml.Name == Tag_Structure)
					{
						str = new TransUnitText(String.Empty);
					}
					else
					{
						//Empty struct string.
						if (xml.NodeType == XmlNodeType.Text || xml.NodeType == XmlNodeType.Whitespace ||
							xml.NodeType == XmlNodeType.SignificantWhitespace)
						{
							str = new TransUnitText(xml.Value);
						}
						else
						{
							//Multiple tag.
							str = TransUnitElement.ReadFromStream(xml);

							//[As-like] behavior
							RemoveSCTransformAttributesToTags(str);
						}
						// Moves past the content onto the Structure end tag; the Read below then
						// moves to the next sibling.
						xml.Read();
					}

					str.RestoreNamespaceSeparator();
					catalog.id2str.Add(id, str);
					// Keyed by GetXmlValue here but by ToString in ContainsStructure and the
					// lookups, so those must give the same text for matching to work after a load.
					catalog.str2id.Add(str.GetXmlValue(), id);

					xml.Read();
				}
			}
		}

		/// <summary>
		/// Converts catalog structure to As [like].
		/// </summary>
		/// <param name="str">Structure to convert.</param>
		private static void RemoveSCTransformAttributesToTags(ITransUnitObject str)
		{
			//Text.
			if (str is TransUnitText)
			{
				return;
			}
			//Open.
			else if (str is TransUnitElement)
			{
				TransUnitElement te = str as TransUnitElement;

				//Only the  catalog transformed.
				if (te.HasAttribute("SCTransform", false))
				{
					//Get transform value.
					ExITagType type = te.GetTransformType("SCTransform");

					//[As]
					te.RemoveAttribute("SCTransform", false);

					// Restores the tag kind that was saved in SCTransform before being flattened
					// to OpenClose.
					te.ChangeType(type);
				}

				//Childs.
				foreach (ITransUnitObject tuo in te.Childs)
				{
					RemoveSCTransformAttributesToTags(tuo);
				}
			}
			//Unknown.
			else
				throw new ApplicationException("Unixpected type.");
		}

		/// <summary>
		/// Clears the catalog.
		/// </summary>
		public void Clear()
		{
			// Both maps are cleared together so ids start again at "0".
			id2str.Clear();
			str2id.Clear();
		}
	}
}
