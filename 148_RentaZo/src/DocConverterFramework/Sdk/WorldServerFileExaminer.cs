/*
 * Decides whether a file can be handled as a WorldServer file and whether it is SDLXLIFF. Zip
 * entries are judged by extension alone. Files on disk are accepted by a wider extension list, or
 * else by reading their content as XML and looking for an xliff element.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Net;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class WorldServerFileExaminer
	{
		static List<string> ValidWorldServerExtensions = new List<string>() { ".sdlxliff", ".xlf" };
		static List<string> ValidXliffExtensions = new List<string>() { ".xlif", ".xliff", ".xliffdoc" };

		private const string SdlXliffNamespace = "http://sdl.com/FileTypes/SdlXliff/1.0";

		public readonly bool IsValidWorldServerFile;

		public readonly bool IsSDLXLIFF;

		public WorldServerFileExaminer(string filePath, bool isZipentry = false)
		{
			if (isZipentry)
			{
				// Extensions are compared lower-cased, so Doc.SDLXLIFF gives .sdlxliff; inside a
				// zip only .sdlxliff and .xlf count.
				var extension = Path.GetExtension(filePath).ToLowerInvariant();
				if (ValidWorldServerExtensions.Contains(extension))
				{
					IsValidWorldServerFile = true;
					IsSDLXLIFF = extension == ".sdlxliff";
				}
			}
			else
			{
				var extension = Path.GetExtension(filePath).ToLowerInvariant();
				if (ValidWorldServerExtensions.Contains(extension) || ValidXliffExtensions.Contains(extension))
				{
					IsValidWorldServerFile = true;
					IsSDLXLIFF = extension == ".sdlxliff";
				}
				else
				{
					IsValidWorldServerFile = isValidFileWithModifiedExtension(filePath, out IsSDLXLIFF);
				}
			}
		}

		public static bool isValidFileWithModifiedExtension(string filePath, out bool isOriginallySDLXLIFF)
		{
			var fileSystem = DocConverterFileSystem.Default;
			isOriginallySDLXLIFF = false;
			bool flag = false;
			try
			{
				using (FileSystemStream stream = fileSystem.File.OpenRead(filePath))
				{
					using (XmlTextReader xmlTextReader = new XmlTextReader(new StreamReader(stream)))
					{
						// With no resolver, external DTDs and entities are not fetched.
						xmlTextReader.XmlResolver = null;
						while (!xmlTextReader.EOF)
						{
							try
							{
								// Web and missing-file errors from a read are ignored and reading
								// goes on. Any other exception ends the scan through the outer
								// catch, which returns the flag as found so far.
								xmlTextReader.Read();
							}
							catch (WebException)
							{
							}
							catch (FileNotFoundException)
							{
							}
							if (xmlTextReader.Name != "xliff")
							{
								continue;
							}
							flag = true;
							var namespacesInScope = xmlTextReader.GetNamespacesInScope(XmlNamespaceScope.All);
							// The whole file is read. Any node named xliff that has the SDL XLIFF
							// namespace among exactly three in-scope namespaces marks the file as
							// SDLXLIFF.
							if (namespacesInScope.Values.Contains(SdlXliffNamespace) && namespacesInScope.Count == 3)
							{
								isOriginallySDLXLIFF = true;
							}
						}
					}
				}
			}
			catch
			{
			}
			return flag;
		}
	}
}
