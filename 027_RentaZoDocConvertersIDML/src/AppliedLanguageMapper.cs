/*
 * Rewrites the AppliedLanguage attributes in a folder's story files, Preferences.xml and
 * Styles.xml to the IDML code of a target language. Each file is streamed node by node through an
 * XmlTextReader into a temporary mod-file.xml, which then replaces the original. While the story
 * files are copied, the paragraph and character styles they apply are recorded. Before Styles.xml
 * is copied, the BasedOn ancestors of those styles are added, and within Styles.xml only the
 * languages inside recorded styles are changed. Languages inside HiddenText are left alone unless
 * hidden conditional text is imported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;
using System.IO.Abstractions;
using System.Linq;

namespace RentaZo.DocConverters.IDML
{
	internal static class AppliedLanguageMapper
	{
		/// <summary>
		/// Returns without changing anything when no IDML code exists for the language or when
		/// infoNeededForExport is null. Styles.xml is appended after the listed story files, so
		/// usedAppliedStyles already holds the styles those files apply when Styles.xml is
		/// rewritten. The flag variables are declared outside the loop, so their values carry over
		/// from one file to the next.
		/// </summary>
		public static void ChangeLanguageCodes(string folderPath, Language iso3LangToMap, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			string idmlLanguageCode = getIdmlLanguageCode(iso3LangToMap);

			if (idmlLanguageCode == null)
				return;

			if (infoNeededForExport == null)
				return;

			List<string> savedStoryNames = infoNeededForExport.GetSavedStoryNames(folderPath);
			Dictionary<string, string> usedAppliedStyles = new Dictionary<string, string>();

			string resourcesPreferences = Path.Combine(folderPath, "Resources", "Preferences.xml");
			if (fileSystem.File.Exists(resourcesPreferences))
				savedStoryNames.Add(resourcesPreferences);

			string resourcesStyles = Path.Combine(folderPath, "Resources", "Styles.xml");
			if (fileSystem.File.Exists(resourcesStyles))
				savedStoryNames.Add(resourcesStyles);

			bool isHiddenStory = false;
			bool isStory = false;
			// Set at the first CharacterStyle or ParagraphStyle element in Styles.xml and never
			// cleared afterwards.
			bool updateThisStyle = false;
			// True while inside a style whose Self value is in usedAppliedStyles; it is reset at
			// each new style element, so it stays set for that style's child elements until the
			// next style element opens.
			bool isStyle = false;

			foreach (var filePath in savedStoryNames)
			{
				if (filePath.Contains(Path.DirectorySeparatorChar + "Stories" + Path.DirectorySeparatorChar + "Story_"))
					isStory = true;
				else
					isStory = false;

				// Acts only on Styles.xml: it adds the BasedOn ancestors of the already recorded
				// styles before the rewrite pass for that file reads usedAppliedStyles.
				premapStylesCollectBasedOnStylesForUsedStyles(filePath, usedAppliedStyles, fileSystem);

				using (var readStream = fileSystem.File.OpenRead(filePath))
				using (XmlTextReader orig = new XmlTextReader(readStream))
				{
					orig.XmlResolver = null;
					// Advances to the first node before the encoding is queried and before the
					// copy loop, which handles the current node and then reads the next one.
					orig.Read();

					Encoding encodingToUse = getEncodingUsedForRewriting(orig);

					// The same temporary path in folderPath is created again for every file.
					using (var writeStream = fileSystem.File.Create(Path.Combine(folderPath, "mod-file.xml")))
					using (XmlTextWriter mod = new XmlTextWriter(writeStream, encodingToUse))
					{
						while (!orig.EOF)
						{
							switch (orig.NodeType)
							{
								case XmlNodeType.Element:
									// isHiddenStory is cleared at the HiddenText end element, so
									// any AppliedLanguage between the start and end tags keeps its
									// original value.
									if (orig.Name == "HiddenText" && !importHiddenConditionalText)
										isHiddenStory = true;

									if (filePath == resourcesStyles)
									{
										if (orig.Name == "CharacterStyle" || orig.Name == "ParagraphStyle")
										{
											updateThisStyle = true;
											isStyle = false;
										}
									}

									mod.WriteStartElement(orig.Name);
									// Attributes are visited in document order, so isStyle becomes
									// true only once Self has been read. An AppliedLanguage that
									// comes before Self on the same style element keeps its value.
									while (orig.MoveToNextAttribute())
									{
										if (isStory)
										{
											if (orig.Name == "AppliedParagraphStyle" || orig.Name == "AppliedCharacterStyle")
											{
												if (!usedAppliedStyles.ContainsKey(orig.Value))
													usedAppliedStyles.Add(orig.Value, orig.Name);
											}
										}

										if (updateThisStyle)
										{
											if (orig.Name == "Self")
											{
												if (usedAppliedStyles.ContainsKey(orig.Value))
													isStyle = true;
											}
										}

										if (orig.Name == "AppliedLanguage" && !isHiddenStory)
										{
											// Outside Styles.xml every AppliedLanguage that is not
											// in hidden text is replaced; inside Styles.xml only
											// those under a recorded style are replaced.
											if (filePath != resourcesStyles)
												mod.WriteAttributeString(orig.Name, idmlLanguageCode);
											else
												if (isStyle)
												mod.WriteAttributeString(orig.Name, idmlLanguageCode);
											else
												mod.WriteAttributeString(orig.Name, orig.Value);
										}
										else
											mod.WriteAttributeString(orig.Name, orig.Value);
									}
									// Moves back from the attributes to the element so
									// IsEmptyElement can be checked. An empty element produces no
									// EndElement node, so it has to be closed here.
									orig.MoveToElement();
									if (orig.IsEmptyElement)
									{
										mod.WriteEndElement();
									}
									break;
								case XmlNodeType.Text:
								case XmlNodeType.Whitespace:
								case XmlNodeType.SignificantWhitespace:
									mod.WriteString(orig.Value);
									break;
								case XmlNodeType.CDATA:
									mod.WriteCData(orig.Value);
									break;
								case XmlNodeType.EntityReference:
									mod.WriteEntityRef(orig.Name);
									break;
								case XmlNodeType.Entity:
									mod.WriteEntityRef(orig.Name);
									break;
								case XmlNodeType.ProcessingInstruction:
								case XmlNodeType.XmlDeclaration:
									mod.WriteProcessingInstruction(orig.Name, orig.Value);
									break;
								case XmlNodeType.Comment:
									mod.WriteComment(orig.Value);
									break;
								case XmlNodeType.EndElement:
									if (orig.Name == "HiddenText")
										isHiddenStory = false;
									// Writes an explicit end tag, so an element that was not
									// self-closing in the source is not collapsed.
									mod.WriteFullEndElement();
									break;
								default:
									// Any node type not handled above, such as a DocumentType,
									// stops the rewrite with an exception.
									throw new ArgumentOutOfRangeException();
								// The reader reports None once it has read past the end.
								case XmlNodeType.None:
									break;
							}
							orig.Read();
						}
						orig.Close();
						mod.Close();
					}
				}

				// The original is deleted first so the temporary file can be moved onto its path.
				fileSystem.File.Delete(filePath);

				IOHelper.MoveFileRetry(Path.Combine(folderPath, "mod-file.xml"), filePath);
			}
		}

		private static void premapStylesCollectBasedOnStylesForUsedStyles(string filePath, Dictionary<string, string> usedAppliedStyles, IFileSystem fileSystem)
		{
			if (!filePath.EndsWith("Resources" + Path.DirectorySeparatorChar + "Styles.xml"))
				return;

			var stylesWithBasedOn = new Dictionary<string, string>();

			collectStylesWithBasedOnStyle(filePath, stylesWithBasedOn, fileSystem);
			fillUsedAppliedStylesWithUsedBasedOnStyles(usedAppliedStyles, stylesWithBasedOn);
		}

		/// <summary>
		/// Iterates over a copy because the recursive calls add keys to usedAppliedStyles, and
		/// adding to a dictionary while enumerating it throws. For example, if a story applies
		/// ParagraphStyle/Heading, which is based on ParagraphStyle/Body, which is based on
		/// ParagraphStyle/Base, then Body and Base are both added with the value BasedOnStyle.
		/// </summary>
		private static void fillUsedAppliedStylesWithUsedBasedOnStyles(Dictionary<string, string> usedAppliedStyles, Dictionary<string, string> stylesWithBasedOn)
		{
			var usedAppliedStylesCopy = new Dictionary<string, string>();

			foreach (var i in usedAppliedStyles)
				usedAppliedStylesCopy.Add(i.Key, i.Value);

			foreach (var s in usedAppliedStylesCopy)
				if (stylesWithBasedOn.ContainsKey(s.Key))
					fillUsedAppliedStylesWithBasedOnStyles(stylesWithBasedOn[s.Key], usedAppliedStyles, stylesWithBasedOn);
		}

		/// <summary>
		/// Adds parentStyle, then follows stylesWithBasedOn upward recursively until it reaches a
		/// style that has no BasedOn entry.
		/// </summary>
		private static void fillUsedAppliedStylesWithBasedOnStyles(string parentStyle, Dictionary<string, string> usedAppliedStyles, Dictionary<string, string> stylesWithBasedOn)
		{
			if (!usedAppliedStyles.ContainsKey(parentStyle))
				usedAppliedStyles.Add(parentStyle, "BasedOnStyle");

			if (stylesWithBasedOn.ContainsKey(parentStyle))
				fillUsedAppliedStylesWithBasedOnStyles(stylesWithBasedOn[parentStyle], usedAppliedStyles, stylesWithBasedOn);
		}

		private static void collectStylesWithBasedOnStyle(string filePath, Dictionary<string, string> stylesWithBasedOn, IFileSystem fileSystem)
		{
			using (var readStream = fileSystem.File.OpenRead(filePath))
			using (XmlTextReader reader = new XmlTextReader(readStream))
			{
				reader.XmlResolver = null;
				while (!reader.EOF)
				{
					reader.Read();
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name == "ParagraphStyle" || reader.Name == "CharacterStyle")
						{
							collectStyle(reader, stylesWithBasedOn, reader.Name);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads from a style's start element to its matching end element and records, under the
		/// style's Self value, the first BasedOn value found in its Properties. A BasedOn value
		/// that does not start with the group name gets the name prefixed, so "Body" under
		/// ParagraphStyle becomes "ParagraphStyle/Body". Empty style elements are skipped.
		/// </summary>
		private static void collectStyle(XmlTextReader orig, Dictionary<string, string> stylesWithBasedOn, string styleGroup)
		{
			if (!orig.IsEmptyElement)
			{
				string Self = orig.GetAttribute("Self");
				while (orig.NodeType != XmlNodeType.EndElement || (orig.Name != styleGroup))
				{
					orig.Read();
					if (orig.NodeType == XmlNodeType.Element && (orig.Name == "Properties" && !orig.IsEmptyElement))
					{
						while (orig.NodeType != XmlNodeType.EndElement || (orig.Name != "Properties"))
						{
							orig.Read();
							if (orig.NodeType == XmlNodeType.Element && (orig.Name == "BasedOn"))
							{
								string BasedOn = orig.ReadElementContentAsString();
								BasedOn = BasedOn.StartsWith(styleGroup) ? BasedOn : styleGroup + '/' + BasedOn;
								if (!stylesWithBasedOn.ContainsKey(Self))
									stylesWithBasedOn.Add(Self, BasedOn);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Chooses the writer's encoding by comparing encoding names, and returns versions without
		/// a byte order mark for UTF-8, UTF-32 and UTF-16 in either byte order. Any other encoding
		/// is looked up by the source's code page.
		/// </summary>
		private static Encoding getEncodingUsedForRewriting(XmlTextReader orig)
		{
			if (orig.Encoding.EncodingName == Encoding.UTF8.EncodingName)
				return new UTF8Encoding(false);

			if (orig.Encoding.EncodingName == Encoding.UTF32.EncodingName)
				return new UTF32Encoding(false, false);

			if (orig.Encoding.EncodingName == Encoding.Unicode.EncodingName)
				return new UnicodeEncoding(false, false);

			if (orig.Encoding.EncodingName == Encoding.BigEndianUnicode.EncodingName)
				return new UnicodeEncoding(true, false);

			return Encoding.GetEncoding(orig.Encoding.CodePage);
		}

		/// <summary>
		/// A null result makes ChangeLanguageCodes return without touching any file.
		/// </summary>
		private static string getIdmlLanguageCode(Language iso3LangToMap)
		{
			return LanguageData.IDML_getIdmlLanguageCode(iso3LangToMap);
		}
	}
}
