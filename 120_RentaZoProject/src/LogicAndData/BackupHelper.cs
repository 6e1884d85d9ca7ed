/*
 * Helps backup and restore by checking and reading project data from disk. It checks whether
 * selected projects' resources can be backed up, and lists local resources whose folders are
 * missing, by reading each project's .mpr file. It collects resource guids from a project's
 * options file. When restoring, it rebuilds the list of BackupInfo from the content XML in two
 * passes. XmlSerializer fills most fields. The Muse entries, marked XmlIgnore, are then rebuilt by
 * hand from the same file through restoreExtMuseInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Bridarix.Utils;
using RentaZo.Muse.Common;
using RentaZo.Controls;

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// Helps the backup restore
    /// </summary>
    public static class BackupHelper
    {
        /// <summary>
        /// Written from its caller (the older project list, ManageProjectsControl, before it offers a backup): whether the
        /// selected projects' resources can be backed up, checked as the built BackupProjectController checks them.
        /// </summary>
        public static bool ResourcesAreReady(List<RentaZo.Project.ManageProjects.ProjectDislayedRecord> records)
        {
            // Each record is wrapped in a ProjectItemViewModel so the controller's own check can
            // run unchanged on this older record type.
            var items = records.Select(r => new RentaZo.Project.ProjectList.ProjectItemViewModel(r.GetInfo())).ToList();
            return new BackupProjectController(null, items).ResourcesAreReady(items);
        }

        /// <summary>
        /// Written from its caller (the older project list, ManageProjectsControl, when a backup cannot start): the names of
        /// the selected projects' local memories, term bases and corpora whose folders are missing, each once.
        /// </summary>
        public static List<string> GetProblematicResourceNames(List<RentaZo.Project.ManageProjects.ProjectDislayedRecord> records)
        {
            var names = new List<string>();
            foreach (var record in records)
            {
                // The project file is the project folder plus the project name plus ".mpr". For
                // example, folder C:\P\Foo and name Foo give C:\P\Foo\Foo.mpr. Projects without
                // that file are skipped without error.
                string mprFile = System.IO.Path.Combine(record.GetInfo().ProjectFolderFullPath, record.Name) + ".mpr";
                if (!System.IO.File.Exists(mprFile))
                    continue;
                RentaZo.Project.ProjectInfo pi;
                // The reader is closed before the resource lists are walked, so only the
                // deserialized ProjectInfo is used below.
                using (var reader = new System.IO.StreamReader(mprFile))
                    pi = (RentaZo.Project.ProjectInfo)new System.Xml.Serialization.XmlSerializer(typeof(RentaZo.Project.ProjectInfo)).Deserialize(reader);
                // Only local memories count, and only when their directory is gone. A name already
                // in the list is not added again, so a memory shared by two selected projects
                // appears once; the check is exact, case-sensitive string equality.
                foreach (RentaZo.TranslationMemory.Common.TMProjectInfo tm in pi.TMProjectInfos)
                    if (tm.GlobalInfo.IsLocal() && !System.IO.Directory.Exists(tm.GlobalInfo.Directory) && !names.Contains(tm.GlobalInfo.Name))
                        names.Add(tm.GlobalInfo.Name);
                foreach (RentaZo.Termbase.Common.TBProjectInfo tb in pi.TBProjectInfos)
                    if (tb.GlobalInfo.IsLocal() && !System.IO.Directory.Exists(tb.GlobalInfo.Directory) && !names.Contains(tb.GlobalInfo.Name))
                        names.Add(tb.GlobalInfo.Name);
                // Corpora are tested by FullPath rather than a Directory property, with the same
                // local, missing and unique rules as memories and term bases.
                foreach (var corpus in pi.RDProjectInfos.CorpusList)
                    if (corpus.IsLocal() && !System.IO.Directory.Exists(corpus.FullPath) && !names.Contains(corpus.Name))
                        names.Add(corpus.Name);
            }
            return names;
        }

        /// <summary>
        /// Adds the guids of the light resources of the given type that the project's options file refers to
        /// (written from its callers: BackupProjectJob; as BackupProjectController's own fillTheLightResourceGUIDs). No file adds nothing.
        /// </summary>
        public static void FillTheLightResourceGUIDs(string resourceTypeToBackup, string projectName, ref List<Guid> guids)
        {
            // The options file sits in ProjectsPath\projectName, under the name ResourceStorage
            // gives for the resource type.
            string filePath = System.IO.Path.Combine(System.IO.Path.Combine(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsPath, projectName), RentaZo.Common.ResFx.ResourceStorage.GetOptionsFileName(resourceTypeToBackup, null));
            if (System.IO.File.Exists(filePath))
            {
                using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(filePath))
                {
                    // With no resolver, the reader does not fetch external DTDs or entities that
                    // the file refers to.
                    reader.XmlResolver = null;
                    // ReadToFollowing finds every ResourceRef element in document order, at any
                    // depth. Each match appends one guid, and duplicates are kept. The list passed
                    // by ref must already exist.
                    while (reader.ReadToFollowing("ResourceRef"))
                    {
                        reader.MoveToAttribute("Guid");
                        // The Guid constructor throws FormatException on a value that is not a
                        // guid, which stops the whole fill.
                        guids.Add(new Guid(reader.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the backupInfos from the xml file
        /// </summary>
        /// <param name="contentXmlLocation">The location of the xml file</param>
        /// <returns>A list of backupinfos</returns>
        public static List<BackupInfo> ReadBackupInfos(string contentXmlLocation)
        {
            // The first pass fills every serializable field. ExtMuseInfos is XmlIgnore, so it
            // stays as the constructor's empty list until the second pass below.
            List<BackupInfo> res = (List<BackupInfo>)SerializationHelper.DeserializeXML(typeof(List<BackupInfo>), contentXmlLocation);

            var doc = XDocument.Load(contentXmlLocation);
            if (doc != null)
            {
                foreach (BackupInfo backupInfo in res)
                {
                    // The matching BackupInfo element is the one with any descendant ID element
                    // whose text equals this project's core ID as a string.
                    var backupInfoXML = doc.Descendants("BackupInfo").Where((backupI) => backupI.Descendants("ID").Any(u => u.Value == backupInfo.paib.CoreInfo.ID.ToString())).FirstOrDefault();
                    var extMInfosXML = backupInfoXML.Element("ExtMuseInfos");
                    if (extMInfosXML != null)
                    {
                        // Only entries that passed restoreExtMuseInfo's checks are kept; an
                        // element with no valid entries leaves an empty list.
                        backupInfo.ExtMuseInfos = new List<ExtendedMuseInfo>(restoreExtMuseInfo(extMInfosXML));
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Creates a list of extendedMuseInfos from a given xml string
        /// </summary>
        /// <param name="backupXML">The xml, that was saved</param>
        /// <returns>A list of extended mozo info (usually one)</returns>
        private static IEnumerable<ExtendedMuseInfo> restoreExtMuseInfo(XElement backupXML)
        {
            List<ExtendedMuseInfo> res = new List<ExtendedMuseInfo>();
            // Descendants searches at any depth under ExtMuseInfos, so each ExtendedMuseInfo
            // element becomes at most one result.
            var mozoInfos = from mInfos in backupXML.Descendants("ExtendedMuseInfo") select mInfos;
            foreach (XElement xe in mozoInfos)
            {
                ExtendedMuseInfo extMuseInfo = new ExtendedMuseInfo();
                bool musInfoOk = true;

                Guid mGuid = Guid.Empty;
                // Guid.Parse throws on text that is not a guid. An empty guid that parses only
                // marks the entry as bad.
                mGuid = Guid.Parse(xe.Element("MuseInfo").Element("Guid").Value);
                if (mGuid == Guid.Empty)
                {
                    musInfoOk = false;
                }
                int version = -1;
                // A failed number parse here does not throw. It marks the entry, which is then
                // left out of the result without an error.
                if (!int.TryParse(xe.Element("MuseInfo").Element("Version").Value, out version))
                {
                    musInfoOk = false;
                }
                int sensitivityValue = -1;
                if (!int.TryParse(xe.Element("MuseInfo").Element("SensitivityValue").Value, out sensitivityValue))
                {
                    musInfoOk = false;
                }
                int precisionValue = -1;
                if (!int.TryParse(xe.Element("MuseInfo").Element("PrecisionValue").Value, out precisionValue))
                {
                    musInfoOk = false;
                }

                List<MuseInfo.TrainingSource> sources = new List<MuseInfo.TrainingSource>();
                // Training sources are parsed before the entry is judged. A bad source throws even
                // when the header has already marked the entry to be dropped.
                var origSources = from mInfos in xe.Descendants("TrainingSource") select mInfos;
                foreach (XElement trainSource in origSources)
                {
                    Guid resourceGuid = Guid.Empty;
                    if (!Guid.TryParse(trainSource.Element("ResourceId").Value, out resourceGuid))
                    {
                        throw new ApplicationException("Corrupt data in the backup.");
                    }
                    int resourceType = -1;
                    if (!int.TryParse(trainSource.Element("ResourceType").Value, out resourceType))
                    {
                        throw new ApplicationException("Corrupt data in the backup.");
                    }

                    // Type code 0 keeps the TM default and 1 means LiveDocs. Any other code, such
                    // as 2, is treated as corrupt data.
                    MuseInfo.TrainingSource.SourceTypes type = MuseInfo.TrainingSource.SourceTypes.TM;
                    if (resourceType == 1)
                    {
                        type = MuseInfo.TrainingSource.SourceTypes.LiveDocs;
                    }
                    else if (resourceType != 0)
                    {
                        throw new ApplicationException("Corrupt data in the backup.");
                    }

                    MuseInfo.TrainingSource source = new MuseInfo.TrainingSource(type, resourceGuid, trainSource.Element("URL").Value, trainSource.Element("ResourceName").Value);
                    sources.Add(source);
                }

                // For example, a Version of "abc" skips this block, so that ExtendedMuseInfo is
                // quietly left out of the result.
                if (musInfoOk)
                {
                    extMuseInfo.OrigMuseInfo = new MuseInfo(mGuid, version, xe.Element("MuseInfo").Element("Directory").Value, xe.Element("MuseInfo").Element("Name").Value, xe.Element("MuseInfo").Element("Description").Value, xe.Element("MuseInfo").Element("AuthorInfo").Value, xe.Element("MuseInfo").Element("ClientID").Value, xe.Element("MuseInfo").Element("ProjectID").Value, xe.Element("MuseInfo").Element("DefaultDomain").Value, xe.Element("MuseInfo").Element("DefaultSubject").Value, new LangCodePair(xe.Element("MuseInfo").Element("SourceLangCode").Value, xe.Element("MuseInfo").Element("TargetLangCode").Value), xe.Element("MuseInfo").Element("ServerUrl").Value, sensitivityValue, precisionValue, sources.ToArray());
                    uint timestamp = 0;
                    // The timestamp must parse as an unsigned 32-bit number. "-1" or text fails,
                    // and that throws instead of dropping the entry.
                    if (uint.TryParse(xe.Element("TimeStamp").Value, out timestamp))
                    {
                        extMuseInfo.XmlSerializableTimeStampOfLastModification = new ExtendedMuseInfo.DummyMuseInfoTimeStamp() { time = timestamp };
                    }
                    else
                    {
                        throw new ApplicationException("Corrupt data in the backup.");
                    }
                    res.Add(extMuseInfo);
                }
            }
            return res;
        }
    }
}
