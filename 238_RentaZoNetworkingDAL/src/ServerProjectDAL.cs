/*
 * Reads and writes server projects and the rows attached to them: project users, translation
 * documents, translation memories (TMs), termbases (TBs) and typed "light" resources. Two access
 * styles are mixed. Stored procedures run through SqlCommand on the connection of a
 * ConnectionScope. LINQ to SQL queries run through RentaZoServerDtx, with CreateTracked contexts
 * used for writes and CreateForSelect contexts for reads. Change methods take collections already
 * split into DeleteList, NewList and UpdateList, and issue one call per item in that order. Target
 * languages live in one comma-separated column, so adding or removing a language is a read,
 * rewrite and re-read cycle that raises a deleted or changed exception when another writer
 * interferes.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Data;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Doc;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security.Server;
using Language = RentaZo.Languages.Language;

#endregion

namespace RentaZo.Networking.DAL
{
    public static partial class ServerProjectDAL
    {
        /// <summary>
        /// Saves one project row through a stored procedure chosen by InfoState. Unchanged returns
        /// without touching the database. New calls dbo.NewServerProject with three extra
        /// creation-only parameters. Every other state calls dbo.UpdateServerProject. The command
        /// is fully built before a connection is opened, so a failure while binding values never
        /// opens a ConnectionScope.
        /// </summary>
        public static void ApplyServerProjectChange(ServerProjectInfo o)
        {
            if (o.InfoState == InfoState.Unchanged)
                return;

            SqlParameter p;
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.StoredProcedure;

            // Only New is tested here, so every remaining state, whatever its value, is saved as
            // an update.
            if (o.InfoState == InfoState.New)
            {
                cmd.CommandText = "dbo.NewServerProject";
            }
            else
            {
                cmd.CommandText = "dbo.UpdateServerProject";
            }
            p = cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier); p.Value = o.Guid;
            p = cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 255); p.Value = o.Name;
            p = cmd.Parameters.Add("@CreationTime", SqlDbType.DateTime); p.Value = o.CreationTime;
            p = cmd.Parameters.Add("@SourceLang", SqlDbType.VarChar, 6); p.Value = o.SourceLangCode;
            // The language list is flattened to the single VarChar(1200) column format. For
            // example, codes "de" and "fr" become "de,fr", and an empty list becomes an empty
            // string rather than DBNull.
            p = cmd.Parameters.Add("@TargetLangs", SqlDbType.VarChar, 1200); p.Value = string.Join(",", o.TargetLangCodes.ToArray());
            // The deadline goes through ChangeMinToSqlDbMin before binding. The list methods below
            // apply the reverse, ChangeMinToDateTimeMin, when the column is read back.
            p = cmd.Parameters.Add("@Deadline", SqlDbType.DateTime); p.Value = o.Deadline.ChangeMinToSqlDbMin();
            // This and the next four optional text fields send DBNull for null. An empty string is
            // still sent as an empty string.
            p = cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1024); p.IsNullable = true; p.Value = o.Description != null ? (object)o.Description : DBNull.Value;
            p = cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 255); p.IsNullable = true; p.Value = o.Subject != null ? (object)o.Subject : DBNull.Value;
            p = cmd.Parameters.Add("@Domain", SqlDbType.NVarChar, 255); p.IsNullable = true; p.Value = o.Domain != null ? (object)o.Domain : DBNull.Value;
            p = cmd.Parameters.Add("@Client", SqlDbType.NVarChar, 255); p.IsNullable = true; p.Value = o.ClientID != null ? (object)o.ClientID : DBNull.Value;
            p = cmd.Parameters.Add("@Project", SqlDbType.NVarChar, 255); p.IsNullable = true; p.Value = o.ProjectID != null ? (object)o.ProjectID : DBNull.Value;
            // ForumGuid and CreatorUser are sent as they are, so Guid.Empty is stored as the empty
            // GUID value and not as NULL. LocalProjectGuid below is handled differently.
            p = cmd.Parameters.Add("@ForumGuid", SqlDbType.UniqueIdentifier); p.Value = o.ForumGuid;
            p = cmd.Parameters.Add("@EnableComm", SqlDbType.Bit); p.Value = o.EnableComm;
            p = cmd.Parameters.Add("@Flags", SqlDbType.TinyInt); p.Value = o.Flags;
            p = cmd.Parameters.Add("@CreatorUser", SqlDbType.UniqueIdentifier); p.Value = o.CreatorUser;
            // The update procedure never receives these three values, so they are written only
            // when the row is created.
            if (o.InfoState == InfoState.New)
            {
                // Guid.Empty is treated as "no local project" and stored as NULL.
                p = cmd.Parameters.Add("@LocalProjectGuid", SqlDbType.UniqueIdentifier); p.Value = o.LocalProjectGuid == Guid.Empty ? (object)DBNull.Value : (object)o.LocalProjectGuid;
                p = cmd.Parameters.Add("@ProjectType", SqlDbType.TinyInt); p.Value = o.ProjectType;
                p = cmd.Parameters.Add("@IsDistributed", SqlDbType.Bit); p.Value = o.IsDistributed;
            }

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes a project by GUID with a single call to dbo.DeleteServerProject. Any removal of
        /// dependent rows happens inside that procedure, not here.
        /// </summary>
        public static void DeleteServerProject(Guid serverProjectGuid)
        {
            SqlCommand cmd = new SqlCommand();

            cmd = new SqlCommand();
            cmd.CommandText = "dbo.DeleteServerProject";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@serverProjectGuid", SqlDbType.UniqueIdentifier).Value = serverProjectGuid;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Copies the NotificationSettings value from the old project row onto the new one. Both
        /// rows are loaded into one tracked context, and SubmitChanges writes only the changed new
        /// row. Single throws InvalidOperationException if either GUID does not match exactly one
        /// project, and in that case nothing is written.
        /// </summary>
        public static void CloneServerProjectNotificationSettings(Guid oldServerProjectGuid, Guid newServerProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                dtx.ServerProjects.Single(sp => sp.Guid.Equals(newServerProjectGuid)).NotificationSettings =
                    dtx.ServerProjects.Single(sp => sp.Guid.Equals(oldServerProjectGuid)).NotificationSettings;

                dtx.SubmitChanges();
            }
        }

        /// <summary>
        /// Applies pending membership changes for one project on a single connection. It runs every
        /// delete first, then every insert, then every update, executing one procedure call per
        /// item. Empty lists produce no calls. The same parameter objects are reused, and only
        /// their values are overwritten on each pass.
        /// </summary>
        public static void ApplyServerProjectUserChanges(ServerProjectUserInfoCollection items, Guid severProjectGuid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
            cmd.Parameters.Add("@UserSID", SqlDbType.UniqueIdentifier);
            cmd.Parameters.Add("@ProjectRoleId", SqlDbType.Int);

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                // The delete procedure receives only the project and the user, so the parameter
                // list is rebuilt with just those two before the delete loop.
                cmd.CommandText = "dbo.DeleteServerProjectUser";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@UserSid", SqlDbType.UniqueIdentifier);
                foreach (ServerProjectUserInfo i in items.DeleteList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    // The user's Sid is converted with GetGuid because the procedure parameter is
                    // a UniqueIdentifier.
                    cmd.Parameters["@UserSID"].Value = i.UserSid.GetGuid();
                    cmd.ExecuteNonQuery();
                }

                // The role parameter is added only after the deletes, so delete calls never send
                // it while insert and update calls always do.
                cmd.Parameters.Add("@ProjectRoles", SqlDbType.Int);

                cmd.CommandText = "dbo.NewServerProjectUser";
                foreach (ServerProjectUserInfo i in items.NewList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    cmd.Parameters["@UserSID"].Value = i.UserSid.GetGuid();
                    cmd.Parameters["@ProjectRoles"].Value = i.ProjectRoles;
                    cmd.ExecuteNonQuery();
                }

                // Updates reuse the insert parameters unchanged; only the procedure name differs.
                cmd.CommandText = "dbo.UpdateServerProjectUser";
                foreach (ServerProjectUserInfo i in items.UpdateList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    cmd.Parameters["@UserSID"].Value = i.UserSid.GetGuid();
                    cmd.Parameters["@ProjectRoles"].Value = i.ProjectRoles;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the user's role flags in a project by selecting every matching
        /// ServerProjectUsers row. No row yields ServerProjectRoles.None, exactly one row casts its
        /// int to the enum, and more than one row throws. For example, a stored value of 3 is
        /// returned as (ServerProjectRoles)3, whatever flags that combines.
        /// </summary>
        public static ServerProjectRoles GetUserRoleInServerProject(Guid serverProjectGuid, Guid userId)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                int[] roles = (from u in dtx.ServerProjectUsers
                               where
                                   u.ServerProjectGuid == serverProjectGuid
                                   &&
                                   u.UserSID == userId
                               select
                                   u.ProjectRoles).ToArray();
                // The project and user pair is expected to be unique. Duplicates are reported as
                // an error instead of picking one of them.
                if (roles.Length > 1)
                {
                    throw new Exception("roles.Length > 1");
                }
                if (roles.Length == 0)
                {
                    return ServerProjectRoles.None;
                }
                return (ServerProjectRoles)roles[0];
            }
        }

        /// <summary>
        /// Lists a project's users from dbo.ListServerProjectUsers into a new collection, one entry
        /// per row in reader order. If the project has no users, the result is an empty collection,
        /// not null.
        /// </summary>
        public static ServerProjectUserInfoCollection ListServerProjectUsers(Guid serverProjectGuid)
        {
            SqlParameter p;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListServerProjectUsers";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                p = cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                p.Value = serverProjectGuid;

                SqlDataReader r = cmd.ExecuteReader();
                ServerProjectUserInfo projectUserInfo;
                ServerProjectUserInfoCollection items = new ServerProjectUserInfoCollection();
                while (r.Read())
                {
                    // Column layout is fixed by position. Column 0 is a GUID wrapped in a Sid, 1
                    // is a required string, 2 is a string that may be NULL (mapped to null), 3 is
                    // a bool, and 4 is an int cast to ServerProjectRoles.
                    projectUserInfo = new ServerProjectUserInfo(new Sid(r.GetGuid(0)), r.GetString(1), r.IsDBNull(2) ? null : r.GetString(2), r.GetBoolean(3), (ServerProjectRoles)r.GetInt32(4));
                    items.Add(projectUserInfo);
                }
                r.Close();

                return items;
            }
        }

        /// <summary>
        /// Inserts each given document as a new Document row of project spGuid and writes them all
        /// with one SubmitChanges. The per-document values are copied across, while the counters
        /// start at zero and IsView is false. A trace line is written per document and once before
        /// the submit.
        /// </summary>
        private static void addServerProjectTranslationDocs(Guid spGuid, IEnumerable<ServerProjectTranslationDocInfo> docInfos)
        {
            // Count() enumerates docInfos here and the loop enumerates it again, so the sequence
            // must be re-enumerable and yield the same items both times.
            if (docInfos.Count() == 0)
            {
                return;
            }

            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                foreach (ServerProjectTranslationDocInfo i in docInfos)
                {
                    DTrace.Write("ServerProjectSave", "Adding doc: " + i.Name, "ServerProjectDAL.addServerProjectTranslationDocs", SessionManager.Instance.CurrentUserName);
                    // NumOfRows, ConfirmedCount and ProofreadCount start at zero for every new
                    // document. The hand-off statuses are stored as nullable bytes, so a null
                    // status stays NULL.
                    dtx.Documents.InsertOnSubmit(new Document
                    {
                        DocumentGuid = i.DocumentGuid,
                        Name = i.Name,
                        IsView = false,
                        NumOfRows = 0,
                        ConfirmedCount = 0,
                        ProofreadCount = 0,
                        ProjectGuid = spGuid,
                        TargetLang = i.TargetLangCode,
                        TranslatorID = i.TranslatorId,
                        TranslatorDeadline = i.TranslatorDeadline,
                        TranslatorHoStatus = (byte?)i.TranslatorHoStatus,
                        Reviewer1ID = i.Reviewer1Id,
                        Reviewer1Deadline = i.Reviewer1Deadline,
                        Reviewer1HoStatus = (byte?)i.Reviewer1HoStatus,
                        Reviewer2ID = i.Reviewer2Id,
                        Reviewer2Deadline = i.Reviewer2Deadline,
                        Reviewer2HoStatus = (byte?)i.Reviewer2HoStatus,
                        ExportPath = i.ExportPath,
                        OriginalPath = i.OriginalPath,
                        Flags = i.Flags
                    });
                }

                DTrace.Write("ServerProjectSave", "SubmitChanges", "ServerProjectDAL.addServerProjectTranslationDocs",
                             SessionManager.Instance.CurrentUserName);
                // All queued inserts go to the database in this one call, so nothing from this
                // batch is written before this point.
                dtx.SubmitChanges();
            }
        }

        /// <summary>
        /// Updates assignment data of existing documents by calling the
        /// UpdateServerProjectTranslationDoc function of the context once per document. The
        /// function runs when called, so no SubmitChanges is needed. Only assignees, deadlines,
        /// hand-off statuses, paths and flags are passed. Name and target language cannot change
        /// along this path.
        /// </summary>
        private static void updateServerProjectTranslationDocs(Guid severProjectGuid, IEnumerable<ServerProjectTranslationDocInfo> docInfos)
        {
            if (docInfos.Count() == 0)
            {
                return;
            }

            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                foreach (ServerProjectTranslationDocInfo i in docInfos)
                {
                    DTrace.Write("ServerProjectSave", "Updating doc: " + i.Name, "ServerProjectDAL.updateServerProjectTranslationDocs", SessionManager.Instance.CurrentUserName);
                    dtx.UpdateServerProjectTranslationDoc(severProjectGuid, i.DocumentGuid,
                        i.TranslatorId, i.TranslatorDeadline, (byte?)i.TranslatorHoStatus,
                        i.Reviewer1Id, i.Reviewer1Deadline, (byte?)i.Reviewer1HoStatus,
                        i.Reviewer2Id, i.Reviewer2Deadline, (byte?)i.Reviewer2HoStatus,
                        i.OriginalPath, i.ExportPath, i.Flags);
                }
            }

            // This exit trace is written after the context has been disposed, so it is logged only
            // when every update call returned without throwing.
            DTrace.Write("ServerProjectSave", "updateServerProjectTranslationDocs exiting", "ServerProjectDAL.updateServerProjectTranslationDocs",
                            SessionManager.Instance.CurrentUserName);
        }

        /// <summary>
        /// Returns the names from docNames that already belong to at least one Document row of the
        /// project. The filter is on project and name only, and Distinct collapses a name that
        /// occurs for several target languages into one entry. For example, names ["a","b"] where
        /// only "a" exists in two languages gives ["a"].
        /// </summary>
        public static string[] ListDocNamesThatExistForTargetLang(Guid serverProjectGuid, IEnumerable<string> docNames)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                return (from doc in dtx.Documents where doc.ProjectGuid == serverProjectGuid && docNames.Contains(doc.Name) select doc.Name).Distinct().ToArray();
            }
        }

        /// <summary>
        /// Reads the project's source language code. Single throws InvalidOperationException when
        /// no row matches, and the catch turns that into the localized project-deleted exception.
        /// </summary>
        public static string GetSourceLangOfProject(Guid serverProjectGuid)
        {
            try
            {
                using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
                {
                    return dtx.ServerProjects.Single(d => d.Guid == serverProjectGuid).SourceLang;
                }
            }
            catch (InvalidOperationException)
            {
                ThrowProjectDeletedException();
                // ThrowProjectDeletedException returns void, so the catch ends with its own throw
                // to leave the method without a value if the helper ever returns.
                throw new Exception("We should never get here.");
            }
        }

        /// <summary>
        /// Reads the project's comma-separated TargetLangs column and splits it into codes with
        /// Language.GetLangCodesFromCommaSeparatedString. A missing project is reported the same
        /// way as in GetSourceLangOfProject.
        /// </summary>
        public static string[] GetTargetLangsOfProject(Guid serverProjectGuid)
        {
            try
            {
                using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
                {
                    string targetLangsCommaSeparated =
                    dtx.ServerProjects.Single(d => d.Guid == serverProjectGuid).TargetLangs;
                    return Language.GetLangCodesFromCommaSeparatedString(targetLangsCommaSeparated).ToArray();
                }
            }
            catch (InvalidOperationException)
            {
                ThrowProjectDeletedException();
                throw new Exception("We should never get here.");
            }
        }

        /// <summary>
        /// Inserts new documents first and then applies updates. Each step uses its own context and
        /// its own write, so if the update step throws, the inserts have already been stored.
        /// </summary>
        public static void ApplyServerProjectTranslationDocChanges(ServerProjectTranslationDocInfoCollection items, Guid severProjectGuid)
        {
            addServerProjectTranslationDocs(severProjectGuid, items.NewList);
            updateServerProjectTranslationDocs(severProjectGuid, items.UpdateList);
        }

        /// <summary>
        /// Builds document infos from the ListServerProjectTranslationDocs procedure result, one
        /// per row in result order. The status byte is mapped through GetDocumentStatus, and each
        /// nullable hand-off byte is cast to DocHandoffDeliveryStatus or left null. The final
        /// constructor argument is always string.Empty.
        /// </summary>
        public static ServerProjectTranslationDocInfoCollection ListServerProjectTranslationDocs(Guid serverProjectGuid)
        {
            ServerProjectTranslationDocInfo docInfo;
            ServerProjectTranslationDocInfoCollection docInfos = new ServerProjectTranslationDocInfoCollection();
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                using (ISingleResult<ListServerProjectTranslationDocsResult> result = dtx.ListServerProjectTranslationDocs(serverProjectGuid))
                {
                    foreach (ListServerProjectTranslationDocsResult item in result)
                    {
                        Guid documentGuid = item.DocumentGuid;
                        string name = item.Name;
                        string targetLang = item.TargetLang;
                        DocumentStatus documentStatus = GetDocumentStatus(item.DocumentStatus);
                        int numOfRows = item.NumOfRows;
                        int confirmedCount = item.ConfirmedCount;
                        int proofreadCount = item.ProofreadCount;
                        Guid? translatorId = item.TranslatorID;
                        string translatorName = item.TranslatorName;
                        DateTime? translatorDeadline = item.TranslatorDeadline;
                        // A NULL hand-off byte stays null instead of becoming the enum's zero
                        // value. The two reviewer statuses below follow the same rule.
                        DocHandoffDeliveryStatus? translatorHoStatus =
                            item.TranslatorHoStatus.HasValue
                                ? (DocHandoffDeliveryStatus?)item.TranslatorHoStatus.Value
                                : null;
                        Guid? reviewer1Id = item.Reviewer1ID;
                        string reviewer1Name = item.Reviewer1Name;
                        DateTime? reviewer1Deadline = item.Reviewer1Deadline;
                        DocHandoffDeliveryStatus? reviewer1HoStatus =
                            item.Reviewer1HoStatus.HasValue
                                ? (DocHandoffDeliveryStatus?)item.Reviewer1HoStatus.Value
                                : null;
                        Guid? reviewer2Id = item.Reviewer2ID;
                        string reviewer2Name = item.Reviewer2Name;
                        DateTime? reviewer2Deadline = item.Reviewer2Deadline;
                        DocHandoffDeliveryStatus? reviewer2HoStatus =
                            item.Reviewer2HoStatus.HasValue
                                ? (DocHandoffDeliveryStatus?)item.Reviewer2HoStatus.Value
                                : null;
                        docInfo = new ServerProjectTranslationDocInfo(documentGuid, name,
                            targetLang, documentStatus, numOfRows, confirmedCount, proofreadCount,
                            translatorId, translatorName, translatorDeadline, translatorHoStatus,
                            reviewer1Id, reviewer1Name, reviewer1Deadline, reviewer1HoStatus,
                            reviewer2Id, reviewer2Name, reviewer2Deadline, reviewer2HoStatus,
                            item.OriginalPath, item.ExportPath, item.Flags, string.Empty);
                        docInfos.Add(docInfo);
                    }
                }
            }
            return docInfos;
        }

        /// <summary>
        /// Maps a stored status byte to DocumentStatus, with NULL meaning Clean. There is no range
        /// check. For example, byte 7 becomes (DocumentStatus)7 whether or not that value is
        /// defined.
        /// </summary>
        public static DocumentStatus GetDocumentStatus(byte? byteDocStatus)
        {
            return byteDocStatus == null ? DocumentStatus.Clean : (DocumentStatus)byteDocStatus.Value;
        }

        /// <summary>
        /// Shortcut overload that passes an empty locally-handled list, so every inserted TM row
        /// gets HandledLocally false.
        /// </summary>
        public static void SetProjectTMs(Guid serverProjectGuid, IEnumerable<Guid> tmGuids, IEnumerable<Guid> primaryTMs)
        {
            SetProjectTMs(serverProjectGuid, tmGuids, primaryTMs, new List<Guid>());
        }

        /// <summary>
        /// Replaces the project's whole TM list. It deletes every existing ServerProjectTM row of
        /// the project and inserts one row per GUID in tmGuids. IsPrimary is set from membership in
        /// primaryTMs, and HandledLocally from membership in locallyHandledTMGuids. All checks
        /// happen before any database work.
        /// </summary>
        public static void SetProjectTMs(Guid serverProjectGuid, IEnumerable<Guid> tmGuids, IEnumerable<Guid> primaryTMs, IEnumerable<Guid> locallyHandledTMGuids)
        {
            if (tmGuids == null || primaryTMs == null)
            {
                throw new ArgumentNullException("tmGuids or primaryTMs null");
            }

            // Each primary must also appear in tmGuids. For example, tmGuids [A,B] with primaryTMs
            // [C] throws before anything is deleted.
            foreach (Guid primaryTMGuid in primaryTMs)
            {
                if (!tmGuids.Contains(primaryTMGuid))
                {
                    throw new ArgumentException("At least one primary TM is not included in the TM list.");
                }
            }

            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                // ExecuteCommand runs at once and turns {0} into a query parameter. The delete
                // therefore reaches the database before the queued inserts, which are sent only by
                // SubmitChanges below.
                dtx.ExecuteCommand("delete from ServerProjectTM where ServerProjectGuid = {0}", serverProjectGuid);

                // locallyHandledTMGuids must not be null when tmGuids has items, because Contains
                // is called on it for each one. A GUID listed twice in tmGuids is queued for
                // insertion twice.
                foreach (Guid tmGuid in tmGuids)
                {
                    dtx.ServerProjectTMs.InsertOnSubmit(new ServerProjectTM
                                                            {
                                                                ServerProjectGuid = serverProjectGuid,
                                                                TMGuid = tmGuid,
                                                                IsPrimary = primaryTMs.Contains(tmGuid),
                                                                HandledLocally = locallyHandledTMGuids.Contains(tmGuid)                                                                
                                                            });
                }

                dtx.SubmitChanges();
            }
        }

        public static void ApplyServerProjectTMChanges(HeavyResourceInfoCollection items, Guid severProjectGuid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
            cmd.Parameters.Add("@TMGuid", SqlDbType.UniqueIdentifier);

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                cmd.CommandText = "dbo.DeleteServerProjectTM";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@TMGuid", SqlDbType.UniqueIdentifier);
                foreach (HeavyResourceInfo i in items.DeleteList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    cmd.Parameters["@TMGuid"].Value = i.Guid;
                    cmd.ExecuteNonQuery();
                }

                cmd.CommandText = "dbo.NewServerProjectTM";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@TMGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@IsPrimary", SqlDbType.Bit);
                foreach (HeavyResourceInfo i in items.NewList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    cmd.Parameters["@TMGuid"].Value = i.Guid;
                    cmd.Parameters["@IsPrimary"].Value = i.IsPrimary;
                    cmd.ExecuteNonQuery();
                }

                cmd.CommandText = "dbo.UpdateServerProjectTM";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@TMGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@IsPrimary", SqlDbType.Bit);
                foreach (HeavyResourceInfo i in items.UpdateList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    cmd.Parameters["@TMGuid"].Value = i.Guid;
                    cmd.Parameters["@IsPrimary"].Value = i.IsPrimary;
                    cmd.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Lists a project's TMs from dbo.ListServerProjectTMs. Column 0 is a GUID, and columns 1
        /// and 2 are read as booleans and passed to HeavyResourceInfo in that order, with null as
        /// the fourth argument. No rows gives an empty collection.
        /// </summary>
        public static HeavyResourceInfoCollection ListServerProjectTMs(Guid serverProjectGuid)
        {
            SqlParameter p;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListServerProjectTMs";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                p = cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                p.Value = serverProjectGuid;

                SqlDataReader r = cmd.ExecuteReader();
                HeavyResourceInfo tmInfo;
                HeavyResourceInfoCollection items = new HeavyResourceInfoCollection();
                while (r.Read())
                {
                    tmInfo = new HeavyResourceInfo(r.GetGuid(0), r.GetBoolean(1), r.GetBoolean(2), null);
                    items.Add(tmInfo);
                }
                r.Close();

                return items;
            }
        }

        /// <summary>
        /// Same row shape and mapping as ListServerProjectTMs, read from dbo.ListServerProjectTBs.
        /// </summary>
        public static HeavyResourceInfoCollection ListServerProjectTBs(Guid serverProjectGuid)
        {
            SqlParameter p;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListServerProjectTBs";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                p = cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                p.Value = serverProjectGuid;

                SqlDataReader r = cmd.ExecuteReader();
                HeavyResourceInfo tbInfo;
                HeavyResourceInfoCollection items = new HeavyResourceInfoCollection();
                while (r.Read())
                {
                    tbInfo = new HeavyResourceInfo(r.GetGuid(0), r.GetBoolean(1), r.GetBoolean(2), null);
                    items.Add(tbInfo);
                }
                r.Close();

                return items;
            }
        }

        public static void ApplyServerProjectTBChanges(HeavyResourceInfoCollection items, Guid severProjectGuid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
            cmd.Parameters.Add("@TBGuid", SqlDbType.UniqueIdentifier);

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                cmd.CommandText = "dbo.DeleteServerProjectTB";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@TBGuid", SqlDbType.UniqueIdentifier);
                foreach (HeavyResourceInfo i in items.DeleteList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    cmd.Parameters["@TBGuid"].Value = i.Guid;
                    cmd.ExecuteNonQuery();
                }

                cmd.CommandText = "dbo.NewServerProjectTB";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@TBGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@IsPrimary", SqlDbType.Bit);
                foreach (HeavyResourceInfo i in items.NewList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    cmd.Parameters["@TBGuid"].Value = i.Guid;
                    cmd.Parameters["@IsPrimary"].Value = i.IsPrimary;
                    cmd.ExecuteNonQuery();
                }

                cmd.CommandText = "dbo.UpdateServerProjectTB";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@TBGuid", SqlDbType.UniqueIdentifier);
                cmd.Parameters.Add("@IsPrimary", SqlDbType.Bit);
                foreach (HeavyResourceInfo i in items.UpdateList)
                {
                    cmd.Parameters["@ServerProjectGuid"].Value = severProjectGuid;
                    cmd.Parameters["@TBGuid"].Value = i.Guid;
                    cmd.Parameters["@IsPrimary"].Value = i.IsPrimary;
                    cmd.ExecuteNonQuery();
                }                
            }
        }

        /// <summary>
        /// Shortcut overload that passes an empty locally-handled list, so every inserted TB row
        /// gets HandledLocally false.
        /// </summary>
        public static void SetProjectTBs(Guid serverProjectGuid, IEnumerable<Guid> tbGuids, IEnumerable<Guid> primaryTBs)
        {
            SetProjectTBs(serverProjectGuid, tbGuids, primaryTBs, new List<Guid>());
        }

        /// <summary>
        /// Replaces the project's whole TB list using the same steps as SetProjectTMs: null check,
        /// check that each primary is in the list, immediate delete of existing rows, then one
        /// queued insert per GUID written by a single SubmitChanges.
        /// </summary>
        public static void SetProjectTBs(Guid serverProjectGuid, IEnumerable<Guid> tbGuids, IEnumerable<Guid> primaryTBs, IEnumerable<Guid> locallyHandledTBGuids)
        {
            if (tbGuids == null || primaryTBs == null)
            {
                throw new ArgumentNullException("tbGuids or primaryTBs null");
            }

            // Every entry of primaryTBs is checked, not just the first one, even though the
            // message speaks of a single primary TB.
            foreach (Guid primaryTBGuid in primaryTBs)
            {
                if (!tbGuids.Contains(primaryTBGuid))
                {
                    throw new ArgumentException("The primary TB is not included in the TB list.");
                }
            }

            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                dtx.ExecuteCommand("delete from ServerProjectTB where ServerProjectGuid = {0}", serverProjectGuid);

                foreach (Guid tbGuid in tbGuids)
                {
                    dtx.ServerProjectTBs.InsertOnSubmit(new ServerProjectTB
                    {
                        ServerProjectGuid = serverProjectGuid,
                        TBGuid = tbGuid,
                        IsPrimary = primaryTBs.Contains(tbGuid),
                        HandledLocally = locallyHandledTBGuids.Contains(tbGuid)
                    });
                }

                dtx.SubmitChanges();
            }
        }

        /// <summary>
        /// Lists projects through dbo.ListServerProjectsForManagement when managementOnly is set,
        /// otherwise through dbo.ListServerProjects. A null filter sends DBNull for every filter
        /// parameter. Each row is mapped by column position into a ServerProjectInfo. Two rules are
        /// applied in code after reading: the Communications activation check, and the
        /// target-language filter.
        /// </summary>
        public static ServerProjectInfoCollecion ListServerProjects(ServerProjectListFilter filter, bool managementOnly, Guid userSid)
        {
            SqlParameter p;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = managementOnly ? "dbo.ListServerProjectsForManagement" : "dbo.ListServerProjects";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                p = cmd.Parameters.Add("@timeClosed", SqlDbType.DateTime);
                p.IsNullable = true;

                // With no filter, timeClosed is null, so @timeClosed is sent as DBNull below.
                var timeClosed = filter == null ? null : filter.TimeClosed;

                if (timeClosed.HasValue)
                {
                    // DateTime.MinValue (year 1) is below the lower bound of SQL datetime,
                    // 1753-01-01, so it is replaced with SqlDateTime.MinValue before binding. The
                    // "include closed" overloads below rely on this substitution.
                    if(timeClosed == DateTime.MinValue)
                        timeClosed = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                }

                p.Value = (filter == null || !timeClosed.HasValue) ? DBNull.Value : (object)timeClosed;

                p = cmd.Parameters.Add("@SourceLang", SqlDbType.VarChar, 6);
                p.IsNullable = true;
                p.Value = (filter == null ||  filter.SourceLanguageCode == null) ? DBNull.Value : (object)filter.SourceLanguageCode;

                p = cmd.Parameters.Add("@TargetLangs", SqlDbType.VarChar, 1200);
                p.IsNullable = true;
                // The target-language filter is never sent to the procedure. It is applied per row
                // further down against the parsed language codes.
                p.Value = DBNull.Value;

                p = cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 255);
                p.IsNullable = true;
                p.Value = (filter == null || filter.Subject == null) ? DBNull.Value : (object)filter.Subject;

                p = cmd.Parameters.Add("@Domain", SqlDbType.NVarChar, 255);
                p.IsNullable = true;
                p.Value = (filter == null || filter.Domain == null) ? DBNull.Value : (object)filter.Domain;

                p = cmd.Parameters.Add("@Client", SqlDbType.NVarChar, 255);
                p.IsNullable = true;
                p.Value = (filter == null || filter.Client== null) ? DBNull.Value : (object)filter.Client;

                p = cmd.Parameters.Add("@Project", SqlDbType.NVarChar, 255);
                p.IsNullable = true;
                p.Value = (filter == null || filter.Project == null) ? DBNull.Value : (object)filter.Project;

                // userSid is sent only to the management procedure and is otherwise ignored.
                if (managementOnly)
                {
                    p = cmd.Parameters.Add("@userSid", SqlDbType.UniqueIdentifier);
                    p.Value = userSid;
                }
                SqlDataReader r = cmd.ExecuteReader();
                ServerProjectInfo itemInfo;
                ServerProjectInfoCollecion items = new ServerProjectInfoCollecion();
                while (r.Read())
                {
                    Guid guid = r.GetGuid(0);
                    string name = r.GetString(1);
                    DateTime creationTime = r.GetDateTime(2);
                    string sourceLang = r.GetString(3);
                    IEnumerable<string> targetLangs = Language.GetLangCodesFromCommaSeparatedString(r.GetString(4));
                    // The deadline is converted back with ChangeMinToDateTimeMin, the counterpart
                    // of the conversion used when saving.
                    DateTime deadline = r.GetDateTime(5).ChangeMinToDateTimeMin();
                    DateTime? timeClosed_ = !r.IsDBNull(6) ?(DateTime?)r.GetDateTime(6) : null;
                    string subject = r.IsDBNull(7) ? null : r.GetString(7);
                    string domain = r.IsDBNull(8) ? null : r.GetString(8);
                    string clientID = r.IsDBNull(9) ? null : r.GetString(9);
                    string projectID = r.IsDBNull(10) ? null : r.GetString(10);
                    string desc = r.IsDBNull(11) ? null : r.GetString(11);
                    Guid forumGuid = r.IsDBNull(12) ? Guid.Empty : r.GetGuid(12);
                    bool enableComm = r.GetBoolean(13);
                    byte flags = r.GetByte(14);
                    Guid creatorUser = r.IsDBNull(15) ? Guid.Empty : r.GetGuid(15);
                    Guid localGuid = r.IsDBNull(16) ? Guid.Empty : r.GetGuid(16);
                    // Missing segment counts read as 0 instead of failing on NULL.
                    int matecatBigSegments = r.IsDBNull(17) ? 0 : r.GetInt32(17);
                    int matecatSmallSegments = r.IsDBNull(18) ? 0 : r.GetInt32(18);
                    int htApConfirmedSegments = r.IsDBNull(19) ? 0 : r.GetInt32(19);
                    // Columns 20 to 22 are combined by TranslationDocumentDAL.GetProjectStatus
                    // into one project status.
                    DocumentStatus status = TranslationDocumentDAL.GetProjectStatus(r.GetInt32(20), r.GetInt32(21), r.GetInt32(22));
                    ServerProjectType projectType = (ServerProjectType)r.GetByte(23);
                    itemInfo = new ServerProjectInfo(guid, name, creationTime, sourceLang, targetLangs, deadline, timeClosed_, subject, domain, clientID, projectID, desc, forumGuid, enableComm, flags, creatorUser, localGuid, matecatBigSegments, matecatSmallSegments, htApConfirmedSegments, status, projectType, r.GetBoolean(24));
                    // Without an authorization code for the Communications feature, EnableComm is
                    // forced to false on the returned object. The stored value is left as it is.
                    if (ActivationHandler.GetAuthCode(QAFFeatures.Communications) == 0)
                    {
                        itemInfo.EnableComm = false;
                    }
                    // This is an exact match on parsed codes. For example, a filter of "fr" keeps
                    // a project stored as "de,fr" but drops one stored as "de,fr-CA".
                    if (filter == null || filter.TargetLanguageCode == null || itemInfo.TargetLangCodes.Contains(filter.TargetLanguageCode))
                    {
                        items.Add(itemInfo);
                    }
                }
                r.Close();

                return items;
            }
        }

        /// <summary>
        /// Passing true sets TimeClosed to DateTime.MinValue, which ListServerProjects sends as the
        /// earliest SQL date. Passing false sends DBNull. How each value filters rows is decided by
        /// the procedure.
        /// </summary>
        public static ServerProjectInfoCollecion ListServerProjects(bool includeClosed)
        {
            return ListServerProjects(new ServerProjectListFilter { TimeClosed = includeClosed ? (DateTime?)DateTime.MinValue : null }, false, Guid.Empty);
        }

        /// <summary>
        /// Same closed-time handling as ListServerProjects(bool), but through the management
        /// procedure with the given user GUID.
        /// </summary>
        public static ServerProjectInfoCollecion ListServerProjectsForManagement(bool includeClosed, Guid userSid)
        {
            return ListServerProjects(new ServerProjectListFilter { TimeClosed = includeClosed ? (DateTime?)DateTime.MinValue : null }, true, userSid);
        }

        /// <summary>
        /// Lists the projects returned by dbo.ListServerProjectsOfUser for one user. It uses the
        /// same column layout and the same Communications rule as ListServerProjects, but has no
        /// target-language filtering.
        /// </summary>
        public static ServerProjectInfoCollecion ListServerProjectsOfUser(Guid userSid)
        {
            SqlParameter p;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListServerProjectsOfUser";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                p = cmd.Parameters.Add("@userSid", SqlDbType.UniqueIdentifier);
                p.Value = userSid;

                SqlDataReader r = cmd.ExecuteReader();
                ServerProjectInfo itemInfo;
                ServerProjectInfoCollecion items = new ServerProjectInfoCollecion();
                while (r.Read())
                {
                    Guid guid = r.GetGuid(0);
                    string name = r.GetString(1);
                    DateTime creationTime = r.GetDateTime(2);
                    string sourceLang = r.GetString(3);
                    IEnumerable<string> targetLangs = Language.GetLangCodesFromCommaSeparatedString(r.GetString(4));
                    DateTime deadline = r.GetDateTime(5).ChangeMinToDateTimeMin();
                    DateTime? timeClosed = !r.IsDBNull(6) ? (DateTime?)r.GetDateTime(6) : null;
                    string subject = r.IsDBNull(7) ? null : r.GetString(7);
                    string domain = r.IsDBNull(8) ? null : r.GetString(8);
                    string clientID = r.IsDBNull(9) ? null : r.GetString(9);
                    string projectID = r.IsDBNull(10) ? null : r.GetString(10);
                    string desc = r.IsDBNull(11) ? null : r.GetString(11);
                    Guid forumGuid = r.IsDBNull(12) ? Guid.Empty : r.GetGuid(12);
                    bool enableComm = r.GetBoolean(13);
                    byte flags = r.GetByte(14);
                    Guid creatorUser = r.IsDBNull(15) ? Guid.Empty : r.GetGuid(15);
                    Guid localGuid = r.IsDBNull(16) ? Guid.Empty : r.GetGuid(16);
                    int matecatBigSegments = r.IsDBNull(17) ? 0 : r.GetInt32(17);
                    int matecatSmallSegments = r.IsDBNull(18) ? 0 : r.GetInt32(18);
                    int htApConfirmedSegments = r.IsDBNull(19) ? 0 : r.GetInt32(19);
                    DocumentStatus status = TranslationDocumentDAL.GetProjectStatus(r.GetInt32(20), r.GetInt32(21), r.GetInt32(22));
                    ServerProjectType projectType = (ServerProjectType)r.GetByte(23);
                    itemInfo = new ServerProjectInfo(guid, name, creationTime, sourceLang, targetLangs, deadline, timeClosed, subject, domain, clientID, projectID, desc, forumGuid, enableComm, flags, creatorUser, localGuid, matecatBigSegments, matecatSmallSegments, htApConfirmedSegments, status, projectType, r.GetBoolean(24));
                    if (ActivationHandler.GetAuthCode(QAFFeatures.Communications) == 0)
                    {
                        itemInfo.EnableComm = false;
                    }
                    items.Add(itemInfo);
                }
                r.Close();

                return items;
            }
        }

        /// <summary>
        /// The procedure must return an int scalar. The result is unboxed directly, so a null or
        /// differently typed value makes the cast throw. A count above zero means the name is
        /// taken.
        /// </summary>
        public static bool CheckIfProjectExistsWithName(string name)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.CheckIfProjectExistsWithName";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = name;

                return (int)cmd.ExecuteScalar() > 0;
            }
        }

        /// <summary>
        /// Loads one project by GUID, reading only the first row. The column mapping is the same as
        /// in the list methods. It returns null when the procedure yields no row, and only a found
        /// project gets the Communications activation rule.
        /// </summary>
        public static ServerProjectInfo GetServerProject(Guid guid)
        {
            SqlParameter p;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.GetServerProject";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                p = cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier);
                p.Value = guid;

                SqlDataReader r = cmd.ExecuteReader();
                ServerProjectInfo itemInfo = null;
                if (r.Read())
                {
                    Guid guid_ = r.GetGuid(0);
                    string name = r.GetString(1);
                    DateTime creationTime = r.GetDateTime(2);
                    string sourceLang = r.GetString(3);
                    IEnumerable<string> targetLangs = Language.GetLangCodesFromCommaSeparatedString(r.GetString(4));
                    DateTime deadline = r.GetDateTime(5).ChangeMinToDateTimeMin();
                    DateTime? timeClosed = !r.IsDBNull(6) ? (DateTime?)r.GetDateTime(6) : null;
                    string subject = r.IsDBNull(7) ? null : r.GetString(7);
                    string domain = r.IsDBNull(8) ? null : r.GetString(8);
                    string clientID = r.IsDBNull(9) ? null : r.GetString(9);
                    string projectID = r.IsDBNull(10) ? null : r.GetString(10);
                    string desc = r.IsDBNull(11) ? null : r.GetString(11);
                    Guid forumGuid = r.IsDBNull(12) ? Guid.Empty : r.GetGuid(12);
                    bool enableComm = r.GetBoolean(13);
                    byte flags = r.GetByte(14);
                    Guid creatorUser = r.IsDBNull(15) ? Guid.Empty : r.GetGuid(15);
                    Guid localGuid = r.IsDBNull(16) ? Guid.Empty : r.GetGuid(16);
                    int matecatBigSegments = r.IsDBNull(17) ? 0 : r.GetInt32(17);
                    int matecatSmallSegments = r.IsDBNull(18) ? 0 : r.GetInt32(18);
                    int htApConfirmedSegments = r.IsDBNull(19) ? 0 : r.GetInt32(19);
                    DocumentStatus status = TranslationDocumentDAL.GetProjectStatus(r.GetInt32(20), r.GetInt32(21), r.GetInt32(22));
                    ServerProjectType projectType = (ServerProjectType)r.GetByte(23);
                    itemInfo = new ServerProjectInfo(guid_, name, creationTime, sourceLang, targetLangs, deadline, timeClosed, subject, domain, clientID, projectID, desc, forumGuid, enableComm, flags, creatorUser, localGuid, matecatBigSegments, matecatSmallSegments, htApConfirmedSegments, status, projectType, r.GetBoolean(24));
                }

                if (itemInfo != null)
                {
                    if (ActivationHandler.GetAuthCode(QAFFeatures.Communications) == 0)
                    {
                        itemInfo.EnableComm = false;
                    }
                    r.Close();
                    return itemInfo;
                }
                r.Close();
                return null;
            }
        }

        /// <summary>
        /// Stores the ServerProjectStatus as its int value through
        /// dbo.SetServerProjectClosedStatus.
        /// </summary>
        public static void SetServerProjectClosedStatus(Guid serverProjectGuid, ServerProjectStatus status)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.SetServerProjectClosedStatus";
            cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier).Value = serverProjectGuid;
            cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)status;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Appends one target language to the project's comma-separated TargetLangs column. It
        /// reads the current value, rejects a code that is already listed with a UserException,
        /// writes the extended string, then reads it again. A missing row or zero updated rows
        /// raises the deleted exception. A re-read value that differs from what was written raises
        /// the changed exception.
        /// </summary>
        public static void AddLanguageToProject(Guid serverProjectGuid, string targetLangCodeAdded)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;
                cmd.CommandText = "SELECT TargetLangs FROM ServerProject WHERE Guid='" + serverProjectGuid.ToString() + "'";
                // ExecuteScalar returns null when no row matches the GUID, which is treated as a
                // deleted project.
                string tlStr = (string)cmd.ExecuteScalar();
                if (tlStr == null)
                {
                    ThrowProjectDeletedException();
                }

                IEnumerable<string> tls = Language.GetLangCodesFromCommaSeparatedString(tlStr);
                if (tls.Contains(targetLangCodeAdded))
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.TargetLangAlreadyExists");
                    throw new UserException(message, ExceptionMessageSources.Resource, "Project.TargetLangAlreadyExists", null);
                }

                // A comma is added only when the list already has codes. For example, "de,fr" plus
                // "it" gives "de,fr,it", and "" plus "it" gives "it".
                if (tlStr != string.Empty)
                {
                    tlStr += ",";
                }

                tlStr += targetLangCodeAdded;

                cmd.Parameters.Add("@TargetLangs", SqlDbType.NVarChar, 1200).Value = tlStr;
                cmd.CommandText = string.Format("UPDATE ServerProject SET TargetLangs=@TargetLangs WHERE Guid='{0}'", serverProjectGuid);
                // Zero affected rows means the project row disappeared between the read and the
                // write.
                if (cmd.ExecuteNonQuery() == 0)
                {
                    ThrowProjectDeletedException();
                }

                cmd.CommandText = "SELECT TargetLangs FROM ServerProject WHERE Guid='" + serverProjectGuid.ToString() + "'";
                string tlStr2 = (string)cmd.ExecuteScalar();
                if (tlStr2 == null)
                {
                    ThrowProjectDeletedException();
                }

                // The update has already been stored when this check runs. A mismatch means
                // another writer changed TargetLangs in between, and it is reported as a changed
                // record.
                if (tlStr2 != tlStr)
                {
                    ThrowProjectChangedException();
                }
            }
        }

        /// <summary>
        /// Removes one target language from TargetLangs with the same read, write and re-read
        /// checks as AddLanguageToProject. Afterwards it deletes the project's
        /// ServerProjectResources rows whose ObjectId equals the removed code. A code that is not
        /// listed raises a UserException before anything is written.
        /// </summary>
        public static void RemoveLanguageFromProject(Guid serverProjectGuid, string targetLangCodeRemoved)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;
                cmd.CommandText = "SELECT TargetLangs FROM ServerProject WHERE Guid='" + serverProjectGuid.ToString() + "'";
                string tlStr = (string)cmd.ExecuteScalar();
                if (tlStr == null)
                {
                    ThrowProjectDeletedException();
                }

                IEnumerable<string> tls = Language.GetLangCodesFromCommaSeparatedString(tlStr);
                if (!tls.Contains(targetLangCodeRemoved))
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.TargetLangDoesNotExists");
                    throw new UserException(message, ExceptionMessageSources.Resource, "Project.TargetLangDoesNotExists", null);
                }

                // The code is removed together with its separating comma. For example,
                // removing "fr" from "de,fr,it" gives "de,it".
                tlStr = string.Join(",", tls.Where(code => code != targetLangCodeRemoved).ToArray());

                cmd.Parameters.Add("@TargetLangs", SqlDbType.NVarChar, 1200).Value = tlStr;
                cmd.CommandText = string.Format("UPDATE ServerProject SET TargetLangs=@TargetLangs WHERE Guid='{0}'",
                                                serverProjectGuid);
                if (cmd.ExecuteNonQuery() == 0)
                {
                    ThrowProjectDeletedException();
                }

                cmd.CommandText = "SELECT TargetLangs FROM ServerProject WHERE Guid='" + serverProjectGuid.ToString() + "'";
                string tlStr2 = (string)cmd.ExecuteScalar();
                if (tlStr2 == null)
                {
                    ThrowProjectDeletedException();
                }

                if (tlStr2 != tlStr)
                {
                    ThrowProjectChangedException();
                }

                // The resource delete runs only after the TargetLangs write has been confirmed.
                // @TargetLangs stays in the parameter collection, but the DELETE text does not
                // reference it.
                cmd.Parameters.Add("@ObjectId", SqlDbType.NVarChar, 255).Value = targetLangCodeRemoved;
                cmd.CommandText = string.Format("DELETE FROM ServerProjectResources WHERE ServerProjectGuid='{0}' AND ObjectId=@ObjectId", serverProjectGuid.ToString());
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reports whether dbo.ServerProjectExists returns a row for the GUID. A row that is
        /// present with a non-NULL column 0 means the project is closed. isClosed is false whenever
        /// the project is not found.
        /// </summary>
        public static bool ProjectExists(Guid serverProjectGuid, out bool isClosed)
        {
            isClosed = false;

            SqlParameter p;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ServerProjectExists";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;

                p = cmd.Parameters.Add("@serverProjectGuid", SqlDbType.UniqueIdentifier);
                p.Value = serverProjectGuid;

                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    if (r.Read())
                    {
                        isClosed = !r.IsDBNull(0);
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// True when a Document row has this project and document GUID pair.
        /// </summary>
        public static bool DocumentExists(Guid spGuid, Guid docGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                return dtx.Documents.Any(d => d.ProjectGuid == spGuid && d.DocumentGuid == docGuid);
            }
        }

        /// <summary>
        /// Computes the user's role on one document from three comparisons against TranslatorID,
        /// Reviewer1ID and Reviewer2ID, with a null ID never matching.
        /// ServerProjectRoleHelper.GetUserAssignmentRole combines the three flags into the returned
        /// byte. If no document matches, Single throws InvalidOperationException, which becomes the
        /// storage layer's document-deleted exception.
        /// </summary>
        public static byte GetDocumentAssignmentRole(Guid serverProjectGuid, Guid documentGuid, Guid userGuid)
        {
            try
            {
                using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
                {
                    var item = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid && d.DocumentGuid == documentGuid).Select(
                        d =>
                        new
                        {
                            UserIsTranslator =
                            d.TranslatorID.HasValue && d.TranslatorID.Value == userGuid,
                            UserIsReviewer1 =
                            d.Reviewer1ID.HasValue &&
                            d.Reviewer1ID.Value == userGuid,
                            UserIsReviewer2 =
                            d.Reviewer2ID.HasValue &&
                            d.Reviewer2ID.Value == userGuid
                        }).Single();
                    return
                        ServerProjectRoleHelper.GetUserAssignmentRole(item.UserIsTranslator,
                                                                     item.UserIsReviewer1, item.UserIsReviewer2);
                }
            }
            catch (InvalidOperationException)
            {
                RentaZo.Translation.Storage.StorageService.ThrowDocumentDeletedException();
                // Rethrows the original exception in case the document-deleted helper returns
                // without throwing.
                throw;
            }
        }

        /// <summary>
        /// Existence check by GUID through LINQ to SQL, without the closed-state information of the
        /// other overload.
        /// </summary>
        public static bool ProjectExists(Guid spGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                return dtx.ServerProjects.Any(sp => sp.Guid == spGuid);
            }
        }

        /// <summary>
        /// Public entry point for appending documents. It shares the insert path of
        /// ApplyServerProjectTranslationDocChanges, and an empty sequence writes nothing.
        /// </summary>
        public static void AddTranslationDocsToProject(Guid severProjectGuid, IEnumerable<ServerProjectTranslationDocInfo> docs)
        {
            addServerProjectTranslationDocs(severProjectGuid, docs);
        }

        public static void RemoveTranslationDocFromProject(Guid severProjectGuid, ServerProjectTranslationDocInfo[] docs)
        {
            throw new NotImplementedException("Not for 4.0");
        }


        /// <summary>
        /// Collects every resource GUID linked to the project: TM GUIDs, TB GUIDs and light
        /// resource GUIDs. Union removes duplicates, so a GUID used in more than one table appears
        /// once.
        /// </summary>
        public static Guid[] GetResourcesAssignedToProject(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                return
                    (from tm in dtx.ServerProjectTMs
                     where tm.ServerProjectGuid == serverProjectGuid
                     select tm.TMGuid).Union(from tb in dtx.ServerProjectTBs where tb.ServerProjectGuid == serverProjectGuid select tb.TBGuid).Union(from r in dtx.ServerProjectResources where r.ServerProjectGuid == serverProjectGuid select r.ResourceGuid).ToArray();
            }
        }

        /// <summary>
        /// Lists the project's light resources of the given type name from the
        /// ListServerProjectResources procedure, one info per row in result order.
        /// </summary>
        public static ServerProjectResourceInfoCollection ListServerProjectLightResources(Guid serverProjectGuid, string resourceTypeName)
        {
            ServerProjectResourceInfoCollection coll = new ServerProjectResourceInfoCollection();

            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                using (ISingleResult<ListServerProjectResourcesResult> result = dtx.ListServerProjectResources(serverProjectGuid, resourceTypeName))
                {
                    foreach (ListServerProjectResourcesResult resource in result)
                    {
                        coll.Add(new ServerProjectResourceInfo(resource.ResourceGuid, resource.Flags, resource.ObjectId, resource.ResourceTypeName));
                    }
                }
            }

            return coll;
        }

        /// <summary>
        /// Shortcut overload that passes an empty locally-handled list, so every inserted row gets
        /// HandledLocally false.
        /// </summary>
        public static void ApplyServerProjectLightResourceChanges(ServerProjectResourceInfoCollection items,
            IEnumerable<string> changedResourceTypes, Guid serverProjectGuid)
        {
            ApplyServerProjectLightResourceChanges(items, changedResourceTypes, serverProjectGuid, new List<Guid>());
        }

        /// <summary>
        /// Replaces light resources only for the type names in changedResourceTypes. For each type,
        /// the project's existing rows of that type are queued for deletion and the items of that
        /// type are queued for insertion. All of it is written by one SubmitChanges. For example,
        /// types ["A"] with items of types A and B replace the A rows, ignore the B items, and
        /// leave the stored B rows untouched.
        /// </summary>
        public static void ApplyServerProjectLightResourceChanges(ServerProjectResourceInfoCollection items, 
                IEnumerable<string> changedResourceTypes, Guid serverProjectGuid, IEnumerable<Guid> locallyHandledResourceGuids)
        {
            if (changedResourceTypes == null)
            {
                throw new ApplicationException("This function needs the list of changed resources.");
            }

            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                foreach (string resourceTypeName in changedResourceTypes)
                {
                    dtx.ServerProjectResources.DeleteAllOnSubmit(dtx.ServerProjectResources.Where(x => x.ServerProjectGuid == serverProjectGuid && x.ResourceTypeName == resourceTypeName));

                    dtx.ServerProjectResources.InsertAllOnSubmit(items
                        .Where(res => res.ResourceTypeName == resourceTypeName)
                        .Select(res => new ServerProjectResource
                        {
                            ResourceGuid = res.ResourceGuid,
                            ResourceTypeName = res.ResourceTypeName,
                            ServerProjectGuid = serverProjectGuid,
                            ObjectId = res.ObjectId,
                            Flags = res.Flags,
                            HandledLocally = locallyHandledResourceGuids.Contains(res.ResourceGuid)
                        }));
                }

                dtx.SubmitChanges();
            }
        }

        /// <summary>
        /// Replaces every light resource of the project regardless of type. Inserted rows get no
        /// HandledLocally value from this overload.
        /// </summary>
        public static void ApplyServerProjectLightResourceChanges(ServerProjectResourceInfoCollection items, Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                dtx.ServerProjectResources.DeleteAllOnSubmit(dtx.ServerProjectResources.Where(x => x.ServerProjectGuid == serverProjectGuid));

                dtx.ServerProjectResources.InsertAllOnSubmit(items.Select(res => new ServerProjectResource
                {
                    ResourceGuid = res.ResourceGuid,
                    ResourceTypeName = res.ResourceTypeName,
                    ServerProjectGuid = serverProjectGuid,
                    ObjectId = res.ObjectId,
                    Flags = res.Flags
                }));

                dtx.SubmitChanges();
            }
        }

        /// <summary>
        /// Checks whether any project at all uses the resource with this type name and GUID.
        /// </summary>
        public static bool IsLightResourceUsedInProject(string resourceTypeName, Guid resourceGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                return dtx.ServerProjectResources.Any(x => x.ResourceGuid == resourceGuid && x.ResourceTypeName == resourceTypeName);
            }
        }

        /// <summary>
        /// Deletes the resource from every project and returns the distinct GUIDs of the affected
        /// projects. For example, rows in P1, P1 and P2 give [P1, P2]. The rows are copied into a
        /// list first so the project GUIDs can still be read after SubmitChanges.
        /// </summary>
        public static List<Guid> RemoveLightResourceFromAllProjects(Guid resourceGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                List<ServerProjectResource> foundResources =
                    new List<ServerProjectResource>(
                        dtx.ServerProjectResources.Where(x => x.ResourceGuid == resourceGuid));

                dtx.ServerProjectResources.DeleteAllOnSubmit(foundResources);

                dtx.SubmitChanges();

                return foundResources.Select(x => x.ServerProjectGuid).Distinct().ToList();
            }
        }

        /// <summary>
        /// Picks a name for a cloned project that no existing project uses, comparing
        /// case-insensitively. The base name is serverProjectName when it is not empty, otherwise
        /// the localized template formatted with the old project's name. Single throws if the old
        /// GUID is not found.
        /// </summary>
        public static string GetUniqueNameForServerProjectClone(Guid oldServerProjectGuid, string serverProjectName)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                List<string> names = dtx.ServerProjects.Select(sp => sp.Name.ToLower(CultureInfo.InvariantCulture)).ToList();
                string oldServerProjectName = dtx.ServerProjects.Single(sp => sp.Guid.Equals(oldServerProjectGuid)).Name;
                string fileNameTemplate = RentaZoResourceManager.Instance.GetTrickyString("ServerProject.Clone.FileNameTemplate");

                string changedServerProjectName = !string.IsNullOrEmpty(serverProjectName) ? serverProjectName : string.Format(fileNameTemplate, oldServerProjectName);
                string uniqueServerProjectName = changedServerProjectName;

                int i = 2;
                // A space and a counter starting at 2 are appended until the lowercased name is
                // free. For example, with "X" and "x 2" taken, the base "X" gives "X 3".
                while (names.Contains(uniqueServerProjectName.ToLower(CultureInfo.InvariantCulture)))
                {
                    uniqueServerProjectName = string.Format("{0} {1}", changedServerProjectName, i++.ToString());
                }

                return uniqueServerProjectName;
            }
        }

        /// <summary>
        /// Raises the shared record-deleted exception, labelled with the localized name for a
        /// server project.
        /// </summary>
        public static void ThrowProjectDeletedException()
        {
            SqlHelper.ThrowRecordDeletedException(RentaZoResourceManager.Instance.GetString("ServerProject.ServerProject"));
        }

        /// <summary>
        /// Raises a UserException with the localized message and the resource key for a closed
        /// project.
        /// </summary>
        public static void ThrowProjectClosedException()
        {
            string message = RentaZoResourceManager.Instance.GetString("ServerProject.ChangesCanNotBeChangedAsClosed");
            throw new UserException(message, ExceptionMessageSources.Resource, "ServerProject.ChangesCanNotBeChangedAsClosed", null);
        }

        /// <summary>
        /// Raises the shared record-changed exception used when a re-read value differs from what
        /// was just written.
        /// </summary>
        public static void ThrowProjectChangedException()
        {
            SqlHelper.ThrowRecordChangedException();
        }
    }
}
