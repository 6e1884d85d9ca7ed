using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.DAL
{
    /// <summary>
    /// (Written from 237's ServerProjectManager, ServerProjectModificationJob and ServerDocumentHistoryManager, the older server's
    /// project service.) The documents' history (assignment, deadline and manual workflow changes) and the project's default TM
    /// metadata, kept in tables of their own that Migrate makes when the database lacks them (the mapped tables hold neither).
    /// The SQL takes its values as parameters.
    /// </summary>
    public static partial class ServerProjectDAL
    {
        /// <summary>
        /// Brings the database up to what the older project service reads and writes: makes the document history, the TM
        /// metadata defaults and the project corpus tables when they are missing. Called once when the project manager starts.
        /// </summary>
        public static void Migrate()
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                dtx.ExecuteCommand(
                    "if object_id('DocumentHistory') is null create table DocumentHistory (" +
                    "HistoryID int identity primary key, ServerProjectGuid uniqueidentifier not null, DocumentGuid uniqueidentifier not null, " +
                    "DocumentNameAndLang nvarchar(300) null, EventTime datetime not null, ModifierUserId uniqueidentifier not null, EventType int not null, " +
                    "PreviousWorkflowStatus int null, NewWorkflowStatus int null, OldUserId uniqueidentifier null, OldUserRole int null, " +
                    "NewUserId uniqueidentifier null, NewUserRole int null, NewUserDeadline datetime null)");
                dtx.ExecuteCommand(
                    "if object_id('ServerProjectTMMetaDefaults') is null create table ServerProjectTMMetaDefaults (" +
                    "ServerProjectGuid uniqueidentifier not null primary key, MetaXml nvarchar(max) not null)");
                dtx.ExecuteCommand(
                    "if object_id('ServerProjectRD') is null create table ServerProjectRD (" +
                    "ServerProjectGuid uniqueidentifier not null, CorpusGuid uniqueidentifier not null, primary key (ServerProjectGuid, CorpusGuid))");
            }
        }

        /// <summary>
        /// Logs one event of a document's history.
        /// </summary>
        public static void AddDocumentHistoryItem(Guid serverProjectGuid, DocumentHistoryInfo item)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                dtx.ExecuteCommand(
                    "insert into DocumentHistory (ServerProjectGuid, DocumentGuid, DocumentNameAndLang, EventTime, ModifierUserId, EventType, " +
                    "PreviousWorkflowStatus, NewWorkflowStatus, OldUserId, OldUserRole, NewUserId, NewUserRole, NewUserDeadline) " +
                    "values ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12})",
                    serverProjectGuid, item.DocumentGuid, item.DocumentNameAndLang,
                    (item.TimeStamp ?? TimeStamp.UtcNow).AsUtcDateTime(), item.ModifierUserId, (int)item.EventType,
                    (int?)item.PreviousWorkflowStatus, (int?)item.NewWorkflowStatus, item.OldUserId, (int?)item.OldUserRole,
                    item.NewUserId, (int?)item.NewUserRole, item.NewUserDeadline);
            }
        }

        private class DocumentHistoryRow
        {
            public Guid DocumentGuid;
            public string DocumentNameAndLang;
            public DateTime EventTime;
            public Guid ModifierUserId;
            public string ModifierUserName;
            public int EventType;
            public int? PreviousWorkflowStatus;
            public int? NewWorkflowStatus;
            public Guid? OldUserId;
            public string OldUserName;
            public int? OldUserRole;
            public Guid? NewUserId;
            public string NewUserName;
            public int? NewUserRole;
            public DateTime? NewUserDeadline;
        }

        /// <summary>
        /// The history of the project's documents of the last 30 days, or its 10 latest events if there were fewer than 10 in
        /// that time; the newest first.
        /// </summary>
        public static DocumentHistoryInfoCollection ListServerProjectDocumentHistory(Guid serverProjectGuid)
        {
            const string select =
                "select h.DocumentGuid, h.DocumentNameAndLang, h.EventTime, h.ModifierUserId, m.UserName as ModifierUserName, h.EventType, " +
                "h.PreviousWorkflowStatus, h.NewWorkflowStatus, h.OldUserId, o.UserName as OldUserName, h.OldUserRole, " +
                "h.NewUserId, n.UserName as NewUserName, h.NewUserRole, h.NewUserDeadline " +
                "from DocumentHistory h left join [User] m on m.SID = h.ModifierUserId left join [User] o on o.SID = h.OldUserId " +
                "left join [User] n on n.SID = h.NewUserId where h.ServerProjectGuid = {0} ";

            List<DocumentHistoryRow> rows;
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                rows = dtx.ExecuteQuery<DocumentHistoryRow>(select + "and h.EventTime >= {1} order by h.EventTime desc",
                    serverProjectGuid, DateTime.UtcNow.AddDays(-30)).ToList();
                if (rows.Count < 10)
                {
                    rows = dtx.ExecuteQuery<DocumentHistoryRow>(select + "order by h.EventTime desc", serverProjectGuid).Take(10).ToList();
                }
            }

            DocumentHistoryInfoCollection result = new DocumentHistoryInfoCollection();
            foreach (DocumentHistoryRow row in rows)
            {
                DocumentHistoryInfo info = new DocumentHistoryInfo();
                info.DocumentGuid = row.DocumentGuid;
                info.DocumentNameAndLang = row.DocumentNameAndLang;
                info.TimeStamp = new TimeStamp(DateTime.SpecifyKind(row.EventTime, DateTimeKind.Utc));
                info.ModifierUserId = row.ModifierUserId;
                info.ModifierUserName = row.ModifierUserName;
                info.EventType = (DocumentHistoryEventType)row.EventType;
                info.PreviousWorkflowStatus = (ushort?)row.PreviousWorkflowStatus;
                info.NewWorkflowStatus = (ushort?)row.NewWorkflowStatus;
                info.OldUserId = row.OldUserId;
                info.OldUserName = row.OldUserName;
                info.OldUserRole = (ushort?)row.OldUserRole;
                info.NewUserId = row.NewUserId;
                info.NewUserName = row.NewUserName;
                info.NewUserRole = (ushort?)row.NewUserRole;
                info.NewUserDeadline = row.NewUserDeadline;
                result.Add(info);
            }

            return result;
        }

        /// <summary>
        /// The project's default TM metadata (what new TM entries of the project get), empty when none was set.
        /// </summary>
        public static TMEntryMetadata GetProjectTMMetaDefaultProperties(Guid serverProjectGuid)
        {
            string xml;
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                xml = dtx.ExecuteQuery<string>("select MetaXml from ServerProjectTMMetaDefaults where ServerProjectGuid = {0}", serverProjectGuid).FirstOrDefault();
            }

            if (string.IsNullOrEmpty(xml))
            {
                return new TMEntryMetadata();
            }

            using (StringReader reader = new StringReader(xml))
            {
                return (TMEntryMetadata)new XmlSerializer(typeof(TMEntryMetadata)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Stores the project's default TM metadata.
        /// </summary>
        public static void SetProjectTMMetaDefaultProperties(Guid serverProjectGuid, TMEntryMetadata metadata)
        {
            string xml;
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(TMEntryMetadata)).Serialize(writer, metadata ?? new TMEntryMetadata());
                xml = writer.ToString();
            }

            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                dtx.ExecuteCommand("delete from ServerProjectTMMetaDefaults where ServerProjectGuid = {0}", serverProjectGuid);
                dtx.ExecuteCommand("insert into ServerProjectTMMetaDefaults (ServerProjectGuid, MetaXml) values ({0}, {1})", serverProjectGuid, xml);
            }
        }
    }
}
