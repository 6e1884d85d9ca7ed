/*
 * Merges two XML-shaped inputs into one MIF text file by alternating between them, with the
 * constructor's fixed list of tag names deciding which segment comes from which reader. Each
 * writer copies its reader forward up to a named element. Elements of the first input become
 * indented MIF statements, and their depth is tracked in a counter shared across calls. Elements
 * of the second input are written as the element name followed by the value of the next node. If
 * anything throws, the partly written destination is deleted and the exception is rethrown.
 */
using System;
using System.IO;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.MIF
{
	using System.Xml;
	using Bridarix.Utils;
	using RentaZo.DocConverterFramework.Sdk;

	

	class MIFCreator
	{
		private readonly IFileSystem fileSystem;
		/// <summary>
		/// Nesting depth of the first input. It persists across calls so that indentation continues
		/// from one segment into the next.
		/// </summary>
		int depthCounter = 0;
		public MIFCreator(StreamReader orgiFile, StreamReader medFile, string destFileName)
		{
            this.fileSystem = DocConverterFileSystem.Default;
            try
			{
				using (XmlTextReader orig = new XmlTextReader(orgiFile))
				{
					using (XmlTextReader med = new XmlTextReader(medFile))
					{
						using (var dest = fileSystem.File.Create(destFileName))
						{
							
							using (StreamWriter sw = new StreamWriter(dest))
							{
								//skip first line of the xml file which is the xml definition tag
								orig.Read();
								orig.Read();

								// skip also the first line of the mif file, which is the frame doc tag and its attributes
								med.Read();
								med.Read();

								// Each writer stops on the named element without writing it and
								// leaves its reader there, so the next call for that reader writes
								// it. An empty name matches no element, so that call runs to the
								// end of the input.
								writeXmlPartsBeforeTag(orig, sw, "PgfCatalog");
								writeMedPartsBeforeTag(med, sw, "ElementDefCatalog");
							
								writeXmlPartsBeforeTag(orig, sw, "TblCatalog");
								writeMedPartsBeforeTag(med, sw, "KumihanCatalog");
							
								writeXmlPartsBeforeTag(orig, sw, "VariableFormats");
								writeMedPartsBeforeTag(med, sw, "MarkerTypeCatalog");

								writeXmlPartsBeforeTag(orig, sw, "XRefFormats");
								writeMedPartsBeforeTag(med, sw, "Document");

								writeXmlPartsBeforeTag(orig, sw, "Tbls");
								writeMedPartsBeforeTag(med, sw, "");

								writeXmlPartsBeforeTag(orig, sw, "");

								orig.Close();
								med.Close();
								sw.Close();
							}
						}
					}
				}

			}
			catch (Exception)
			{
				try
				{
					IOHelper.DeleteFileRetry(destFileName);
				}
				catch { }
				throw;
			}
		}

		private void writeMedPartsBeforeTag(XmlTextReader med, StreamWriter dest, string tagname)
		{

			while (!med.EOF && (med.Name != tagname || med.NodeType != XmlNodeType.Element))
			{
				switch (med.NodeType)
				{
					case XmlNodeType.Element:
						dest.WriteLine("<"+med.Name);
						// Moves to the node after the element start and writes that node's value.
						// No closing marker is written for elements of this input.
						med.Read(); 
						dest.Write(med.Value);
						break;
				}
				med.Read();
			}
		}



		private void writeXmlPartsBeforeTag(XmlTextReader orig, StreamWriter dest, string tagname)
		{
			// Besides the target, any node named ConvertedMif also ends the loop, whether it is a
			// start or an end tag.
			while (!orig.EOF && orig.Name != tagname && orig.Name != "ConvertedMif")
			{
				switch (orig.NodeType)
				{
					case XmlNodeType.Element:
						if (orig.Name == "SpecialTextData")
						{
							orig.MoveToAttribute("val");
							dest.WriteLine(orig.Value);
						}
						else
						{
							dest.Write(new string(' ', depthCounter) + "<" + orig.Name);
							// Read before moving onto an attribute, because the reader only
							// reports an empty element while it is positioned on the element
							// itself.
							bool empty = orig.IsEmptyElement;
							if (orig.AttributeCount > 0)
							{
								// Only the first attribute's value is written. For example, at
								// depth 1 a non-empty Font with first attribute value x gives "
								// <Font x", and its end tag later gives " > # end of Font".
								orig.MoveToFirstAttribute();
								dest.Write(" " + orig.Value);
							}

							if (empty)
								dest.Write(">");
							else
								depthCounter++;

							dest.WriteLine();
						}
						break;
					case XmlNodeType.EndElement:
						depthCounter--;
						dest.WriteLine(new string(' ', depthCounter) + "> # end of " + orig.Name);
						break;
					case XmlNodeType.SignificantWhitespace:
						dest.Write(orig.Value);
						break;
					case XmlNodeType.Text:
						throw new Exception("Error in mif linearization");
					case XmlNodeType.Whitespace:
						dest.Write(orig.Value);
						break;
				}
				orig.Read();
			}
		}
	}
}
