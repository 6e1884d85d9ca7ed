using System;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using Microsoft.Security.Application;

namespace RentaZo.DocConverterFramework
{
	internal static class HtmlSanitizer
	{
		/// <summary>
		/// Runs the HTML sanitizer on the files. Before sanitizing, all "span/data-labIdx" attributes are replaced with "span/id" attributes
        /// holding a unique id, so that the sanitizer leaves them in place; afterwards the original "span/data-labIdx" attributes are restored.
		/// </summary>
		/// <param name="dirName">the name of the directory containing files to be processed</param>
		/// <param name="searchPattern">the extension of the files to be processed, ex "*.html"</param>
		internal static void SanitizeFilesInDirectory(string dirName, string searchPattern)
		{
			string[] files = Directory.GetFiles(dirName, searchPattern);

			foreach (string fileName in files)
			{
				var spanIds = new Dictionary<string, string>();
				// The same dictionary must reach the restore pass; it maps each generated id back
				// to the original data-labIdx value for this file only.
				ChangeSpanTags(fileName, true, spanIds);

				// The sanitizer keeps span id attributes but not data-labIdx, which is why the
				// markers travel as ids through this call.
				string s = Microsoft.Security.Application.Sanitizer.GetSafeHtml(File.ReadAllText(fileName));

				File.WriteAllText(fileName, s);

				ChangeSpanTags(fileName, false, spanIds);
			}

			// carry out this method recursively, so that nested folders are also included in search
			string[] directories = Directory.GetDirectories(dirName);
			foreach (string dir in directories)
			{
				SanitizeFilesInDirectory(dir, searchPattern);
			}
		}


		internal static void ChangeSpanTags(string fileName, bool beforeSanitize, Dictionary<string, string> spanIds)
		{
			string src = (beforeSanitize ? "data-labIdx" : "id");
			string dest = (beforeSanitize ? "id" : "data-labIdx");
			BridarixStringBuilder text = new BridarixStringBuilder();
			// Twice the file length leaves room for the longer Guid ids and escaped quotes without
			// repeated growth; Convert throws for files over Int32.MaxValue bytes.
			text.Capacity = 2 * Convert.ToInt32(new FileInfo(fileName).Length);
			using (var htmlFileReader = new StreamReader(fileName))
			{
				using (var xmlReader = new RentaZoXmlReader(htmlFileReader))
				{
					while (!xmlReader.EOF)
					{
						xmlReader.Read();
						var state = xmlReader.State;
						switch (state)
						{
							case RentaZoXmlReaderStates.stag:
								// Closing span tags and all non-span markup are copied through
								// untouched via FullValue.
								if (xmlReader.Name.ToLowerInvariant().Equals("span") && xmlReader.Tag.Type != ExITagType.Close)
								{
									var tag = xmlReader.Tag;
									text.Append("<" + xmlReader.Name);
									for (int i = 0; i < tag.Attributes.Length; i++)
									{
										// Quotes are escaped because every attribute is rewritten
										// inside double quotes; a raw quote would end the value
										// early.
										tag.Attributes[i].Value = tag.Attributes[i].Value.Replace("\"", "&quot;");
										text.Append(" ");
										if (tag.Attributes[i].Name == src)
										{
											if (beforeSanitize)
											{
												text.Append(dest);
                                                string uniqueId = Guid.NewGuid().ToString();
                                                // A fresh Guid per span keeps keys unique, so Add
                                                // never meets a duplicate even when two spans share
                                                // the same labIdx value.
                                                spanIds.Add(uniqueId, tag.Attributes[i].Value);
                                                text.Append("=\"" + uniqueId + "\"");
											}
											else if (spanIds.ContainsKey(tag.Attributes[i].Value))
											{
												text.Append(dest);
                                                text.Append("=\"" + spanIds[tag.Attributes[i].Value] + "\"");
											}
											else
											{
												text.Append(tag.Attributes[i].Name);
												text.Append("=\"" + tag.Attributes[i].Value + "\"");
											}
										}
										else
										{
											text.Append(tag.Attributes[i].Name);
											text.Append("=\"" + tag.Attributes[i].Value + "\"");
										}
									}

									// Self-closing spans keep their "/" so the rewrite does not
									// turn them into open tags.
									if (tag.Type == ExITagType.OpenClose)
									{
										text.Append(" /");
									}

									text.Append(">");
								}
								else
								{
									text.Append(xmlReader.FullValue);
								}

								break;
							default:
								text.Append(xmlReader.FullValue);
								break;
						}
					}
				}
			}

			File.WriteAllText(fileName, text.ToString());
		}
	}

	public enum RentaZoXmlReaderStates
	{
		sbase = 0,
		sscript = 1,
		scomment = 2,
		scdata = 3,
		stag = 4,
		sdtd = 5,
		sentity = 6,
		sconditionalcomment = 7,
	}
}
