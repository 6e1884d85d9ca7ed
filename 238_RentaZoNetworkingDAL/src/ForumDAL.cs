/*
 * Reads and writes forum data in SQL Server through stored procedures, with one static method per
 * operation and no state kept in the class. Each method first builds a SqlCommand with typed
 * parameters, then attaches the connection of a new ConnectionScope and runs the command inside
 * that scope's using block, so no connection is held between calls. Results come back as ForumInfo
 * lists, ForumMessage lists, counts or flags, built from reader columns by position or from a
 * single scalar.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using RentaZo.Networking.Common.ChatForum;
using ForumInfo = RentaZo.Networking.Common.Forum.ForumInfo;

namespace RentaZo.Networking.DAL
{
    public static class ForumDAL
    {
        /// <summary>
        /// Creates a forum whose id is generated here rather than by the database, so the caller
        /// gets the id back without a second query; the returned ForumInfo has no messages and
        /// DateTime.MinValue as its last message time.
        /// </summary>
        public static ForumInfo NewForum(string forumName)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = "dbo.NewForum";
            command.CommandType = CommandType.StoredProcedure;
            Guid id = Guid.NewGuid();
            command.Parameters.Add("@ForumID", SqlDbType.UniqueIdentifier).Value = id;
            // With a size of 30, SqlClient sends at most 30 characters of the name.
            command.Parameters.Add("@ForumName", SqlDbType.NVarChar, 30).Value = forumName;

            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                command.ExecuteNonQuery();
            }
            // Truncates the same way as the parameter so the returned name matches what was sent:
            // a 35-character name comes back as its first 30 characters, and null passes through
            // unchanged.
            return new ForumInfo(forumName != null && forumName.Length > 30 ? forumName.Substring(0, 30) : forumName, DateTime.MinValue, 0, id);
        }

        /// <summary>
        /// Turns every row of the result into a ForumInfo, in the order the query returns them.
        /// </summary>
        public static List<ForumInfo> ListForums()
        {
            List<ForumInfo> toRet = new List<ForumInfo>();

            SqlCommand command = new SqlCommand();
            // CommandType is left at its default of Text, so the procedure name runs as a
            // one-statement batch.
            command.CommandText = "dbo.ListForums";
            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                SqlDataReader reader = command.ExecuteReader();
                while(reader.Read())
                {
                    Guid id = reader.GetGuid(0);
                    // Trim strips leading and trailing whitespace, so names come back without
                    // padding.
                    string name = reader.GetString(1).Trim();
                    int num = 0;
                    DateTime lastMessage = DateTime.MinValue;
                    // The message count and last message time are read only when the result has at
                    // least four columns; with fewer, the forum shows 0 messages and
                    // DateTime.MinValue.
                    if(reader.FieldCount >= 4)
                    {
                        // A NULL count becomes 0 and a NULL time becomes DateTime.MinValue,
                        // matching the defaults set above.
                        num = reader.IsDBNull(2) ? 0 : reader.GetInt32(2);
                        lastMessage = reader.IsDBNull(3) ? DateTime.MinValue : reader.GetDateTime(3);                                            
                    }

                    ForumInfo info = new ForumInfo(name, lastMessage, num, id);
                    toRet.Add(info);
                }
            }
            return toRet;
        }

        /// <summary>
        /// Message must not be null, because its Length is read while the parameters are built,
        /// before any database access.
        /// </summary>
        public static void NewMessage(Guid UserSid, Guid ForumID, string Message)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = "dbo.NewForumMessage";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@ForumID", SqlDbType.UniqueIdentifier).Value = ForumID;
            command.Parameters.Add("@SenderSid", SqlDbType.UniqueIdentifier).Value = UserSid;
            // The parameter size is the message's own length, so the whole text is sent.
            command.Parameters.Add("@Text", SqlDbType.NText, Message.Length).Value = Message;

            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or -1 when the procedure returns no row, so
        /// callers can tell "no result" apart from a count of 0.
        /// </summary>
        public static int GetNumberofMessages(Guid ForumID)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = "dbo.GetNumberofMessages";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@ForumID", SqlDbType.UniqueIdentifier).Value = ForumID;

            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                SqlDataReader reader = command.ExecuteReader();
                if(!reader.Read())
                    return -1;
                return reader.GetInt32(0);
            }
        }        

        /// <summary>
        /// Gets the messages of a forum
        /// </summary>
        /// <param name="ForumID">forum id</param>
        /// <param name="start">start position</param>
        /// <param name="num">number of messages to get</param>
        /// <returns>The list of messages</returns>
        public static List<ForumMessage> GetMessages(Guid ForumID, int start, int num)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = "dbo.ListForumMessages";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@ForumID", SqlDbType.UniqueIdentifier).Value = ForumID;
            // start and num go to the procedure unchanged; no range check happens here.
            command.Parameters.Add("@StartPoz", SqlDbType.Int).Value = start;
            command.Parameters.Add("@NumofItems", SqlDbType.Int).Value = num;

            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                SqlDataReader reader = command.ExecuteReader();

                List<ForumMessage> toRet = new List<ForumMessage>();
                while (reader.Read())
                {
                    // Columns are read by position, 0 sender, 1 text and 2 post time; a NULL in
                    // any of them makes the matching Get call throw.
                    string sender = reader.GetString(0).Trim();
                    string text = reader.GetString(1).Trim();
                    ForumMessage message = new ForumMessage(sender, text);
                    message.PostTime = reader.GetDateTime(2);

                    toRet.Add(message);
                }
                return toRet;
            }
        }

        /// <summary>
        /// ExecuteScalar yields the first column of the first row, and the cast expects an int
        /// there, so no row or a non-int value makes it throw; any value above 0 means true.
        /// </summary>
        public static bool ForumExists(string name)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = "dbo.ForumExists";
            command.CommandType = CommandType.StoredProcedure;

            // The name is limited to 30 characters, the same limit NewForum uses.
            command.Parameters.Add("@Name", SqlDbType.NVarChar, 30).Value = name;
            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                return (int)command.ExecuteScalar() > 0;
            }
        }

        /// <summary>
        /// Reads the scalar the same way as ForumExists: true when the int result is above 0.
        /// </summary>
        public static bool IsForumUsedInActiveServerProjects(Guid forumID)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = "dbo.[IsForumUsedInActiveServerProject]";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@guid", SqlDbType.UniqueIdentifier).Value = forumID;
            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                return ((int)command.ExecuteScalar() > 0);
            }
        }

        /// <summary>
        /// Calls the closed-project procedure and reads its result the same way as the active
        /// check.
        /// </summary>
        public static bool IsForumUsedInArchivedServerProjects(Guid forumID)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = "dbo.[IsForumUsedInClosedServerProject]";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@guid", SqlDbType.UniqueIdentifier).Value = forumID;
            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                return ((int)command.ExecuteScalar() > 0);
            }
        }

        /// <summary>
        /// Runs no usage check of its own; the two IsForumUsed methods are separate calls.
        /// </summary>
        public static void DeleteForum(Guid forumID)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = "dbo.[DeleteForum]";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@toDel", SqlDbType.UniqueIdentifier).Value = forumID;
            using (ConnectionScope scope = new ConnectionScope())
            {
                command.Connection = scope.Connection;
                command.ExecuteNonQuery();
            }
        }
    }
}
