/*
 * Rewrites an XML file in place so that element names lose their "struct-" prefix. The file is
 * streamed node by node into a temporary file, and then that copy replaces the original.
 * Attributes and other nodes are copied unchanged.
 */
using System;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;
using System.IO;

namespace RentaZo.DocConverters.MIF
{
	class StructPrefixRemover
	{
		internal static void RemoveStructPrefix(string xmlpath)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;

			string tmpXmlPath;
			using (TempPathHelper.GetTempFileForScope(out tmpXmlPath)) // tmpXmlPath
			{
				using (FileSystemStream sourceStream = fileSystem.File.OpenRead(xmlpath))
				{
					using (XmlTextReader reader = new XmlTextReader(sourceStream))
					{
						using (FileSystemStream destStream = fileSystem.File.Create(tmpXmlPath))
						{
							using (XmlTextWriter writer = new XmlTextWriter(new StreamWriter(destStream)))
							{
								// Each branch below moves the reader forward, either by Read or
								// inside WriteNode, so the loop always makes progress.
								reader.Read();
								while (!reader.EOF)
								{
									if (reader.NodeType == XmlNodeType.Element)
									{
										bool isEmpty = reader.IsEmptyElement;
										// Replace removes every occurrence, e.g. "struct-Para"
										// becomes "Para", and a name without the prefix stays as
										// it is.
										writer.WriteStartElement(reader.Name.Replace("struct-", ""));
										while (reader.MoveToNextAttribute())
										{
											writer.WriteAttributeString(reader.Name, reader.Value);
										}
										// The reader gives no EndElement node for an empty
										// element, so the element is closed here right after its
										// attributes.
										if (isEmpty)
											writer.WriteEndElement();
										reader.Read();
									}
									else if (reader.NodeType == XmlNodeType.EndElement)
									{
										// Prefixed end tags close the element that was opened
										// under its stripped name; WriteNode copies the other end
										// tags and also advances the reader.
										if (reader.Name.Contains("struct-"))
										{
											writer.WriteEndElement();
											reader.Read();
										}
										else
											writer.WriteNode(reader, true);
									}
									else
										writer.WriteNode(reader, true);
								}
								writer.Flush();
							}
						}
					}
				}

				// The original is deleted before the new copy is moved onto its path.
				IOHelper.DeleteFileRetry(xmlpath);

				IOHelper.MoveFileRetry(tmpXmlPath, xmlpath);
			}
		}
	}
}
