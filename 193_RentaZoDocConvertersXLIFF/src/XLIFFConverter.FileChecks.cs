/*
 * Examines XLIFF files before import: it reads the source and target language from the header,
 * splits an import task into one task per chosen target language, and scans the file for markers
 * of particular producers. Each check opens its own stream over the converter's file system and
 * reads forward with a pull reader, stopping at the first decisive node. DTD processing is
 * ignored, so files with DOCTYPE sections can still be scanned. Read or parse failures give null
 * languages or false instead of exceptions; the one exception raised is when no import task
 * results.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Common.Resources;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF
{
    public partial class XLIFFConverter
		: CharacterBasedConverterBase, IDocumentExaminer
    {
		public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			TryGetLanguagesFromFile(
				input.ImportOptions.OriginalPath,
				out string sourceLang,
				out string targetLang);

			Guid multiDocGroupId = Guid.NewGuid();

			// These are the languages both possible for the file and selected by the user. For
			// example, possible {deu, fra, ita} with selected {fra, ita} gives two cloned tasks,
			// while selected {fra} alone reuses the input task.
			IEnumerable<string> distinctTargetLangsInFile =
				input.ImportOptions.PossibleTargetLangs.Intersect(input.ImportOptions.TargetLangCodes);
			List<ImportTask> res;
			if (distinctTargetLangsInFile.ToList().Count == 1)
			{
				// only one targetlang: no need to create multiDocumentProject
				input.ImportOptions.SetTargetLanguages(
					new ReadOnlyCollection<string>(new List<string>() { distinctTargetLangsInFile.ElementAt(0) }),
					new List<string> { distinctTargetLangsInFile.ElementAt(0) });
				// The detected languages come from the file header and may be null when it could
				// not be read.
				input.DetectedSourceLanguage = sourceLang;
				input.DetectedTargetLanguages = new string[] { targetLang };
				res = new List<ImportTask>() { input }; 
			}
			else
			{
				res = distinctTargetLangsInFile.Select(langCode =>
				{
					ImportTask t = input.CloneForTaskReproduction();
					t.ImportOptions.SetTargetLanguages(
						new ReadOnlyCollection<string>(new List<string>() { langCode }),
						new List<string> { langCode });
					// Each clone gets its own copy of the import configuration, so per-language
					// changes don't carry across tasks; the metadata object is passed as is.
					t.ImportOptions.SetImportConfigAndMetaData(input.ImportOptions.ImportConfig.Clone(), input.ImportOptions.ImportMetaData, true);
					// A group id already on the input is kept, so every clone joins that group;
					// otherwise all clones share the id created above.
					t.MultiDocGroupId = input.MultiDocGroupId ?? multiDocGroupId;
					t.LangIndependentGroupId = input.LangIndependentGroupId;
					t.DetectedSourceLanguage = sourceLang;
					t.DetectedTargetLanguages = new string[] { targetLang };
					t.CommonStorageFolder = input.CommonStorageFolder;
					return t;
				}).ToList();
			}

			// An empty intersection takes the else branch and yields an empty list, which is
			// reported here.
			if(res == null || res.Count == 0)
				throw new ApplicationException($"You are trying to import an xliff file (\"{input.ImportOptions.DocumentName}\") into a project where the default import options would result in zero segments. Please use Import with options.");
			return res;
		}

		/// <summary>
		/// Scans forward for the file element's language attributes and converts each to a
		/// three-letter ISO code. Any exception ends the scan silently, so either out value may
		/// stay null.
		/// </summary>
		public static void TryGetLanguagesFromFile(string filepath, out string sourceLang, out string targetLang)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;

			sourceLang = null;
			targetLang = null;
			try
			{
				using (FileSystemStream fs = fileSystem.File.OpenRead(filepath))
				using (XmlTextReader reader = new XmlTextReader(new StreamReader(fs)))
				{
					reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
					while (!reader.EOF)
					{
						try
						{
							// Errors from external DTD references are skipped so the scan can
							// continue past a DOCTYPE.
							reader.Read();
						}
						catch (System.Net.WebException) // E.g. XLIFF files containing DOCTYPE sections
						{
							// Ignore all kinds of non-internal DTD processing - nothing to do for us here.
						}
						catch (FileNotFoundException) // E.g. when a (local) DTD can't be found
						{
							// Ignore all kinds of non-internal DTD processing - nothing to do for us here.
						}

						switch (reader.Name)
						{
							case "file":
								if (reader.MoveToAttribute("source-language"))
								{
									sourceLang = LanguageData.GetIsoCode3LetterFromLanguageCode(reader.Value);
								}
								if (reader.MoveToAttribute("target-language"))
								{
									targetLang = LanguageData.GetIsoCode3LetterFromLanguageCode(reader.Value);
								}
								break;
							case "body":
								// The languages sit on file, which comes before body, so reaching
								// body means nothing more can be found.
								return;
							default:
								// Stops at the first node after both languages are known.
								if ((sourceLang != null) && (targetLang != null))
								{
									return;
								}
								break;
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private bool XliffDocCheck(string fileName)
		{
			try
			{
				using (FileSystemStream fs = FileSystem.File.OpenRead(fileName))
				using (StreamReader sr = new StreamReader(fs))
				using (XmlTextReader reader = new XmlTextReader(sr))
				{
					reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
					while (!reader.EOF)
					{
						reader.Read();
						// Every attribute of the root element, including namespace declarations,
						// is compared against a fixed value that marks this flavour.
						if (XmlNodeType.Element == reader.NodeType && reader.LocalName == "xliff")
						{
							for (int i = 0; i <= reader.AttributeCount - 1; i++)
							{
								reader.MoveToAttribute(i);
								string value = reader.Value;
								if (value == "http://schema.interoperability-now.org") return true;
							}
						}
					}
				}
			}
			catch (XmlException)
			{
			}
			catch (FileNotFoundException)
			{
			}
			return false;
		}

		/// <summary>
		/// Recognises a file by a tool element whose tool-name attribute equals WPML in any letter
		/// case; the first match ends the scan.
		/// </summary>
		private bool checkWPMLBasedOnToolName(string fileName)
		{
			try
			{
				using (FileSystemStream fs = FileSystem.File.OpenRead(fileName))
				using (StreamReader sr = new StreamReader(fs))
				using (XmlTextReader reader = new XmlTextReader(sr))
				{
					reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
					while (!reader.EOF)
					{
						reader.Read();
						if (XmlNodeType.Element == reader.NodeType && reader.LocalName == "tool")
						{
							string toolName = reader.GetAttribute("tool-name");
							if (toolName != null && toolName.ToUpperInvariant() == "WPML") return true;
						}
					}
				}
			}
			catch (XmlException)
			{
			}
			catch (FileNotFoundException)
			{
			}
			return false;
		}

		private bool checkWPMLBasedOnPhases(string originalPath)
		{
			try
			{
				using (FileSystemStream fs = FileSystem.File.OpenRead(originalPath))
				using (StreamReader sr = new StreamReader(fs))
				using (XmlTextReader reader = new XmlTextReader(sr))
				{
					reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
					//we have three options here: 
					//1. there is a phase-group under header
					//2. phase group under file
					//3. no phase group

					while (!reader.EOF)
					{
						reader.Read();
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "body")
						{
							//no header, nothing to find. It's not a wpml document.
							return false;
						}
						else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "header")
						{
							// ReadToDescendant searches only inside header, so a phase-group
							// placed under file but outside header is not found and the result is
							// false.
							if (reader.ReadToDescendant("phase-group"))
							{
								if (reader.ReadToDescendant("phase"))
								{
									// Walks the sibling phase elements. When ReadToNextSibling
									// finds no more, the reader sits on the closing phase-group
									// tag and the loop ends. Scanning then resumes until body or
									// the end of the file returns false.
									while (reader.Name == "phase")
									{
										if (reader.GetAttribute("phase-name") == "shortcodes"
											&& reader.GetAttribute("process-name") == "Shortcodes identification")
										{
											return true; //condition applies, matching criteria found
										}
										reader.ReadToNextSibling("phase");
									}
								}
								else
								{
									return false; //no more phase tags. It does not apply
								}
							}
							else
							{
								return false; //No phase-groups under header
							}
						}
					}
				}
			}
			catch (XmlException)
			{
			}
			catch (FileNotFoundException)
			{
			}
			return false;
		}

		public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
		{
			// No embedded files are reported; each call returns a new empty list.
			return new List<string>();
		}

		/// <summary>
		/// A random value set once when the type is initialised, so it differs between runs of the
		/// program.
		/// </summary>
		internal static string MmqNoSidConst = Guid.NewGuid().ToString();

		/// <summary>
		/// The explicit numbers keep each flavour's value stable if the entries are reordered.
		/// </summary>
		internal enum XLIFFFlavors
		{
			Vanilla = 0,
			WorldServer = 1,
			SdlXliff = 2
		}
	}
}
