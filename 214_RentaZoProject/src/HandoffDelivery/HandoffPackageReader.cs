/*
 * Opens a handoff package file and deserializes its HandoffPackageInfo.xml. It then scans every
 * other entry by extension to fill a HandoffPackageCheckResult with the package's documents, TMs,
 * termbases, reference corpora and, for server packages, light resource GUIDs. Metadata for TMs,
 * termbases and corpora comes from sibling .tmi, .tbi and .rdi entries with the same base name; an
 * entry without that sibling is skipped. Any exception during the scan is logged and yields
 * IsValid false, with the fields already filled left in place.
 */
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory.Common;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace RentaZo.Project.HandoffDelivery
{
    public static class HandoffPackageReader
    {
        public static HandoffPackageCheckResult ReadPackageContent(
            string fileName, 
            IFileSystem fileSystem, 
            IHandoffPackageSourceFactory handoffPackageSourceFactory,
            Action<int> setMaxProgressAction = null, 
            Action<int, int> setBothProgressesAction = null)
        {
            var result = new HandoffPackageCheckResult();

            // Opening the file sits outside the try, so a missing or unreadable file throws to the
            // caller instead of producing an invalid result.
            using (var file = fileSystem.FileStream.New(fileName, FileMode.Open, FileAccess.Read))
            {
                // Progress is measured in bytes of the package stream, starting from its total
                // length.
                setMaxProgressAction?.Invoke((int)file.Length);

                try
                {
                    var source = handoffPackageSourceFactory.Create(file);

                    // The name match ignores case. A package without this entry is reported
                    // invalid before anything else is read.
                    var infoEntry = source.GetEntries(e => e.Name.Equals("HandoffPackageInfo.xml", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                    if (infoEntry == null)
                    {
                        result.IsValid = false;
                        return result;
                    }

                    var serializer = new XmlSerializer(typeof(HandoffPackageInfo));
                    using (var infoStream = source.GetZipEntryStream(infoEntry.Name))
                        result.PackageInfo = (HandoffPackageInfo)serializer.Deserialize(infoStream);
                    // PackageInfo must be set before the entry loop, because ReadMqresEntry reads
                    // its ServerHandoffPackageInfo.
                    result.PackageFilePath = fileName;

                    var zipFiles = source.GetEntries(e => e != null).Select(e => e.Name);

                    foreach (string zipFileName in zipFiles)
                    {
                        if (zipFileName.ToLower(System.Globalization.CultureInfo.InvariantCulture) != "handoffpackageinfo.xml")
                        {
                            // Extensions are compared in lowercase. Entries with other extensions,
                            // including the .tmi, .tbi and .rdi metadata, are read only through
                            // their main entry.
                            switch (Path.GetExtension(zipFileName).ToLower(System.Globalization.CultureInfo.InvariantCulture))
                            {
                                case ".tmx": ReadTmxEntry(result, source, zipFileName); break;
                                case ".csv": ReadCsvEntry(result, source, zipFileName); break;
                                case ".livedocs": ReadLivedocsEntry(result, source, zipFileName); break;
                                case ".mqxlz": ReadMqxlzEntry(result, source, zipFileName); break;
                                case ".mqres": ReadMqresEntry(result, zipFileName); break;
                            }

                            // After each entry, both progress values receive the stream's current
                            // position.
                            setBothProgressesAction?.Invoke((int) file.Position, (int) file.Position);
                        }
                    }

                    // IsValid becomes true only after every entry has been read without an
                    // exception.
                    result.IsValid = true;
                    return result;
                }
                catch (Exception ex)
                {
                    Bridarix.Utils.Log.WriteWarning("Handoff package parse failed.", ex);
                    result.IsValid = false;
                    return result;
                }
            }
        }

        /// <summary>
        /// Records .mqres entries only for server packages. The entry's base name must parse as a
        /// GUID; otherwise the FormatException makes the whole package invalid.
        /// </summary>
        private static void ReadMqresEntry(HandoffPackageCheckResult result, string zipEntryName)
        {
            if (result.PackageInfo.ServerHandoffPackageInfo != null)
            {
                result.ContainedLightResourcesIfServerPackage.Add(new Guid(Path.GetFileNameWithoutExtension(zipEntryName)));
            }
        }

        /// <summary>
        /// Documents whose XLIFF origin is not RentaZoBiling are left out of ContainedDocuments
        /// without error.
        /// </summary>
        private static void ReadMqxlzEntry(HandoffPackageCheckResult result, IHandoffPackageSource handoffPackageSource, string zipEntryName)
        {
            using (var xlzStream = handoffPackageSource.GetZipEntryStream(zipEntryName))
            {
                XmlTextReader xliff = BilingualXliffImporter.GetXliffFromXlz(xlzStream);
                if (BilingualXliffImporter.VerifyOrigin(xliff, out var informationFromDocument) == BilingualXliffImporter.BilingXliffOrigin.RentaZoBiling)
                {
                    // Only documents recognized as coming from RentaZo are listed. The entry name
                    // must be a GUID.
                    result.ContainedDocuments.Add(new PackageContainedDocumentInfo(new Guid(Path.GetFileNameWithoutExtension(zipEntryName)), informationFromDocument.DocumentName, informationFromDocument.TargetLang));
                }
            }
        }

        private static void ReadLivedocsEntry(HandoffPackageCheckResult result, IHandoffPackageSource handoffPackageSource, string zipEntryName)
        {
            // Path.ChangeExtension turns an entry such as x.livedocs into x.rdi, and the lookup
            // ignores case.
            var metadataFile = handoffPackageSource.GetEntries(e => e.Name.Equals(Path.ChangeExtension(zipEntryName, ".rdi"), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (metadataFile == null)
                return;

            using (var stream = handoffPackageSource.GetZipEntryStream(metadataFile.Name))
            {
                var serializer = new XmlSerializer(typeof(CorpusInfo));
                var corpus = (CorpusInfo)serializer.Deserialize(stream);
                result.RDs.Add(new PackageHeavyResourceInfo(corpus.Guid, corpus.Name, corpus.Languages));
            }
        }

        private static void ReadCsvEntry(HandoffPackageCheckResult result, IHandoffPackageSource handoffPackageSource, string zipEntryName)
        {
            // Entries whose lowercase name starts with projecttb only set ContainsProjectTB; no
            // metadata is read for them.
            if (zipEntryName.ToLowerInvariant().StartsWith("projecttb"))
            {
                result.ContainsProjectTB = true;
                return;
            }

            var metadataFile = handoffPackageSource.GetEntries(e => e.Name.Equals(Path.ChangeExtension(zipEntryName, ".tbi"), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (metadataFile == null)
                return;

            using (var stream = handoffPackageSource.GetZipEntryStream(metadataFile.Name))
            {
                var serializer = new XmlSerializer(typeof(TBGlobalInfo));
                var tbgi = (TBGlobalInfo)serializer.Deserialize(stream);

                // Several .csv entries can share one termbase GUID. The second and later ones
                // merge their languages into the existing item, so at most one item exists per
                // GUID and SingleOrDefault does not throw.
                var existingTbInDelivery = result.TBs.SingleOrDefault(tb => tb.ResourceGuid.Equals(tbgi.Guid));

                if (existingTbInDelivery != null)
                {
                    existingTbInDelivery.UpdateLanguages(tbgi.LanguagesAsArray);
                    return;
                }

                result.TBs.Add(new PackageHeavyResourceInfo(tbgi.Guid, tbgi.Name, tbgi.LanguagesAsArray.ToList()));
            }
        }

        private static void ReadTmxEntry(HandoffPackageCheckResult result, IHandoffPackageSource handoffPackageSource, string zipEntryName)
        {
            // Entries starting with projecttm only set ContainsProjectTM. TMs are not merged by
            // GUID, so each .tmx with metadata adds its own item holding its source and target
            // codes.
            if (zipEntryName.ToLowerInvariant().StartsWith("projecttm"))
            {
                result.ContainsProjectTM = true;
                return;
            }

            var metadataFile = handoffPackageSource.GetEntries(e => e.Name.Equals(Path.ChangeExtension(zipEntryName, ".tmi"), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (metadataFile == null)
                return;

            using (var stream = handoffPackageSource.GetZipEntryStream(metadataFile.Name))
            {
                var serializer = new XmlSerializer(typeof(TMGlobalInfo));
                var tmgi = (TMGlobalInfo)serializer.Deserialize(stream);
                result.TMs.Add(new PackageHeavyResourceInfo(tmgi.Guid, tmgi.Name, new List<string>(2) { tmgi.LangCodePair.SourceLangCode, tmgi.LangCodePair.TargetLangCode }));
            }
        }
    }
}
