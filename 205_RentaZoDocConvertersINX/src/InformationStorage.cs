/*
 * Reads an XML file, copies it into memory without control characters other than tab, line feed
 * and carriage return, then scans that copy for ctbl and Chng elements. Each element's STof
 * attribute must start with "ro_" and is stored without that prefix in one of two lists. After the
 * scan, colon-separated Chng values are split into separate entries. All work happens in the
 * constructor, so both lists are complete once it returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.INX
{
	internal class InformationStorage
	{
		private readonly List<string> tableSTofs;

		private List<string> chngSTofs;

		public List<string> TableSTofList => tableSTofs;

		public List<string> TrackChangeSTofList => chngSTofs;

		public InformationStorage(string filename)
		{
			using MemoryStream memoryStream = new MemoryStream();
			using StreamWriter writer = new StreamWriter(memoryStream);
			using (FileSystemStream input2 = DocConverterFileSystem.Default.File.OpenRead(filename))
			{
				using StreamReader input = new StreamReader(input2);
				int num = 0;
				while (!input.EndOfStream)
				{
					num = input.Read();
					// Other characters below 32 are dropped so the XML reader does not reject the
					// text.
					if (num >= 32 || num == 9 || num == 10 || num == 13 || num < 0)
					{
						writer.Write((char)num);
					}
				}
			}
			writer.Flush();
			memoryStream.Position = 0L;
			tableSTofs = new List<string>();
			chngSTofs = new List<string>();
			using StreamReader input3 = new StreamReader(memoryStream);
			using XmlTextReader xmlTextReader = new XmlTextReader(input3);
			// With no resolver, external references in the file are not fetched.
			xmlTextReader.XmlResolver = null;
			while (!xmlTextReader.EOF)
			{
				xmlTextReader.Read();
				if (xmlTextReader.NodeType == XmlNodeType.Element)
				{
					if (xmlTextReader.Name == "ctbl" && xmlTextReader.MoveToAttribute("STof"))
					{
						if (xmlTextReader.Value.Substring(0, 3) != "ro_")
						{
							throw new Exception("Unexpected tbl STof format.");
						}
						tableSTofs.Add(xmlTextReader.Value.Substring(3));
					}
					if (xmlTextReader.Name == "Chng" && xmlTextReader.MoveToAttribute("STof"))
					{
						if (xmlTextReader.Value.Substring(0, 3) != "ro_")
						{
							throw new Exception("Unexpected tbl STof format.");
						}
						chngSTofs.Add(xmlTextReader.Value.Substring(3));
					}
				}
			}
			FinalizeChngSTofs();
		}

		private void FinalizeChngSTofs()
		{
			// Walking backwards means entries inserted after the current index are never
			// revisited. For example, "a:b:c" becomes "c", "b", "a", because each prefix is
			// inserted right after the current slot and the slot keeps the remainder.
			for (int num = chngSTofs.Count - 1; num >= 0; num--)
			{
				int num2 = chngSTofs[num].IndexOf(':');
				// A colon at position 0 stops the splitting and leaves that entry as it is.
				while (num2 > 0)
				{
					string value = chngSTofs[num].Substring(0, num2);
					chngSTofs.Insert(num + 1, value);
					chngSTofs[num] = chngSTofs[num].Substring(num2 + 1);
					num2 = chngSTofs[num].IndexOf(':');
				}
			}
		}
	}
}
