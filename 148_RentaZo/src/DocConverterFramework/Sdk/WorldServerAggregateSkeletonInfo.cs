/*
 * Records, for each document of a WorldServer package, its name together with a new
 * language-independent group Guid, and stores that list as a zipped XML file in an import task's
 * common storage folder. CreateAndSaveAggregateSkeletonInfo builds the list from the original
 * package path, makes sure the storage folder exists and saves it. LoadAggregateSkeletonInfo reads
 * it back from a storage directory. Saving writes the XML, compresses it into
 * AggregateSkeletonInfo.zip and removes the plain XML, so only the zip is left for loading.
 */
using RentaZo.DocConverters.WorldServer.Common;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class WorldServerAggregateSkeletonInfo
	{
		private const string AggregateSkeletonInfoZip = "AggregateSkeletonInfo.zip";

		private const string AggregateSkeletonInfoXml = "AggregateSkeletonInfo.xml";

		private const string AggregateSkeletonInfoElement = "AggregateSkeletonInfo";

		private List<WorldServerLangIndependentFileInfo> langIndependentFileInfos;

		/// <summary>
		/// Returns the live list, so callers that change it change this instance.
		/// </summary>
		public List<WorldServerLangIndependentFileInfo> LangIndependentFileInfos => langIndependentFileInfos;

		public WorldServerAggregateSkeletonInfo()
		{
			this.langIndependentFileInfos = new List<WorldServerLangIndependentFileInfo>();
		}

		public WorldServerAggregateSkeletonInfo(List<WorldServerLangIndependentFileInfo> langIndependentFileInfos)
		{
			// Keeps the given list reference as is.
			this.langIndependentFileInfos = langIndependentFileInfos;
		}

		public WorldServerAggregateSkeletonInfo(string originalPath)
			: this()
		{
			WorldServerExamineInfo splitAndNonSplitInformation = getSplitAndNonSplitInformation(originalPath);
			foreach (WorldServerFileInformation item in splitAndNonSplitInformation.FileInformation)
			{
				// Group IDs are random per construction, so building again from the same path
				// gives new IDs; only the saved file keeps them.
				langIndependentFileInfos.Add(new WorldServerLangIndependentFileInfo(item.OriginalFileName, Guid.NewGuid()));
			}
		}

		public static void CreateAndSaveAggregateSkeletonInfo(ImportTask importTask)
		{
			WorldServerAggregateSkeletonInfo worldServerAggregateSkeletonInfo = new WorldServerAggregateSkeletonInfo(importTask.ImportOptions.OriginalPath);
			// Storage is created on first use: a missing CommonStorage object is assigned to the
			// task, then its folder is created if needed.
			if (importTask.CommonStorageFolder == null)
			{
				importTask.CommonStorageFolder = new CommonStorage();
			}
			if (!importTask.CommonStorageFolder.Created)
			{
				importTask.CommonStorageFolder.CreateFolder();
			}
			worldServerAggregateSkeletonInfo.saveAggregateSkeletonInfo(importTask.CommonStorageFolder.Folder, System.Text.Encoding.UTF8);
		}

		private static WorldServerExamineInfo getSplitAndNonSplitInformation(string originalPath)
		{
			// A package counts as zipped when its extension is .xlz or .wsxz in any letter case.
			bool flag = System.IO.Path.GetExtension(originalPath).ToUpperInvariant() == ".XLZ" || System.IO.Path.GetExtension(originalPath).ToUpperInvariant() == ".WSXZ";
			List<WorldServerFileInformation> list = new List<WorldServerFileInformation>();
			List<WorldServerFileInformation> informationFromSourceFile = WorldServerPackageImportHandler.GetInformationFromSourceFile(originalPath, flag, DocumentSplitMode.DoNotSplit);
			// Entries for the DoNotSplit mode come first, then those for Split, and a null
			// DoNotSplit result is skipped. The combined list mixes both modes, hence NotSet.
			if (informationFromSourceFile != null)
			{
				list.AddRange(informationFromSourceFile);
			}
			list.AddRange(WorldServerPackageImportHandler.GetInformationFromSourceFile(originalPath, flag, DocumentSplitMode.Split));
			return new WorldServerExamineInfo(flag, DocumentSplitMode.NotSet, list);
		}

		private void saveAggregateSkeletonInfo(string storageDir, System.Text.Encoding encoding)
		{
			var fileSystem = DocConverterFileSystem.Default;
			string text = System.IO.Path.Combine(storageDir, "AggregateSkeletonInfo.xml");
			using (System.IO.Stream stream = fileSystem.File.Create(text))
			{
				System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
				xmlWriterSettings.Encoding = encoding;
				xmlWriterSettings.Indent = true;
				using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stream, xmlWriterSettings))
				{
					xmlWriter.WriteStartDocument();
					xmlWriter.WriteStartElement("AggregateSkeletonInfo");
					xmlWriter.WriteStartElement("LangIndependentFiles");
					foreach (WorldServerLangIndependentFileInfo langIndependentFileInfo in langIndependentFileInfos)
					{
						langIndependentFileInfo.Save(xmlWriter);
					}
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndDocument();
					xmlWriter.Close();
				}
			}
			// The zip keeps the entry name AggregateSkeletonInfo.xml, which loading looks for
			// after extraction.
			ZipIOHelper.CompressFile(text, System.IO.Path.Combine(storageDir, "AggregateSkeletonInfo.zip"), "AggregateSkeletonInfo.xml");
			if (fileSystem.File.Exists(text))
			{
				Bridarix.Utils.IOHelper.DeleteFileRetry(text);
			}
		}

		public static WorldServerAggregateSkeletonInfo LoadAggregateSkeletonInfo(string storageDir)
		{
			var fileSystem = DocConverterFileSystem.Default;
			WorldServerAggregateSkeletonInfo worldServerAggregateSkeletonInfo = new WorldServerAggregateSkeletonInfo(new List<WorldServerLangIndependentFileInfo>());
			string text = System.IO.Path.Combine(storageDir, "AggregateSkeletonInfo.zip");
			// A missing zip, or a zip without the XML entry, yields an empty list rather than an
			// error.
			if (!fileSystem.File.Exists(text))
			{
				return worldServerAggregateSkeletonInfo;
			}
			using (Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out string extractPath))
			{
				ZipIOHelper.ExtractFile(text, extractPath);
				string path = System.IO.Path.Combine(extractPath, "AggregateSkeletonInfo.xml");
				if (!fileSystem.File.Exists(path))
				{
					return worldServerAggregateSkeletonInfo;
				}
				using (System.IO.Stream stream = fileSystem.File.OpenRead(path))
				{
					using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stream))
					{
						while (xmlReader.Read())
						{
							switch (xmlReader.NodeType)
							{
								case System.Xml.XmlNodeType.Element:
									if (xmlReader.Name == "LangIndependentFiles")
									{
										// Each LangIndependentFiles element replaces the list, so
										// if several are present the last one wins. The helper
										// reads up to that element's end before the outer loop
										// continues.
										worldServerAggregateSkeletonInfo.langIndependentFileInfos = WorldServerLangIndependentFileInfo.LoadLangIndependentFileInfos(xmlReader);
									}
									break;
							}
						}
						xmlReader.Close();
					}
				}
			}
			return worldServerAggregateSkeletonInfo;
		}
	}
}
