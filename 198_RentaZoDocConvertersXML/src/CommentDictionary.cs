/*
 * Keeps comment texts under integer ids and round-trips them through a CommentDict.xml file in a
 * given folder. The parameterless constructor starts empty: CatalogizeComment assigns ids and
 * returns a shortened preview, and Save writes the whole set. The folder constructor reloads a
 * saved file so that ContainsKey and the indexer can map ids back to full text.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.XML
{
	internal class CommentDictionary
	{
		private const string StorageFileName = "CommentDict.xml";
		private readonly IFileSystem fileSystem;
		private readonly Dictionary<int, string> comments = new Dictionary<int, string>();

		private const string Tag_CommentDict = "commentdict";
		private const string Tag_Comment = "comment";
		private const string Att_Id = "id";

		public CommentDictionary()
		{
			this.fileSystem = DocConverterFileSystem.Default;
		}

		internal int CatalogizeComment(string comment, out string prev)
		{
			// Ids follow insertion order from 0, so the first three comments get 0, 1 and 2.
			int id = comments.Count;
			comments.Add(id, comment);
			// A 100-character comment yields a 64-character preview (61 characters plus "..."). A
			// comment of 61 characters or fewer is returned whole.
			if (comment.Length > 61)
			{
				prev = comment.Substring(0, 61) + "...";
			}
			else
			{
				prev = comment;
			}

			return id;
		}

		internal void Save(string folderPath)
		{
			// With no comments no file is created, and loading from that folder then gives an
			// empty dictionary.
			if (!comments.Any())
			{
				return;
			}

			using (Stream stream = fileSystem.File.Create(Path.Combine(folderPath, StorageFileName)))
			using (StreamWriter writer = new StreamWriter(stream))
			using (XmlTextWriter textWriter = new XmlTextWriter(writer))
			{
				textWriter.WriteStartElement(Tag_CommentDict);
				foreach (KeyValuePair<int, string> keyValuePair in comments)
				{
					textWriter.WriteStartElement(Tag_Comment);
					textWriter.WriteAttributeString(Att_Id, keyValuePair.Key.ToString());
					textWriter.WriteString(keyValuePair.Value);
					textWriter.WriteEndElement();
				}
				textWriter.WriteEndElement();
			}
		}

		public CommentDictionary(string folderPath)
		{
			this.fileSystem = DocConverterFileSystem.Default;

			string filePath = Path.Combine(folderPath, StorageFileName);

			if (!fileSystem.File.Exists(filePath))
			{
				return;
			}

			using (Stream stream = fileSystem.File.OpenRead(filePath))
			using (StreamReader reader = new StreamReader(stream))
			using (XmlTextReader textReader = new XmlTextReader(reader))
			{
				// Clearing the resolver stops the reader from fetching external resources named in
				// the file.
				textReader.XmlResolver = null;
				while (textReader.ReadToFollowing(Tag_Comment))
				{
					// Reading stops at the first comment whose id is missing, not an integer or
					// already loaded; the entries read before it are kept.
					if (!textReader.MoveToAttribute(Att_Id))
					{
						return;
					}

					if (!int.TryParse(textReader.Value, out int id))
					{
						return;
					}
					if (comments.ContainsKey(id))
					{
						return;
					}

					textReader.MoveToElement();
					if (textReader.IsEmptyElement)
					{
						comments.Add(id, "");
					}
					else
					{
						comments.Add(id, textReader.ReadString());
					}
				}
			}
		}

		internal bool ContainsKey(int key)
		{
			return comments.ContainsKey(key);
		}

		public string this[int key]
		{
			get
			{
				return comments[key];
			}
		}
	}
}
