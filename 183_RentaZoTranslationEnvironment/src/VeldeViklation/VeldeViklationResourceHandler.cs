/*
 * Serializes VeldeViklationData to XML and parses it back. SaveDataContent writes four sections in
 * a fixed order, splitting each container's first element, a '|'-joined string, into child
 * elements, with hand-written newlines and two-space indentation. LoadDataContent moves the reader
 * forward node by node and hands each known section element to a Read method. Each Read method
 * consumes the section up to its end tag and rebuilds the same '|'-joined strings. When no
 * conversions section was read, CreateDefaultData(null) is called on the loaded object.
 */
using System.IO;
using System;
using System.Xml;
using System.Collections;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using System.Globalization;
using RentaZo.Languages;
using Bridarix.Utils;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	/// <summary>
	/// Reads and writes the "VeldeVik" resource as XML: match rules, custom lists, translation
	/// pairs and unit conversions, in that element order.
	/// </summary>
	public class VeldeViklationResourceHandler : ResourceHandlerBase
	{
		public VeldeViklationResourceHandler()
			// One a target language, as the project and the defaults page load it (the short form associates nothing).
			: base(new ResourceTypeInfo("VeldeVik", ResourceSharingMode.Atomic, LanguageMode.None, null, null, true, ResourceAssociationType.PerLanguageOrOtherObject,
				ResourceAssociationMultiplicity.NotApplicable, true, false, null, ResourceTypeInfo.DefaultDataVersion, 0))   // project specific: ProjectDocument loads and saves it as project settings
		{
		}

		#region ResourceHandlerBase Members

		/// <summary>
		/// Expects an VeldeViklationData; any other object leaves atd null and the first member
		/// access throws. The writer is closed in finally, so the stream is closed even when
		/// writing fails.
		/// </summary>
		public override void SaveDataContent(Stream stream, object data)
		{
			VeldeViklationData atd = data as VeldeViklationData;

            XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);

			try
			{
				writer.WriteStartDocument();
                WriteNewLineWithSpace(writer, 0);
				writer.WriteStartElement("veldeVik");
				writer.WriteAttributeString("version", "1.0");
                WriteNewLineWithSpace(writer, 1);
				writer.WriteStartElement("veldeVikRules");

				// Each rule container's Name is the match rule and its first element, if any, is
				// the replace rule. A rule without one gets an empty replaceRule element.
				foreach(ListContainer lc in atd.VeldeViklateList.List)
				{
                    WriteNewLineWithSpace(writer, 2);
					writer.WriteStartElement("veldeVikRule");

                    WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("matchRule");
					writer.WriteValue(lc.Name);
					writer.WriteEndElement();

                    WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("replaceRule");
					if(lc.List.Count > 0)
						writer.WriteValue(lc.List[0]);
					writer.WriteEndElement();

                    WriteNewLineWithSpace(writer, 2);
					writer.WriteEndElement();
				}

                WriteNewLineWithSpace(writer, 1);
				writer.WriteEndElement();

                WriteNewLineWithSpace(writer, 1);
				writer.WriteStartElement("customLists");

				foreach(ListContainer lc in atd.RegexExtensionNames.List)
				{
                    WriteNewLineWithSpace(writer, 2);
					writer.WriteStartElement("customList");

                    WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("name");
					writer.WriteValue(lc.Name);
					writer.WriteEndElement();

                    WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("items");
					if(lc.List.Count > 0)
					{
						// The items are stored as one '|'-joined string and split here, so an item
						// cannot itself contain '|'.
						string[] a = ((string)lc.List[0]).Split('|');
						for(int i = 0; i < a.Length; i++)
						{
                            WriteNewLineWithSpace(writer, 4);
							writer.WriteStartElement("item");
							writer.WriteValue(a[i]);
							writer.WriteEndElement();
						}
					}

                    WriteNewLineWithSpace(writer, 3);
					writer.WriteEndElement();

                    WriteNewLineWithSpace(writer, 2);
					writer.WriteEndElement();
				}

                WriteNewLineWithSpace(writer, 1);
				writer.WriteEndElement();

                WriteNewLineWithSpace(writer, 1);
				writer.WriteStartElement("translationPairs");

				// Source and destination lists are parallel by index. Entry i of TranslationDest
				// must exist, and when the source has pairs it must hold at least as many
				// '|'-separated parts, or the indexing throws.
				for(int i = 0; i < atd.TranslationSource.List.Count; i++)
				{
					ListContainer source = (ListContainer)atd.TranslationSource.List[i];
					ListContainer dest	 = (ListContainer)atd.TranslationDest.List[i];

                    WriteNewLineWithSpace(writer, 2);
					writer.WriteStartElement("translationPair");

                    WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("name");
					writer.WriteValue(source.Name);
					writer.WriteEndElement();

                    WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("pairs");
					if(source.List.Count > 0)
					{
						// For the source "a|b" and the destination "x|y", this writes the pairs
						// a→x and b→y.
						string[] sPairs = ((string)source.List[0]).Split('|');
						string[] dPairs = ((string)dest.List[0]).Split('|');
						for(int j = 0; j < sPairs.Length; j++)
						{
                            WriteNewLineWithSpace(writer, 4);
							writer.WriteStartElement("pair");
							writer.WriteAttributeString("source", sPairs[j]);
							writer.WriteAttributeString("destination", dPairs[j]);
							writer.WriteEndElement();
						}
					}

                    WriteNewLineWithSpace(writer, 3);
					writer.WriteEndElement();

                    WriteNewLineWithSpace(writer, 2);
					writer.WriteEndElement();
				}

                WriteNewLineWithSpace(writer, 1);
				writer.WriteEndElement();

                WriteNewLineWithSpace(writer, 1);
				writer.WriteStartElement("conversions");

				foreach(MetricConverter mc in atd.MetricsConverterList)
				{
					// The separators come from the current culture, read anew for each converter.
					string numbSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
					string groupSep = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;

                    WriteNewLineWithSpace(writer, 2);
					writer.WriteStartElement("conversion");
					writer.WriteAttributeString("source", mc.Source);
					writer.WriteAttributeString("destination", mc.Dest);
					// The current culture's group separator is removed and its decimal separator
					// replaced by ',', so in a '.' culture 1.5 is written as "1,5".
					// ReadConversions reverses this.
					writer.WriteAttributeString("scale", mc.Scale.ToString().Replace(groupSep,"").Replace(numbSep,","));
					writer.WriteAttributeString("offset", mc.Offset.ToString().Replace(groupSep,"").Replace(numbSep,","));
					// bool.ToString writes "True" or "False", which bool.TryParse accepts again on
					// load.
					writer.WriteAttributeString("sourceUnitBeforeValue", mc.SourceInversion.ToString());
					writer.WriteAttributeString("destinationUnitBeforeValue", mc.TargetInversion.ToString());
					writer.WriteEndElement();
				}

                WriteNewLineWithSpace(writer, 1);
				writer.WriteEndElement();

                WriteNewLineWithSpace(writer, 0);
				writer.WriteEndDocument();
			}
			finally
			{
				writer.Close();
			}
		}


        /// <summary>
        /// Writes a newline and then two spaces per level, giving the file its indentation, because
        /// the writer itself is not set to indent.
        /// </summary>
        private void WriteNewLineWithSpace(XmlTextWriter writer, int spaceCount)
        {
            writer.WriteWhitespace(Environment.NewLine);
            for (int i = 0; i < spaceCount; ++i)
            {
                writer.WriteWhitespace("  ");
            }
        }

		public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
		{
			// Set only when a conversions section has been read.
			bool found = false;

			VeldeViklationData atd = new VeldeViklationData();
			// Presetting empty containers means a missing or empty section still leaves non-null
			// lists. The Read methods replace them only when the section element has content.
			atd.VeldeViklateList	= new ListContainer();
			atd.RegexExtensionNames = new ListContainer();
			atd.TranslationSource	= new ListContainer();
			atd.TranslationDest		= new ListContainer();

			XmlTextReader reader = new XmlTextReader(stream);
			// External resources that the document refers to are not resolved.
			reader.XmlResolver = null;

			try
			{
				// ReadElement moves to the first element. If that element is not veldeVik, loading
				// throws.
				if(ReadElement(reader)==true && reader.Name.Equals("veldeVik"))
				{
					// Steps past the root start tag so the loop begins inside it.
					reader.Read();

					// Sections may come in any order; unknown elements are skipped. The loop stops
					// at the closing veldeVik tag.
					while(!(reader.Name.Equals("veldeVik") && reader.NodeType == XmlNodeType.EndElement))
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							if (reader.Name.Equals("veldeVikRules"))
							{
								ReadVeldeVikRules(reader, ref atd);
							}
							else if (reader.Name.Equals("customLists"))
							{
								ReadCustomLists(reader, ref atd);
							}
							else if (reader.Name.Equals("translationPairs"))
							{
								ReadTranslationLists(reader, ref atd);
							}
							else if (reader.Name.Equals("conversions"))
							{
								ReadConversions(reader, ref atd);
								found = true;
							}
						}

						// Each Read method returns positioned on its section's end tag, or on the
						// start tag if the element is empty, so this Read moves past the section.
						reader.Read();
					}

					if (!found)
						atd.CreateDefaultData(null);
				}
				else
				{
					throw new Exception("Invalid root element");
				}
			}
			catch(Exception ex) 
			{
				throw ex;
			}
			finally
			{
				// Closing the reader also closes the underlying stream.
				reader.Close();
			}

			return atd;
		}

		private void ReadVeldeVikRules(XmlTextReader reader, ref VeldeViklationData atd)
		{
			ListContainer lc = new ListContainer();

			// An empty element has no end tag for the loop below to stop at. Returning here keeps
			// the preset empty container.
			if(reader.IsEmptyElement)
				return;

			reader.Read();

			while(!(reader.Name.Equals("veldeVikRules") && reader.NodeType == XmlNodeType.EndElement))
			{
				if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("veldeVikRule"))
				{
					ReadVeldeVikRule(reader, ref lc);
				}

				reader.Read();
			}

			atd.VeldeViklateList = lc;
		}

		private void ReadVeldeVikRule(XmlTextReader reader, ref ListContainer lc)
		{
			string matchRule		= string.Empty;
			string replaceRule	= string.Empty;

			// Only a text node directly after matchRule or replaceRule is taken. An empty element
			// leaves that value empty.
			reader.Read();

			while(!(reader.Name.Equals("veldeVikRule") && reader.NodeType == XmlNodeType.EndElement))
			{
				if(reader.NodeType == XmlNodeType.Element)
				{
					if(reader.Name.Equals("matchRule"))
					{
						reader.Read();

						if(reader.NodeType == XmlNodeType.Text)
						{
							matchRule = reader.Value;
						}
					}
					else if(reader.Name.Equals("replaceRule"))
					{
						reader.Read();

						if(reader.NodeType == XmlNodeType.Text)
						{
							replaceRule	= reader.Value;
						}
					}
				}

				reader.Read();
			}

			// A rule without match text is dropped. A rule without replace text is kept with an
			// empty list, the same shape SaveDataContent writes back as an empty replaceRule.
			if(!matchRule.Equals(string.Empty))
			{
				ListContainer list = new ListContainer();

				if(!replaceRule.Equals(string.Empty))
				{
					list.Add(replaceRule);
				}

				list.Name = matchRule;

				lc.List.Add(list);
				// Names is kept in step with List, entry for entry.
				lc.Names.Add(matchRule);
			}
		}

		private void ReadCustomLists(XmlTextReader reader, ref VeldeViklationData atd)
		{
			ListContainer lc = new ListContainer();

			// Same early return as for the rules section, for an empty customLists element.
			if(reader.IsEmptyElement)
				return;

			reader.Read();

			while(!(reader.Name.Equals("customLists") && reader.NodeType == XmlNodeType.EndElement))
			{
				if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("customList"))
				{
					ReadCustomList(reader, ref lc);
				}

				reader.Read();
			}

			atd.RegexExtensionNames = lc;
		}

		private void ReadCustomList(XmlTextReader reader, ref ListContainer lc)
		{
			string listName		= string.Empty;
			string listItems	= string.Empty;

			reader.Read();

			while(!(reader.Name.Equals("customList") && reader.NodeType == XmlNodeType.EndElement))
			{
				if(reader.NodeType == XmlNodeType.Element)
				{
					if(reader.Name.Equals("name"))
					{
						reader.Read();

						if(reader.NodeType == XmlNodeType.Text)
						{
							listName = reader.Value;
						}
					}
					else if(reader.Name.Equals("items") && !reader.IsEmptyElement)
					{
						// Each item is appended with a leading '|' and the string is trimmed
						// afterwards, so the items "a" and "b" give "a|b". An empty item element
						// adds nothing.
						reader.Read();

						while(!(reader.Name.Equals("items") && reader.NodeType == XmlNodeType.EndElement))
						{
							if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("item"))
							{
								reader.Read();

								if(reader.NodeType == XmlNodeType.Text)
								{
									listItems += "|" + reader.Value;
								}
							}

							reader.Read();
						}

						// The trim removes the separator added before the first item. It also
						// strips any '|' at either end of the item values.
						listItems = listItems.Trim('|');
					}
				}

				reader.Read();
			}


			// A list without a name is dropped. A named list without items is kept with an empty
			// container.
			if(!listName.Equals(string.Empty))
			{
				ListContainer list = new ListContainer();

				if(!listItems.Equals(string.Empty))
				{
					list.Add(listItems);
				}

				list.Name = listName;

				lc.List.Add(list);
				lc.Names.Add(listName);
			}
		}

		private void ReadTranslationLists(XmlTextReader reader, ref VeldeViklationData atd)
		{
			ListContainer lc1 = new ListContainer();
			ListContainer lc2 = new ListContainer();

			// An empty translationPairs element keeps both preset empty containers.
			if(reader.IsEmptyElement)
				return;

			reader.Read();

			while(!(reader.Name.Equals("translationPairs") && reader.NodeType == XmlNodeType.EndElement))
			{
				if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("translationPair"))
				{
					ReadTranslationPair(reader, ref lc1, ref lc2);
				}

				reader.Read();
			}

			atd.TranslationSource	= lc1;
			atd.TranslationDest		= lc2;
		}

		private void ReadTranslationPair(XmlTextReader reader, ref ListContainer source, ref ListContainer dest)
		{
			string name					= string.Empty;
			string sourceTranslations	= string.Empty;
			string destTranslations		= string.Empty;

			reader.Read();

			while(!(reader.Name.Equals("translationPair") && reader.NodeType == XmlNodeType.EndElement))
			{
				if(reader.NodeType == XmlNodeType.Element)
				{
					if(reader.Name.Equals("name"))
					{
						reader.Read();

						if(reader.NodeType == XmlNodeType.Text)
						{
							name = reader.Value;
						}
					}
					else if(reader.Name.Equals("pairs") && !reader.IsEmptyElement)
					{
						reader.Read();

						while(!(reader.Name.Equals("pairs") && reader.NodeType == XmlNodeType.EndElement))
						{
							if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("pair"))
							{
								// A pair that lacks either attribute is skipped, so both joined
								// strings keep the same number of parts.
								string tempSource = reader.GetAttribute("source");
								string tempDest = reader.GetAttribute("destination");

								if ((tempSource != null) && (tempDest != null))
								{
									sourceTranslations += "|" + tempSource;

									destTranslations += "|" + tempDest;
								}
							}

							reader.Read();
						}

						// Drops the leading '|' added before the first pair.
						sourceTranslations = sourceTranslations.Length > 0 ? sourceTranslations.Substring(1) : sourceTranslations;
						destTranslations = destTranslations.Length > 0 ? destTranslations.Substring(1) : destTranslations;
					}
				}

				reader.Read();
			}


			// Both containers receive an entry with the same name, which keeps TranslationSource
			// and TranslationDest parallel by index as SaveDataContent needs. Both joined strings
			// are added together, only when pairs exist.
			if(!name.Equals(string.Empty))
			{
				ListContainer list = new ListContainer();

				if(!sourceTranslations.Equals(string.Empty) || !destTranslations.Equals(string.Empty))
				{
					list.Add(sourceTranslations);
				}

				list.Name = name;

				source.List.Add(list);
				source.Names.Add(name);

				list = new ListContainer();

				if(!sourceTranslations.Equals(string.Empty) || !destTranslations.Equals(string.Empty))
				{
					list.Add(destTranslations);
				}

				list.Name = name;

				dest.List.Add(list);
				dest.Names.Add(name);
			}
		}

		private void ReadConversions(XmlTextReader reader, ref VeldeViklationData atd)
		{
			// The list is created before the empty check, so an empty conversions element still
			// yields an empty list.
			atd.MetricsConverterList = new ArrayList();

			if(reader.IsEmptyElement)
				return;

			reader.Read();

			while(!(reader.Name.Equals("conversions") && reader.NodeType == XmlNodeType.EndElement))
			{
				if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("conversion"))
				{
					string numbSep	= CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToString();

					string source		= reader.GetAttribute("source");
					string dest			= reader.GetAttribute("destination");
					// Reverses the save format: ',' becomes the current decimal separator before
					// double.TryParse, which also parses with the current culture.
					string scale		= reader.GetAttribute("scale")?.Replace(",",numbSep);
					string offset		= reader.GetAttribute("offset")?.Replace(",",numbSep);
					string inversion	= reader.GetAttribute("sourceUnitBeforeValue");
					string inversion2	= reader.GetAttribute("destinationUnitBeforeValue");
					double sc;
					double off;
					bool inv;
					bool inv2;

					// A conversion that lacks any attribute, or has an unparsable number or flag,
					// is skipped without an error.
					if((source != null) && (dest != null) && (scale != null) && (offset != null) && (inversion != null) && (inversion2 != null) && 
					  double.TryParse(scale, out sc) && double.TryParse(offset, out off) && bool.TryParse(inversion, out inv) && bool.TryParse(inversion2, out inv2))
					{
						MetricConverter mc = new MetricConverter(source, dest, sc, off, inv, inv2);

						atd.MetricsConverterList.Add(mc);
					}
				}

				reader.Read();
			}
		}

		/// <summary>
		/// Actual node type will be stored in the reader's NodeType property.
		/// </summary>
		/// <returns>True if element, false otherwise</returns>
		private bool ReadElement(XmlTextReader reader)
		{
			// Skips leading nodes such as the XML declaration, whitespace and comments. Returns
			// true at the first element, false at an end tag, and false when the input ends.
			reader.Read();

			do
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						return true;
					case XmlNodeType.EndElement:
						return false;
				}
			}
			while(reader.Read());

			return false;
		}

		public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			// Returns a freshly constructed data object. No containers are assigned here, unlike
			// in LoadDataContent.
			return new VeldeViklationData();
		}

		#endregion
	}
}
