/*
 * Reads a handoff package zip and builds a HandoffPackageInfo describing the documents,
 * translation memories, term bases, LiveDocs and light resources it contains. Parse opens the
 * archive and deserializes its package information file. It then wraps that data and fills each
 * resource list in turn by scanning the zip entries by directory name and extension. The
 * translation memory and term base steps take the source language code from the wrapper, so the
 * wrapper must be built before them. The ZipFile stays open only while Parse runs, and all helpers
 * read from that one instance.
 */
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.Project.PackageImport.Models.Package.Handoff;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Project.PackageImport.Importers.Handoff
{
	internal class HandoffPackageParser
	{
		/// <summary>
		/// Throws ApplicationException when the package information file is absent; any failure in
		/// a helper also propagates out of here, so a package yields either a full result or
		/// nothing.
		/// </summary>
		public HandoffPackageInfo Parse(string packagePath)
		{
			using (var zipInput = new ZipFile(packagePath))
			{
				// FindEntry compares the whole entry name ignoring case, so the file must sit at
				// the archive root; -1 means no such entry.
				int fileEntryIndex = zipInput.FindEntry("HandoffPackageInfo.xml", true);
				if (fileEntryIndex == -1)
				{
					throw new ApplicationException("Cannot find handoff package information file in package.");
				}

				// Deserializes into the HandoffDelivery type, which is then wrapped by the import
				// model type of the same name.
				var infoSerializer = new XmlSerializer(typeof(Project.HandoffDelivery.HandoffPackageInfo));
				var packageInfo = (Project.HandoffDelivery.HandoffPackageInfo)infoSerializer.Deserialize(zipInput.GetInputStream(fileEntryIndex));

				// SourceLangCode, used by the TM and TB steps below, is read from this wrapper.
				var result = new HandoffPackageInfo(packagePath, packageInfo);
				result.Documents.AddRange(ParseDocuments(zipInput));
				result.TranslationMemories.AddRange(ParseTranslationMemories(zipInput, result.SourceLangCode));
				result.TermBases.AddRange(ParseTermBases(zipInput, result.SourceLangCode));
				result.LiveDocs.AddRange(ParseLiveDocs(zipInput));
				result.LightResources.AddRange(ParseLightResources(zipInput));

				return result;
			}
		}

		private List<HandoffPackageDocument> ParseDocuments(ZipFile zipInput)
		{
			var result = new List<HandoffPackageDocument>();

			// Matches only entries whose directory is exactly Documents, ignoring case, so files
			// in deeper subfolders are not treated as documents.
			var documentEntries = zipInput.Cast<ZipEntry>().Where(e => System.IO.Path.GetDirectoryName(e.Name).Equals("Documents", StringComparison.InvariantCultureIgnoreCase));

			foreach (var docEntry in documentEntries)
			{
				string tempPath;
				// Each document entry gets its own temp folder, so one extracted document.mqxliff
				// cannot overwrite another's.
				using (TempPathHelper.GetTempFolderForScope(out tempPath))
				{
					ZipIOHelper.ExtractFile(zipInput.GetInputStream(docEntry), tempPath);

					XmlDocument xliffDoc = new XmlDocument();

					xliffDoc.Load(System.IO.Path.Combine(tempPath, "document.mqxliff"));
					// Only the first file element of the XLIFF is read; its original attribute
					// becomes the document's relative path.
					string originalRelativePath = xliffDoc.GetElementsByTagName("file").Item(0).Attributes.GetNamedItem("original").Value;
					// The XLIFF target-language value is converted to a three-letter ISO code
					// before being stored.
					string targetLanguageIsoCode = LanguageData.GetIsoCode3LetterFromLanguageCode(xliffDoc.GetElementsByTagName("file").Item(0).Attributes.GetNamedItem("target-language").Value);

					var doc = new HandoffPackageDocument(originalRelativePath, targetLanguageIsoCode);
					result.Add(doc);
				}
			}

			return result;
		}

		private List<HandoffPackageTranslationMemory> ParseTranslationMemories(ZipFile zipInput, string src)
		{
			var result = new List<HandoffPackageTranslationMemory>();
			//Determine if it is a filtered TM set
			bool isFiltered = zipInput.Cast<ZipEntry>().Any(e => System.IO.Path.GetDirectoryName(e.Name).Equals("ProjectTM", StringComparison.InvariantCultureIgnoreCase));

			// Any entry in ProjectTM switches to filtered mode, and then .tmi descriptors in TM
			// folders are not read at all.
			if (isFiltered)
				result.AddRange(ParseFilteredTMs(zipInput, src));
			else
				result.AddRange(ParseEntireOrLinkedTMs(zipInput));

			return result;
		}

		private List<HandoffPackageTranslationMemory> ParseFilteredTMs(ZipFile zipInput, string src)
		{
			var result = new List<HandoffPackageTranslationMemory>();
			IEnumerable<ZipEntry> tmEntries = zipInput.Cast<ZipEntry>().Where(e =>
				System.IO.Path.GetDirectoryName(e.Name).Equals("ProjectTM", StringComparison.InvariantCultureIgnoreCase) &&
				System.IO.Path.GetExtension(e.Name).Equals(".tmx", StringComparison.InvariantCultureIgnoreCase));

			foreach (ZipEntry tmEntry in tmEntries)
			{
				// The file name without extension is passed as the target language; for example,
				// ProjectTM/fre.tmx gives the name "Project TM (fre)", target "fre", and a local
				// (non-remote) TM.
				string fileName = System.IO.Path.GetFileNameWithoutExtension(tmEntry.Name);
				string filePath = tmEntry.Name;
				string tmName = "Project TM (" + fileName + ")";
				var tm = new HandoffPackageTranslationMemory(tmName, src, fileName, filePath, false);
				result.Add(tm);
			}

			return result;
		}

		private List<HandoffPackageTranslationMemory> ParseEntireOrLinkedTMs(ZipFile zipInput)
		{
			var result = new List<HandoffPackageTranslationMemory>();
			// StartsWith matches any directory whose name begins with TM, not only a folder named
			// exactly TM.
			IEnumerable<ZipEntry> tmEntries = zipInput.Cast<ZipEntry>().Where(e =>
				System.IO.Path.GetDirectoryName(e.Name).StartsWith("TM", StringComparison.InvariantCultureIgnoreCase) &&
				System.IO.Path.GetExtension(e.Name).Equals(".tmi", StringComparison.InvariantCultureIgnoreCase));

			if (!tmEntries.Any()) return result;

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(zipInput.GetInputStream(tmEntries.First()));
			// The TM type is read from the first descriptor only, and the resulting isRemote flag
			// is applied to every TM in the package; the comparison with "Remote" is
			// case-sensitive.
			string tmType = xmlDoc.GetElementsByTagName("TMType").Item(0).InnerText;
			bool isRemote = tmType == "Remote";

			foreach (ZipEntry tmEntry in tmEntries)
			{
				xmlDoc = new XmlDocument();
				xmlDoc.Load(zipInput.GetInputStream(tmEntry));
				string name = xmlDoc.GetElementsByTagName("Name").Item(0).InnerText;
				string source = xmlDoc.GetElementsByTagName("Source").Item(0).InnerText;
				string target = xmlDoc.GetElementsByTagName("Target").Item(0).InnerText;
				string path = tmEntry.Name;
				var tm = new HandoffPackageTranslationMemory(name, source, target, path, isRemote);
				result.Add(tm);
			}

			return result;
		}

		private List<HandoffPackageTermBase> ParseTermBases(ZipFile zipInput, string src)
		{
			var result = new List<HandoffPackageTermBase>();

			// Uses the same filtered-versus-linked switch as translation memories, keyed on a
			// ProjectTB directory.
			bool isFiltered = zipInput.Cast<ZipEntry>().Any(e => System.IO.Path.GetDirectoryName(e.Name).Equals("ProjectTB", StringComparison.InvariantCultureIgnoreCase));

			if (isFiltered)
				result.AddRange(ParseFilteredTBs(zipInput, src));
			else
				result.AddRange(ParseEntireOrLinkedTBs(zipInput));

			return result;
		}

		private List<HandoffPackageTermBase> ParseFilteredTBs(ZipFile zipInput, string src)
		{
			var result = new List<HandoffPackageTermBase>();
			// Unlike filtered TMs, no extension filter is applied, so every entry directly under
			// ProjectTB becomes a term base.
			IEnumerable<ZipEntry> tbEntries = zipInput.Cast<ZipEntry>().Where(e =>
				System.IO.Path.GetDirectoryName(e.Name).Equals("ProjectTB", StringComparison.InvariantCultureIgnoreCase));

			foreach (ZipEntry tbEntry in tbEntries)
			{
				string path = tbEntry.Name;
				string tbFileName = System.IO.Path.GetFileNameWithoutExtension(tbEntry.Name);
				string tbName = "Project TB (" + tbFileName + ")";
				// The languages are the package source plus the file name; for example,
				// ProjectTB/ger.csv with source eng gives "Project TB (ger)" with languages [eng,
				// ger].
				List<string> languages = new List<string>(2) { src, tbFileName };
				// A new random Guid is generated for each entry, so filtered term bases get a
				// different identity on each parse.
				var tb = new HandoffPackageTermBase(Guid.NewGuid(), tbName, languages, path, false);
				result.Add(tb);
			}

			return result;
		}

		private List<HandoffPackageTermBase> ParseEntireOrLinkedTBs(ZipFile zipInput)
		{
			var result = new List<HandoffPackageTermBase>();

			IEnumerable<ZipEntry> tbEntries = zipInput.Cast<ZipEntry>().Where(e =>
				System.IO.Path.GetDirectoryName(e.Name).StartsWith("TB", StringComparison.InvariantCultureIgnoreCase) &&
				System.IO.Path.GetExtension(e.Name).Equals(".tbi", StringComparison.InvariantCultureIgnoreCase));

			if (!tbEntries.Any()) return result;

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(zipInput.GetInputStream(tbEntries.First()));
			string tbType = xmlDoc.GetElementsByTagName("TBType").Item(0).InnerText;
			bool isRemote = tbType == "Remote";

			foreach (ZipEntry tbEntry in tbEntries)
			{
				xmlDoc = new XmlDocument();
				xmlDoc.Load(zipInput.GetInputStream(tbEntry));
				string name = xmlDoc.GetElementsByTagName("Name").Item(0).InnerText;
				List<string> languages = new List<string>();
				foreach (XmlNode item in xmlDoc.GetElementsByTagName("Languages").Item(0).ChildNodes)
				{
					languages.Add(item.InnerText);
				}

				string path = tbEntry.Name;

				string guid;
				guid = xmlDoc.GetElementsByTagName("Guid").Item(0).InnerText;

				// The Guid constructor throws a FormatException if the descriptor's Guid text is
				// malformed.
				var tb = new HandoffPackageTermBase(new Guid(guid), name, languages, path, isRemote);
				result.Add(tb);
			}

			// Descriptors that share a Guid are merged: the first keeps its name, path and remote
			// flag, and the languages are combined without repeats. For example, [eng, ger] and
			// [eng, fre] become [eng, ger, fre].
			result = result.GroupBy(r => r.Guid).Select(x =>
			{
				var tmp1 = x.First();

				return new HandoffPackageTermBase(tmp1.Guid, tmp1.Name, x.SelectMany(y => y.Languages).Distinct().ToArray(), tmp1.Path, tmp1.IsRemote);
			}).ToList();

			return result;
		}

		private List<HandoffPackageLiveDocs> ParseLiveDocs(ZipFile zipInput)
		{
			var result = new List<HandoffPackageLiveDocs>();

			IEnumerable<ZipEntry> rdEntries = zipInput.Cast<ZipEntry>().Where(e =>
					System.IO.Path.GetDirectoryName(e.Name).Equals("RD", StringComparison.InvariantCultureIgnoreCase) &&
					System.IO.Path.GetExtension(e.Name).Equals(".rdi", StringComparison.InvariantCultureIgnoreCase));

			if (!rdEntries.Any()) return result;

			foreach (ZipEntry rdEntry in rdEntries)
			{
				XmlDocument xmlDoc = LoadXml(zipInput, rdEntry);
				string name = xmlDoc.GetElementsByTagName("Name").Item(0).InnerText;
				List<string> languages = new List<string>();
				foreach (XmlNode item in xmlDoc.GetElementsByTagName("Languages").Item(0).ChildNodes)
				{
					languages.Add(item.InnerText);
				}

				var serverUrlList = xmlDoc.GetElementsByTagName("ServerURL");
				// The null-conditional gives false when no ServerURL element exists; the flag is
				// true only when the first such element has non-empty text.
				var isLocal = !string.IsNullOrEmpty(serverUrlList.Item(0)?.InnerText);

				var tb = new HandoffPackageLiveDocs(name, languages, rdEntry.Name, isLocal);
				result.Add(tb);
			}

			return result;
		}

		/// <summary>
		/// Disposes the entry stream once the XML is loaded; only ParseLiveDocs uses this helper.
		/// </summary>
		private XmlDocument LoadXml(ZipFile zipInput, ZipEntry xmlFileEntry)
		{
			XmlDocument result = new XmlDocument();

			using (var stream = zipInput.GetInputStream(xmlFileEntry))
			{
				result.Load(stream);
				return result;
			}
		}

		private List<HandoffPackageLightResource> ParseLightResources(ZipFile zipInput)
		{
			var result = new List<HandoffPackageLightResource>();

			// Every entry in the archive is examined; the filters below decide which ones count as
			// light resources.
			var lightResEntries = zipInput.Cast<ZipEntry>();

			var directoriesWithLanguageCode = new List<string>(3) { "QASettings", "SegRules", "VeldeVik" };

			foreach (ZipEntry resourceFileEntry in lightResEntries)
			{
				string resourceType = System.IO.Path.GetDirectoryName(resourceFileEntry.Name);

				// Strips one extra directory level so that "QASettings\eng" maps to the type
				// QASettings; deeper nesting keeps only one level removed.
				if (resourceType.Contains("\\"))
				{
					resourceType = System.IO.Path.GetDirectoryName(resourceType);
				}

				// MTSettings, PathRules and IgnoreLists are excluded with case-sensitive
				// comparisons. The type must also be a known project resource type, and the file
				// must have the .mqres extension.
				if (!resourceType.Equals("MTSettings") && !resourceType.Equals("PathRules") && !resourceType.Equals("IgnoreLists") && ProjectResourceHelper.ProjectResourceTypes.Contains(resourceType) && System.IO.Path.GetExtension(resourceFileEntry.Name).Equals(".mqres", StringComparison.InvariantCultureIgnoreCase))
				{
					var resInfo = default(ResourceInfo);
					using (var resourceFileStream = zipInput.GetInputStream(resourceFileEntry))
					{
						// Only the resource header is read here to get the Guid, name and possibly
						// a language code; the resource body is not loaded.
						resInfo = ResourceManager.Instance.GetImportFileHeader(resourceType, resourceFileStream, true);
					}

					Guid guid = resInfo.Guid;
					string name = resInfo.Name;
					string resourcePath = resourceFileEntry.Name;
					// A resource counts as singleton when its type is not one the project must
					// have.
					var isSingleton = !ProjectResourceHelper.ProjectMustHaveResourceTypes.Contains(resourceType);

					//Determination of language code:
					// - from resInfo
					// - by file path -- only of resource types which are known to have directories with language code

					string languageCode = null;
					// A language code carried in the header takes precedence over one derived from
					// the path.
					if (resInfo is ResourceInfoWithLang withLang && withLang.LanguageCode != null)
					{
						languageCode = withLang.LanguageCode;
					}
					else if (directoriesWithLanguageCode.Contains(resourceType))
					{
						// Removes the type folder and its separator, then takes the next
						// directory; for example, "SegRules\eng\rules.mqres" becomes
						// "eng\rules.mqres" and then "eng".
						languageCode = System.IO.Path.GetDirectoryName(resourceFileEntry.Name.Remove(0, resourceType.Length + 1));
					}

					result.Add(new HandoffPackageLightResource(guid, resourcePath, name, languageCode, resourceType, isSingleton));
				}
			}

			return result;
		}
	}
}
