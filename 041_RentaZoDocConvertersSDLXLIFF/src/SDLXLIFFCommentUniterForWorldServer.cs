using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
	public class SDLXLIFFCommentUniterForWorldServer
	{
		private bool isSdlXliff;

		private bool cmtDefsFound;

		private bool docInfoFound;

		private readonly IFileSystem fileSystem;

		/// <summary>
		/// False only when the partial file defines no comments and the original file element
		/// referenced none; the catalog is then copied verbatim.
		/// </summary>
		private bool commentCatalogNeedsChanges
		{
			get
			{
				if (commentsInPartialFile.Count <= 0)
				{
					return commentIdsFromOrigFileTag.Count > 0;
				}
				return true;
			}
		}

		/// <summary>
		/// True when a comment referenced in the original file element has no definition in the
		/// partial file, meaning it was deleted there.
		/// </summary>
		private bool commentsRemoved => commentIdsFromOrigFileTag.Any((string id) => !commentsInPartialFile.ContainsKey(id));

		/// <summary>
		/// Keyed by comment id; replaced wholesale each time a cmt-defs element is read, so the
		/// last one wins.
		/// </summary>
		private Dictionary<string, List<SDLXliffComment>> commentsInPartialFile = new Dictionary<string, List<SDLXliffComment>>();

		/// <summary>
		/// Can hold the same id twice, once from a cmt element and once from an mrk marker.
		/// </summary>
		private List<string> commentIdsFromOrigFileTag = new List<string>();

		/// <summary>
		/// Both files are read eagerly here. When isSdlXliff is false the lists stay empty and
		/// every method just passes the input through.
		/// </summary>
		public SDLXLIFFCommentUniterForWorldServer(bool isSdlXliff, string origFilePath, int tagNumber, string exportedPartialFile)
		{
			fileSystem = DocConverterFileSystem.Default;
			this.isSdlXliff = isSdlXliff;
			if (isSdlXliff)
			{
				gatherCommentIdsFromOrigFileTag(origFilePath, tagNumber);
				gatherCommentDefsFromPartialFile(exportedPartialFile);
			}
		}

		private void gatherCommentIdsFromOrigFileTag(string filePath, int tagNumber)
		{
			int num = 0;
			bool flag = false;
			using FileSystemStream fileSystemStream = fileSystem.File.OpenRead(filePath);
			using StreamReader input = new StreamReader(fileSystemStream);
			using XmlTextReader xmlTextReader = new XmlTextReader(input);
			// A null resolver stops the reader from fetching external DTDs or entities.
			xmlTextReader.XmlResolver = null;
			while (!xmlTextReader.EOF)
			{
				xmlTextReader.Read();
				if (xmlTextReader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				switch (xmlTextReader.LocalName)
				{
				case "file":
					num++;
					flag = false;
					if (tagNumber == num)
					{
						flag = true;
					}
					break;
				case "cmt":
					if (flag && xmlTextReader.MoveToAttribute("id"))
					{
						commentIdsFromOrigFileTag.Add(xmlTextReader.Value);
						// Returns from the attribute to the element so the next Read advances
						// normally.
						xmlTextReader.MoveToElement();
					}
					break;
				case "mrk":
					// Only markers whose mtype is exactly x-sdl-comment count; the id comes from
					// the prefixed sdl:cid attribute.
					if (flag && xmlTextReader.MoveToAttribute("mtype") && !(xmlTextReader.Value != "x-sdl-comment") && xmlTextReader.MoveToAttribute("sdl:cid"))
					{
						commentIdsFromOrigFileTag.Add(xmlTextReader.Value);
						xmlTextReader.MoveToElement();
					}
					break;
				}
			}
		}

		private void gatherCommentDefsFromPartialFile(string filePath)
		{
			using FileSystemStream fileSystemStream = fileSystem.File.OpenRead(filePath);
			using StreamReader input = new StreamReader(fileSystemStream);
			using XmlTextReader xmlTextReader = new XmlTextReader(input);
			xmlTextReader.XmlResolver = null;
			while (!xmlTextReader.EOF)
			{
				xmlTextReader.Read();
				if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.LocalName == "cmt-defs")
				{
					// ReadOuterXml consumes the whole element and leaves the reader after it.
					commentsInPartialFile = SDLXliffComment.ReadSDLXliffCommentCatalog(xmlTextReader.ReadOuterXml());
				}
			}
		}

		/// <summary>
		/// Consumes the whole cmt-defs element. Example: the original defines A and B, the target
		/// file element used A, and the partial file defines A' and C; the output is B followed by
		/// A' and C.
		/// </summary>
		public void UpdateCommentCatalog(XmlTextReader reader, XmlTextWriter writer)
		{
			if (reader.LocalName != "cmt-defs" && reader.NodeType != XmlNodeType.Element)
			{
				throw new Exception("Not a comment definition catalog!");
			}
			// Tells HandleCommentBeforeClosingDocInfo that a catalog exists, so it does not add a
			// second one.
			cmtDefsFound = true;
			string text = reader.ReadOuterXml();
			if (isSdlXliff && commentCatalogNeedsChanges)
			{
				writer.WriteStartElement("cmt-defs");
				Dictionary<string, List<SDLXliffComment>> dictionary = SDLXliffComment.ReadSDLXliffCommentCatalog(text);
				foreach (string item in commentIdsFromOrigFileTag)
				{
					dictionary.Remove(item);
				}
				SDLXliffComment.WriteComments(writer, dictionary);
				SDLXliffComment.WriteComments(writer, commentsInPartialFile);
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteRaw(text);
			}
		}

		public void UpdateCommentMetaCatalog(XmlTextReader reader, XmlTextWriter writer)
		{
			if (reader.LocalName != "cmt-meta-defs" && reader.NodeType != XmlNodeType.Element)
			{
				throw new Exception("Not a comment meta definition catalog!");
			}
			string text = reader.ReadOuterXml();
			if (isSdlXliff && commentsRemoved)
			{
				writer.WriteStartElement("cmt-meta-defs");
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(text);
				XmlNode documentElement = xmlDocument.DocumentElement;
				foreach (XmlElement childNode in documentElement.ChildNodes)
				{
					// Keeps entries whose id was not used in the target file element, or whose
					// comment still exists in the partial catalog.
					if (!commentIdsFromOrigFileTag.Contains(childNode.GetAttribute("id")) || (commentIdsFromOrigFileTag.Contains(childNode.GetAttribute("id")) && commentsInPartialFile.ContainsKey(childNode.GetAttribute("id"))))
					{
						writer.WriteRaw(childNode.OuterXml);
					}
				}
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteRaw(text);
			}
		}

		/// <summary>
		/// A self-closing doc-info cannot contain a catalog, so any original comment id here is
		/// inconsistent and throws. Only the cmt-defs element is written, not the doc-info.
		/// </summary>
		public void HandleCommentsForEmptyDocInfo(XmlTextReader reader, XmlTextWriter writer)
		{
			if (reader.LocalName != "doc-info" && !reader.IsEmptyElement)
			{
				throw new Exception("Not an empty doc-info element!");
			}
			docInfoFound = true;
			if (isSdlXliff && commentCatalogNeedsChanges)
			{
				if (commentIdsFromOrigFileTag.Count != 0)
				{
					throw new Exception("Empty doc-info should not hold any comments!");
				}
				writer.WriteStartElement("cmt-defs");
				SDLXliffComment.WriteComments(writer, commentsInPartialFile);
				writer.WriteEndElement();
			}
		}

		public void HandleCommentBeforeClosingDocInfo(XmlTextReader reader, XmlTextWriter writer)
		{
			if (reader.LocalName != "doc-info" && reader.NodeType != XmlNodeType.EndElement)
			{
				throw new Exception("Not a closing doc-info element!");
			}
			docInfoFound = true;
			// Adds a catalog before </doc-info> only if no cmt-defs was met inside it.
			if (isSdlXliff && !cmtDefsFound && commentCatalogNeedsChanges)
			{
				if (commentIdsFromOrigFileTag.Count != 0)
				{
					throw new Exception("There was no comment catalog, so there should not be any comments!");
				}
				writer.WriteStartElement("cmt-defs");
				SDLXliffComment.WriteComments(writer, commentsInPartialFile);
				writer.WriteEndElement();
			}
		}

		public void HandleDocConfigBeforeFileTag(XmlTextReader reader, XmlTextWriter writer)
		{
			if (reader.LocalName != "file" && reader.NodeType != XmlNodeType.Element)
			{
				throw new Exception("Not a file element!");
			}
			if (isSdlXliff && !docInfoFound && commentCatalogNeedsChanges)
			{
				if (commentIdsFromOrigFileTag.Count != 0)
				{
					throw new Exception("There was no comment catalog, so there should not be any comments!");
				}
				writer.WriteStartElement("doc-info");
				writer.WriteAttributeString("xmlns", "http://sdl.com/FileTypes/SdlXliff/1.0");
				writer.WriteStartElement("cmt-defs");
				SDLXliffComment.WriteComments(writer, commentsInPartialFile);
				writer.WriteEndElement();
				writer.WriteEndElement();
				docInfoFound = true;
			}
		}
	}
}
