/*
 * Reads the summary of a backup archive without restoring it. Only content.xml is extracted into a
 * temporary folder and then parsed. The extension checked in the constructor decides how it is
 * parsed: current ".mqbk" files deserialize straight into BackupInfo, while legacy ".mqbkf" files
 * hold a list of per-project entries that are merged into one BackupInfo. In that merge, each
 * legacy entry becomes one ProjectBackupInfo, and each kind of resource becomes one shared list
 * with duplicates removed by Guid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RentaZo.Backup.ArchiveLib;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest;
using RentaZo.ClientBackup.Logic.Common.Models;
using Bridarix.Utils;
using RentaZo.Project.LogicAndData;
using RentaZo.TranslationMemory.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.Common.ResFx.Heavy;
using BackupInfo = RentaZo.ClientBackup.Logic.Common.Models.BackupInfo;

namespace RentaZo.ClientBackup.Logic.Restore
{
    public class BackupInfoExtractor
    {
        private readonly string backupFilePath;

        public BackupInfoExtractor(string backupFilePath)
        {
            this.backupFilePath = backupFilePath;
            string extension = Path.GetExtension(backupFilePath);
            // The comparison is exact and case-sensitive, so ".MQBK" or a path with no extension
            // is rejected before any file access.
            if (extension != ".mqbk" && extension != ".mqbkf")
            {
                throw new ArgumentException("Invalid backup file extension.");
            }
            IsLegacyBackup = extension == ".mqbkf";
        }

        public bool IsLegacyBackup { get; }

        public BackupInfo Extract()
        {
            BackupInfo backupInfo = null;
            // The temporary folder only exists inside this using block, so content.xml must be
            // fully parsed here; backupInfo is declared outside so the result can leave the block.
            using (TempPathHelper.GetTempFolderForScope(out var tempDir))
            {
                // Only the content.xml entry is requested, so the rest of the archive is not
                // unpacked.
                var request = new UnarchiveRequest
                {
                    Source = new Source
                    {
                        File = backupFilePath,
                        Archives = new List<Archive>
                        {
                            new Archive { Source = "content.xml", Destination = Path.Combine(tempDir, "content.xml") }
                        }
                    },
                    Destination = new Destination
                    {
                        IncludeManifest = false
                    }
                };
                var manager = new UnarchiveManager(o => o.MaxDegreeOfParallelism = 1);
                manager.Unarchive(request, CancellationToken.None);

                var xmlPath = Path.Combine(tempDir, "content.xml");
                if (IsLegacyBackup)
                {
                    List<Project.LogicAndData.BackupInfo> infos = BackupHelper.ReadBackupInfos(xmlPath);
                    backupInfo = ConvertLegacyBackupInfos(infos);
                }
                else
                {
                    backupInfo = SerializationHelper.DeserializeXML<BackupInfo>(xmlPath);
                }
            }

            // A null here comes from an empty legacy list, or from DeserializeXML if it yields
            // null; both are reported as an invalid file.
            if (backupInfo == null)
            {
                throw new Exception("Invalid backup file.");
            }

            return backupInfo;
        }

        private BackupInfo ConvertLegacyBackupInfos(List<Project.LogicAndData.BackupInfo> infos)
        {
            // An empty list gives null, which Extract turns into the "Invalid backup file."
            // exception.
            if (!infos.Any())
            {
                return null;
            }

            // The client version is taken from the first entry only; versions in later entries are
            // ignored.
            var result = new BackupInfo { ClientVersion = infos.First().clientVersion };

            // Per-project entries keep only resource infos or Guids; the timestamped details of
            // each resource go into the top-level lists built below. LightResources lists
            // other-resource Guids first, then export-path Guids.
            result.Projects = infos.Select(i => new ProjectBackupInfo
            {
                ProjectInfo = i.paib,
                TranslationMemories = i.extTMInfos.Select(tm => tm.translationMemoryInfo).ToList(),
                TermBases = i.extTBInfos.Select(tb => tb.termBaseInfo).ToList(),
                Corpora = i.corporaInfos.Select(c => c.corpusInfo.Guid).ToList(),
                Muses = i.ExtMuseInfos.Select(m => m.OrigMuseInfo.Guid).ToList(),
                LightResources = i.otherResources.Select(r => r.guid)
                    .Concat(i.exportPaths.Select(p => p.guid)).ToList()
            }).ToList();

            result.TranslationMemories = ConvertLegacyItems(
                infos, i => i.extTMInfos, ConvertLegacyTM, tm => tm.translationMemoryInfo.Guid);
            
            result.TermBases = ConvertLegacyItems(
                infos, i => i.extTBInfos, ConvertLegacyTB, tb => tb.termBaseInfo.Guid);

            result.Corpora = ConvertLegacyItems(
                infos, i => i.corporaInfos, ConvertLegacyCorpus, c => c.corpusInfo.Guid);

            result.Muses = ConvertLegacyItems(
                infos, i => i.ExtMuseInfos, ConvertLegacyMuse, m => m.OrigMuseInfo.Guid);

            result.LightResources = ConvertLegacyItems(
                infos, i => i.otherResources, ConvertLegacyLightResource, r => r.guid);

            // Export paths are grouped separately from other resources, so a Guid present in both
            // legacy lists would appear twice.
            result.LightResources.AddRange(ConvertLegacyItems(
                infos, i => i.exportPaths, ConvertLegacyExportPathResource, r => r.guid));

            // Legacy backups carry no options, so an empty list is set rather than leaving it
            // null.
            result.RentaZoOptions = new List<RentaZoOption>();

            return result;
        }

        private List<ExtendedResourceInfo<TNewItem>> ConvertLegacyItems<TLegacyItem, TNewItem>(
            List<Project.LogicAndData.BackupInfo> backupInfos,
            Func<Project.LogicAndData.BackupInfo, List<TLegacyItem>> legacyItemsSelector,
            Func<TLegacyItem, ExtendedResourceInfo<TNewItem>> convertItem,
            Func<TLegacyItem, Guid> guidSelector)
            where TLegacyItem : class
            where TNewItem : class
        {
            // All projects' items are flattened, grouped by Guid, and only the first item of each
            // group is converted. For example, TM A used in projects 1 and 2 plus TM B in project
            // 2 gives two entries, with A's timestamp taken from project 1. Groups keep the order
            // in which each Guid first appears.
            return backupInfos
                .SelectMany(legacyItemsSelector)
                .GroupBy(guidSelector)
                .Select(g => convertItem(g.First()))
                .ToList();
        }

        private ExtendedResourceInfo<TranslationMemory.Common.TMGlobalInfo> ConvertLegacyTM(ExtendedTMInfo tm)
        {
            return new ExtendedResourceInfo<TranslationMemory.Common.TMGlobalInfo>
            {
                LastModified = tm.timestampOfLastModification.AsUtcDateTime(),
                ResourceInfo = tm.translationMemoryInfo.GlobalInfo
            };
        }

        private ExtendedResourceInfo<Termbase.Common.TBGlobalInfo> ConvertLegacyTB(ExtendedTBInfo tb)
        {
            return new ExtendedResourceInfo<Termbase.Common.TBGlobalInfo>
            {
                LastModified = tb.timestampOfLastModification.AsUtcDateTime(),
                ResourceInfo = tb.termBaseInfo.GlobalInfo
            };
        }

        private ExtendedResourceInfo<ReferenceDocuments.Common.CorpusInfo> ConvertLegacyCorpus(ExtendedCorpusInfo corpus)
        {
            return new ExtendedResourceInfo<ReferenceDocuments.Common.CorpusInfo>
            {
                LastModified = corpus.timestamp.AsUtcDateTime(),
                ResourceInfo = corpus.corpusInfo
            };
        }

        private ExtendedResourceInfo<MuseInfo> ConvertLegacyMuse(ExtendedMuseInfo muse)
        {
            return new ExtendedResourceInfo<MuseInfo>
            {
                LastModified = muse.timestamp.AsUtcDateTime(),
                ResourceInfo = new MuseInfo(muse.OrigMuseInfo)
            };
        }

        private ExtendedResourceInfo<LightResourceInfo> ConvertLegacyLightResource(SimpleInfoOfOtherResources resource)
        {
            return new ExtendedResourceInfo<LightResourceInfo>
            {
                LastModified = resource.dataTimestamp.AsUtcDateTime(),
                ResourceInfo = new LightResourceInfo(resource)
            };
        }

        /// <summary>
        /// An ExportPathResourceInfo is stored where a LightResourceInfo is expected, so it must
        /// stay assignable to LightResourceInfo.
        /// </summary>
        private ExtendedResourceInfo<LightResourceInfo> ConvertLegacyExportPathResource(SimpleInfoOfExportPathResourceInfo resource)
        {
            return new ExtendedResourceInfo<LightResourceInfo>
            {
                LastModified = resource.timestamp.AsUtcDateTime(),
                ResourceInfo = new ExportPathResourceInfo(resource)
            };
        }
    }
}
