/*
 * Static data-access methods for users, groups and object permissions. Most of them build a
 * SqlCommand for a named stored procedure, attach typed parameters and run it on the connection of
 * a ConnectionScope, or of a TransactionAndConnectionScope where several steps or a delete must
 * succeed together. Reads map reader columns by position into UserInfo, GroupInfo and permission
 * objects, turning DBNull into null, and writes turn null values back into DBNull. UserExist and
 * IsAnyPermAssignedToObject query through a RentaZoServerDtx context with LINQ instead of a
 * command. No static fields are kept, so each call builds its own command and its own scope,
 * connection or context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using RentaZo.Networking.Common.Security;
using System.Transactions;
using RentaZo.Security;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common;
using System.Security;
using RentaZo.Security.Server;
using RentaZo.Networking.Common.Exceptions;
using System.Linq;



namespace RentaZo.Networking.DAL
{
    /// <summary> Permission and Security Data Access Layer </summary>
    public static class SecurityDAL
    {
        /// <summary>
        /// Reads every user row returned by dbo.ListUsers into a new UserInfoCollection, in the
        /// order the procedure returns them; an empty result gives an empty collection, not null.
        /// </summary>
        public static UserInfoCollection ListUsers()
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "dbo.ListUsers";
            // With CommandType.StoredProcedure the CommandText is the procedure name, and
            // parameters, where present, are matched by name rather than by position.
            cmd.CommandType = CommandType.StoredProcedure;

            // The command gets the scope's connection inside the using block, so the reader has to
            // be read to the end before the scope is disposed; the collection is therefore filled
            // completely before it is returned.
            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;

                SqlDataReader rs = cmd.ExecuteReader();

                UserInfo user;
                UserInfoCollection users = new UserInfoCollection();

                while (rs.Read())
                {
                    // Columns are read by ordinal. Column 0 is the SID Guid, and columns 1 to 3
                    // must be non-null because GetString and GetBoolean throw on DBNull. Columns 4
                    // to 8 are optional strings that become null. If the procedure's column order
                    // changes, this mapping breaks even when the types still happen to match.
                    user = new UserInfo(new Sid(rs.GetGuid(0)), rs.GetString(1), rs.GetString(2), rs.GetBoolean(3),
                        rs.IsDBNull(4) ? null : rs.GetString(4),
                        rs.IsDBNull(5) ? null : rs.GetString(5),
                        rs.IsDBNull(6) ? null : rs.GetString(6),
                        rs.IsDBNull(7) ? null : rs.GetString(7),
                        rs.IsDBNull(8) ? null : rs.GetString(8));
                    users.Add(user);
                }

                // Closes the reader before the scope ends, so the connection has no open reader
                // when it is disposed.
                rs.Close();

                return users;
            }
        }

        /// <summary>
        /// Inserts one user row. Sid, user name, password hash, disabled flag and full name are
        /// passed exactly as they are on the UserInfo, while the four contact fields are sent as
        /// DBNull when null.
        /// </summary>
        public static void NewUser(UserInfo user)
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "dbo.NewUser";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@SID", SqlDbType.UniqueIdentifier).Value = user.Sid.GetGuid();
            // The sizes given here are the parameter lengths sent to the server: 100 for the name,
            // 50 for the hash, and 255, 1000 and 50 for the later fields. SqlClient cuts a longer
            // string to that size when it sends it.
            cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 100).Value = user.UserName;
            cmd.Parameters.Add("@PasswordHash", SqlDbType.NVarChar, 50).Value = user.PasswordHash;
            cmd.Parameters.Add("@Disabled", SqlDbType.Bit).Value = user.Disabled;
            cmd.Parameters.Add("@FullName", SqlDbType.NVarChar, 255).Value = user.FullName;
            cmd.Parameters.Add("@Address", SqlDbType.NVarChar, 1000).IsNullable = true;   // null is allowed
            // The cast to object lets the conditional mix a string with DBNull.Value. Leaving
            // Value as a plain null would make the procedure treat the parameter as not supplied,
            // rather than receiving SQL NULL.
            cmd.Parameters["@Address"].Value = user.Address != null ? (object)user.Address : DBNull.Value;
            cmd.Parameters.Add("@Email", SqlDbType.NVarChar, 255).IsNullable = true;           // null is allowed
            cmd.Parameters["@Email"].Value = user.EmailAddress != null ? (object)user.EmailAddress : DBNull.Value;
            cmd.Parameters.Add("@MobilePhoneNumber", SqlDbType.VarChar, 50);           // null is allowed
            cmd.Parameters["@MobilePhoneNumber"].Value = user.MobilePhoneNumber != null ? (object)user.MobilePhoneNumber : DBNull.Value;
            cmd.Parameters.Add("@PhoneNumber", SqlDbType.VarChar, 50);           // null is allowed
            cmd.Parameters["@PhoneNumber"].Value = user.PhoneNumber != null ? (object)user.PhoneNumber : DBNull.Value;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                // An error raised by the procedure surfaces as a SqlException from
                // ExecuteNonQuery. No row count is checked for the insert.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Overwrites the stored fields of the user whose SID matches. The user name is not sent,
        /// so this method can't rename a user.
        /// </summary>
        public static void UpdateUser(UserInfo user)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.UpdateUser";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@SID", SqlDbType.UniqueIdentifier, 0).Value = user.Sid.GetGuid();
            // No size is given for @PasswordHash, so SqlClient infers the length from the string
            // value.
            cmd.Parameters.Add("@PasswordHash", SqlDbType.NVarChar).Value = user.PasswordHash;
            cmd.Parameters.Add("@Disabled", SqlDbType.Bit).Value = user.Disabled;
            cmd.Parameters.Add("@FullName", SqlDbType.NVarChar, 255).Value = user.FullName;
            cmd.Parameters.Add("@Address", SqlDbType.NVarChar, 1000).IsNullable = true;   // null is allowed
            cmd.Parameters["@Address"].Value = user.Address != null ? (Object)user.Address : DBNull.Value;
            cmd.Parameters.Add("@Email", SqlDbType.NVarChar, 255).IsNullable = true;           // null is allowed
            cmd.Parameters["@Email"].Value = user.EmailAddress != null ? (Object)user.EmailAddress : DBNull.Value;
            cmd.Parameters.Add("@MobilePhoneNumber", SqlDbType.VarChar, 50).IsNullable = true;           // null is allowed
            cmd.Parameters["@MobilePhoneNumber"].Value = user.MobilePhoneNumber != null ? (object)user.MobilePhoneNumber : DBNull.Value;
            cmd.Parameters.Add("@PhoneNumber", SqlDbType.VarChar, 50).IsNullable = true;           // null is allowed
            cmd.Parameters["@PhoneNumber"].Value = user.PhoneNumber != null ? (object)user.PhoneNumber : DBNull.Value;


            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                // Zero affected rows means no row matched the SID. In that case control goes to
                // SqlHelper.ThrowRecordDeletedException instead of the method returning quietly.
                if (cmd.ExecuteNonQuery() == 0)
                {
                    SqlHelper.ThrowRecordDeletedException();
                }
            }
        }

        /// <summary>
        /// Deletes a user inside a TransactionAndConnectionScope.
        /// </summary>
        public static void DeleteUser(Sid userSID)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.DeleteUser";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@SID", SqlDbType.UniqueIdentifier).Value = userSID.GetGuid();

            using (TransactionAndConnectionScope cs = new TransactionAndConnectionScope())
            {
                cmd.Connection = cs.Connection;
                // CompleteTran is reached only when the procedure reports at least one affected
                // row. With zero rows, SqlHelper.ThrowRecordDeletedException is called first, and
                // any exception skips CompleteTran.
                if (cmd.ExecuteNonQuery() == 0)
                {
                    SqlHelper.ThrowRecordDeletedException();
                }
                cs.CompleteTran();
            }
        }

        public static UserInfo GetUserByName(string userName)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.GetUserByName";
            cmd.CommandType = CommandType.StoredProcedure;
            // No type is given, so the parameter type is inferred from the string value.
            cmd.Parameters.Add(new SqlParameter("@UserName", userName));

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;

                SqlDataReader rs = cmd.ExecuteReader();

                UserInfo user = null;

                // Only the first row is examined. It is accepted only if its name equals the
                // argument under an invariant-culture, case-insensitive comparison: asking for
                // "ABC" accepts a row named "abc". If the first row has any other name, the result
                // is null even when later rows would match.
                if (rs.Read() && rs.GetString(1).Equals(userName, StringComparison.InvariantCultureIgnoreCase))
                {
                    user = new UserInfo(new Sid(rs.GetGuid(0)), rs.GetString(1), rs.GetString(2), rs.GetBoolean(3),
                        rs.IsDBNull(4) ? null : rs.GetString(4),
                        rs.IsDBNull(5) ? null : rs.GetString(5),
                        rs.IsDBNull(6) ? null : rs.GetString(6),
                        rs.IsDBNull(7) ? null : rs.GetString(7),
                        rs.IsDBNull(8) ? null : rs.GetString(8));
                }

                rs.Close();

                // The result is null when there is no row or when the name check fails.
                return user;
            }
        }

        public static UserInfo GetUser(Sid userSid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.GetUser";
            cmd.CommandType = CommandType.StoredProcedure;
            // The parameter type is inferred from the runtime type of userSid.Guid, because no
            // SqlDbType is given here, unlike the other SID parameters.
            cmd.Parameters.Add(new SqlParameter("@SID", userSid.Guid));

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;

                SqlDataReader rs = cmd.ExecuteReader();

                UserInfo user = null;

                // Only the first row is mapped. A SID that is not found yields null rather than an
                // exception.
                if (rs.Read())
                {
                    user = new UserInfo(new Sid(rs.GetGuid(0)), rs.GetString(1), rs.GetString(2), rs.GetBoolean(3),
                        rs.IsDBNull(4) ? null : rs.GetString(4),
                        rs.IsDBNull(5) ? null : rs.GetString(5),
                        rs.IsDBNull(6) ? null : rs.GetString(6),
                        rs.IsDBNull(7) ? null : rs.GetString(7),
                        rs.IsDBNull(8) ? null : rs.GetString(8));
                }

                rs.Close();


                return user;
            }
        }

        /// <summary>
        /// Only the user SID is sent. Which memberships count as global, and so get removed, is
        /// decided by the procedure.
        /// </summary>
        public static void RemoveUserFromAllGlobalGroups(Sid userSID)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.RemoveUserFromAllGlobalGroups";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@userSID", SqlDbType.UniqueIdentifier).Value = userSID.GetGuid();

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// No row count is checked, so an existing membership or an unknown SID is left to the
        /// procedure's own handling.
        /// </summary>
        public static void AddUserToGroup(Sid userSID, Sid groupSID)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.AddUserToGroup";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@userSID", SqlDbType.UniqueIdentifier).Value = userSID.GetGuid();
            cmd.Parameters.Add("@groupSID", SqlDbType.UniqueIdentifier).Value = groupSID.GetGuid();

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.ExecuteNonQuery();
            }
        }

        public static GroupInfoCollection ListGroupsOfUser(Sid userSID, Guid? serverProjectGuid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListGroupsOfUser";
            cmd.CommandType = CommandType.StoredProcedure;
            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;

                cmd.Parameters.Add("@userSID", SqlDbType.UniqueIdentifier).Value = userSID.GetGuid();
                // A null serverProjectGuid is sent as SQL NULL. How NULL narrows the list is up to
                // the procedure.
                cmd.Parameters.Add("@serverProjectGuid", SqlDbType.UniqueIdentifier).Value = serverProjectGuid != null ? (Object)serverProjectGuid.Value : (Object)DBNull.Value;

                SqlDataReader rs = cmd.ExecuteReader();

                GroupInfoCollection groups = new GroupInfoCollection();
                while (rs.Read())
                {
                    // Group row layout: 0 is the SID, 1 the name, 2 an optional description, 3 a
                    // boolean, 4 an optional project Guid and 5 a boolean. ListGroups and GetGroup
                    // read the same positions, so all three must stay in step with their
                    // procedures.
                    GroupInfo group = new GroupInfo(new Sid(rs.GetGuid(0)), rs.GetString(1), rs.IsDBNull(2) ? null : rs.GetString(2), rs.GetBoolean(3),
                        rs.IsDBNull(4) ? (Guid?)null : rs.GetGuid(4), rs.GetBoolean(5));
                    groups.Add(group);
                }
                rs.Close();

                return groups;
            }
        }


        /// <summary> Rosszul hasznalta a rentazo.NET1 miatt, ez nem ignore-olja a serverSide-ban a DTX-et </summary>
        public static bool UserExist(Guid userGuid, bool ignoreDisabled)
        {
            // !!! Ez bizony nem ignorálja a DTX-et!!!
            using (RentaZoServerDtx serverDtx = RentaZoServerDtx.CreateForSelect())
            {
                // When ignoreDisabled is true, only a user whose Disabled flag is false counts;
                // otherwise any row with the SID counts. Any runs the query immediately, so the
                // answer exists before the using block disposes the context.
                if (ignoreDisabled)
                {
                    return serverDtx.Users.Any(u => u.SID == userGuid && !u.Disabled);
                }
                else
                {
                    return serverDtx.Users.Any(u => u.SID == userGuid);
                }
            }
        }
        /// <summary>
        /// Runs RemoveUserFromAllGlobalGroups and then AddUserToGroup for fixed SIDs on one
        /// connection inside an ambient TransactionScope. Both calls therefore belong to one
        /// transaction, which is kept only if ts.Complete() is reached.
        /// </summary>
        public static void Test()
        {
            Sid user1 = new Sid("f0000000-0000-0000-0000-000000000000");
            Sid group1 = new Sid("01000000-0000-0000-0000-000000000000");
            Sid group2 = new Sid("02000000-0000-0000-0000-000000000000");

            using (TransactionScope ts = new TransactionScope())
            {
                SqlCommand cmd = new SqlCommand();
                cmd = new SqlCommand();
                cmd.CommandText = "dbo.RemoveUserFromAllGlobalGroups";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@userSID", SqlDbType.UniqueIdentifier).Value = user1.GetGuid();

                // This uses a raw SqlConnection built from ServerConfig's connection string
                // instead of a ConnectionScope. Because it is opened inside the TransactionScope,
                // it enlists in that transaction when it opens.
                using (SqlConnection connection = new SqlConnection(ServerConfig.Instance.SQLConnectionString))
                {
                    connection.Open();
                    cmd.Connection = connection;
                    cmd.ExecuteNonQuery();

                    // A new command is built for the second procedure, but it is bound to the same
                    // open connection, so it runs in the same transaction.
                    cmd = new SqlCommand();
                    cmd.CommandText = "dbo.AddUserToGroup";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@userSID", SqlDbType.UniqueIdentifier).Value = user1.GetGuid();
                    cmd.Parameters.Add("@groupSID", SqlDbType.UniqueIdentifier).Value = group1.GetGuid();

                    cmd.Connection = connection;
                    cmd.ExecuteNonQuery();

                    // Complete is called while the connection is still open, and disposing ts
                    // afterwards commits. An exception thrown before this line makes the dispose
                    // roll back both calls.
                    ts.Complete();
                }
            }
        }

        /// <summary>
        /// Inserts a group row with its description, disabled flag, optional project and built-in
        /// flag.
        /// </summary>
        public static void NewGroup(GroupInfo group)
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "dbo.NewGroup";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@SID", SqlDbType.UniqueIdentifier).Value = group.Sid.GetGuid();
            cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 100).Value = group.Name;
            cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 255).IsNullable = true;   // null is allowed
            cmd.Parameters["@Description"].Value = group.Description != null ? (object)group.Description : DBNull.Value;
            cmd.Parameters.Add("@Disabled", SqlDbType.Bit).Value = group.Disabled;
            cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier).IsNullable = true;
            // A non-null project is boxed and sent as its Guid value, while a null project is sent
            // as SQL NULL.
            cmd.Parameters["@ServerProjectGuid"].Value = group.ServerProjectGuid == null ? DBNull.Value : (Object)group.ServerProjectGuid;
            cmd.Parameters.Add("@IsBuiltIn", SqlDbType.Bit).Value = group.IsBuiltIn;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Unlike UpdateUser, this sends the name as well, so a group can be renamed here.
        /// </summary>
        public static void UpdateGroup(GroupInfo group)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.UpdateGroup";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@SID", SqlDbType.UniqueIdentifier).Value = group.Sid.GetGuid();
            cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 100).Value = group.Name;
            cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 255).IsNullable = true;   // null is allowed
            cmd.Parameters["@Description"].Value = group.Description != null ? (object)group.Description : DBNull.Value;
            cmd.Parameters.Add("@Disabled", SqlDbType.Bit).Value = group.Disabled;
            cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier).IsNullable = true;
            cmd.Parameters["@ServerProjectGuid"].Value = group.ServerProjectGuid == null ? DBNull.Value : (Object)group.ServerProjectGuid;
            cmd.Parameters.Add("@IsBuiltIn", SqlDbType.Bit).Value = group.IsBuiltIn;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                // Zero affected rows means no group has this SID, and control goes to
                // SqlHelper.ThrowRecordDeletedException.
                if (cmd.ExecuteNonQuery() == 0)
                {
                    SqlHelper.ThrowRecordDeletedException();
                }
            }
        }

        public static GroupInfoCollection ListGroups(Guid? serverProjectGuid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListGroups";
            cmd.CommandType = CommandType.StoredProcedure;
            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                // A null project Guid is sent as SQL NULL. The row mapping below is identical to
                // ListGroupsOfUser.
                cmd.Parameters.Add("@serverProjectGuid", SqlDbType.UniqueIdentifier).Value = (serverProjectGuid == null ? (Object)DBNull.Value : serverProjectGuid.Value);

                SqlDataReader rs = cmd.ExecuteReader();

                GroupInfoCollection groups = new GroupInfoCollection();
                while (rs.Read())
                {
                    GroupInfo group = new GroupInfo(new Sid(rs.GetGuid(0)), rs.GetString(1), rs.IsDBNull(2) ? null : rs.GetString(2), rs.GetBoolean(3),
                        rs.IsDBNull(4) ? (Guid?)null : rs.GetGuid(4), rs.GetBoolean(5));
                    groups.Add(group);
                }
                rs.Close();

                return groups;
            }
        }

        public static GroupInfo GetGroup(Sid groupSid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.GetGroup";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@SID", SqlDbType.UniqueIdentifier).Value = groupSid.GetGuid();
            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;

                SqlDataReader rs = cmd.ExecuteReader();

                GroupInfo group = null;
                // Only the first row is mapped, and null is returned when no group has the SID.
                if (rs.Read())
                {
                    group = new GroupInfo(new Sid(rs.GetGuid(0)), rs.GetString(1), rs.IsDBNull(2) ? null : rs.GetString(2), rs.GetBoolean(3),
                        rs.IsDBNull(4) ? (Guid?)null : rs.GetGuid(4), rs.GetBoolean(5));
                }
                rs.Close();

                return group;
            }
        }

        public static void DeleteGroup(Sid groupSID)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.DeleteGroup";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@SID", SqlDbType.UniqueIdentifier).Value = groupSID.GetGuid();

            // The delete runs in a TransactionAndConnectionScope, and CompleteTran is reached once
            // the procedure returns without error, whatever number of rows it affected.
            using (TransactionAndConnectionScope cs = new TransactionAndConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.ExecuteNonQuery();
                cs.CompleteTran();
            }
        }
        public static void RemoveAllUsersFromGroup(Sid groupSID)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.RemoveAllUsersFromGroup";
            cmd.CommandType = CommandType.StoredProcedure;
            // Only the group SID is sent, and the affected row count is not examined.
            cmd.Parameters.Add("@groupSID", SqlDbType.UniqueIdentifier).Value = groupSID.GetGuid();

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Reads the members of one group with the same nine-column layout as ListUsers.
        /// </summary>
        public static UserInfoCollection ListUsersOfGroup(Sid groupSID)
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "dbo.ListUsersOfGroup";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.Parameters.Add("@groupSID", SqlDbType.UniqueIdentifier).Value = groupSID.GetGuid();

                SqlDataReader rs = cmd.ExecuteReader();

                UserInfo user;
                UserInfoCollection users = new UserInfoCollection();

                while (rs.Read())
                {
                    // Here column 2 may be DBNull and becomes null, whereas ListUsers reads it
                    // with GetString and so requires a value there.
                    user = new UserInfo(new Sid(rs.GetGuid(0)), rs.GetString(1),
                        rs.IsDBNull(2) ? null : rs.GetString(2),
                        rs.GetBoolean(3),
                        rs.IsDBNull(4) ? null : rs.GetString(4),
                        rs.IsDBNull(5) ? null : rs.GetString(5),
                        rs.IsDBNull(6) ? null : rs.GetString(6),
                        rs.IsDBNull(7) ? null : rs.GetString(7),
                        rs.IsDBNull(8) ? null : rs.GetString(8));

                    users.Add(user);
                }

                rs.Close();

                return users;
            }
        }

        /// <summary>
        /// Takes a user sid, and group sids and gives back a list of sids of the specified groups that the user is also a member of.
        /// </summary>
        public static List<Sid> ListGroupSidsOfUser(Sid userSid, Sid groupSid1, Sid? groupSid2, Sid? groupSid3)
        {
            // The procedure returns those of the given groups that the user belongs to; the work
            // of matching is done in SQL, not in this method.
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.CheckGroupSidsOfUser";
            cmd.CommandType = CommandType.StoredProcedure;
            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;

                cmd.Parameters.Add("@userSid", SqlDbType.UniqueIdentifier).Value = userSid.GetGuid();

                cmd.Parameters.Add("@groupSid1", SqlDbType.UniqueIdentifier).Value = groupSid1.GetGuid();
                // Each optional group SID is added only when it has a value. An omitted parameter
                // falls back to the default declared by the procedure, and the call fails if the
                // procedure declares none.
                if (groupSid2 != null)
                {
                    cmd.Parameters.Add("@groupSid2", SqlDbType.UniqueIdentifier).Value = groupSid2.Value.GetGuid();
                }
                if (groupSid3 != null)
                {
                    cmd.Parameters.Add("@groupSid3", SqlDbType.UniqueIdentifier).Value = groupSid3.Value.GetGuid();
                }
                SqlDataReader rs = cmd.ExecuteReader();

                List<Sid> groupSids = new List<Sid>();
                while (rs.Read())
                {
                    // Each row holds one group SID in column 0. The list keeps the procedure's row
                    // order, and duplicates are not removed here.
                    groupSids.Add(new Sid(rs.GetGuid(0)));
                }
                rs.Close();

                return groupSids;
            }
        }


        /// <summary> Adott alhálóban a joggal rendelkező subjectek ( userek, csoportok ). 
        /// A lekérdezésben szerepelnek azok is, akik alapból " benne vannak " ebben a hálóban. </summary>
        public static ObjectPermissionDetailsCollection ListObjectPermissionsDetails(Guid objectGuid, PCREnum pcrEnum)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListObjectPermissionsDetails";
            cmd.CommandType = CommandType.StoredProcedure;

            SqlParameter parameter = cmd.Parameters.Add("@ObjectGuid", SqlDbType.UniqueIdentifier);
            parameter.Value = objectGuid;
            // @ServerProjectGuid is always sent as SQL NULL, because this method takes no project
            // argument.
            parameter = cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
            parameter.IsNullable = true;
            parameter.Value = DBNull.Value;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;

                SqlDataReader rs = cmd.ExecuteReader();

                ObjectPermissionDetailsCollection permissions = new ObjectPermissionDetailsCollection();

                while (rs.Read())
                {
                    // The first constructor argument is always 0. Column 3 is cast straight to
                    // UserOrGroup, column 4 is read as an int permission id, and column 5 is an
                    // optional expiry. The pcrEnum argument is stamped unchanged on every entry.
                    ObjectPermissionDetails permission = new ObjectPermissionDetails(0, new Sid(rs.GetGuid(0)), rs.GetString(1), rs.IsDBNull(2) ? null : rs.GetString(2),
                        (UserOrGroup)rs.GetInt32(3), rs.GetInt32(4), rs.IsDBNull(5) ? (DateTime?)null : rs.GetDateTime(5), pcrEnum);
                    permissions.Add(permission);
                }
                rs.Close();

                return permissions;
            }
        }
        public static UserAndGroupBaseInfoCollection ListUserAndGlobalGroupBases()
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "dbo.ListUserAndGlobalGroupBases";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                SqlDataReader rs = cmd.ExecuteReader();

                UserAndGroupBaseInfo userAndGroup;
                UserAndGroupBaseInfoCollection users = new UserAndGroupBaseInfoCollection();

                while (rs.Read())
                {

                    // Users and global groups come back in one result set. Column 3, an integer,
                    // is cast to UserOrGroup to tell them apart, and column 4 is a boolean.
                    userAndGroup = new UserAndGroupBaseInfo(new Sid(rs.GetGuid(0)), rs.GetString(1),
                        rs.IsDBNull(2) ? null : rs.GetString(2),
                    (UserOrGroup)rs.GetInt32(3), rs.GetBoolean(4));
                    users.Add(userAndGroup);
                }
                rs.Close();

                return users;
            }
        }

        /// <summary> Új jogosultságok beállítása objektumhoz. Régi jogok felülírása! </summary>
        public static void UpdateObjectPermissions(Guid objectGuid, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissions)
        {
            // Replaces an object's permissions in one transaction: the delete runs first, then
            // dbo.NewPermission runs once per entry on the same command.
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.DeleteObjectPermissions";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@ObjectGuid", SqlDbType.UniqueIdentifier).Value = objectGuid;
            SqlParameter parameter = cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
            parameter.IsNullable = true;
            // A null project Guid is sent as SQL NULL, both for the delete and for every insert
            // that follows.
            parameter.Value = (serverProjectGuid == null ? (Object)DBNull.Value : serverProjectGuid.Value);

            using (TransactionAndConnectionScope cs = new TransactionAndConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.ExecuteNonQuery();

                // The command is reused, so @ObjectGuid and @ServerProjectGuid, set for the
                // delete, stay attached and are sent with every NewPermission call. Only the three
                // parameters added here change from entry to entry.
                cmd.CommandText = "dbo.NewPermission";
                SqlParameter paramSid = cmd.Parameters.Add("@Sid", SqlDbType.UniqueIdentifier);
                SqlParameter paramPermissionId = cmd.Parameters.Add("@PermissionId", SqlDbType.Int);
                SqlParameter paramExpirationDate = cmd.Parameters.Add("@ExpirationDate", SqlDbType.DateTime);
                // An empty collection leaves the object with no permissions after the delete. A
                // null ExpirationDate is written as SQL NULL.
                foreach (ObjectPermissionDetails permission in permissions)
                {
                    paramSid.Value = permission.Sid.GetGuid();
                    paramPermissionId.Value = permission.PermissionId;
                    paramExpirationDate.Value = permission.ExpirationDate.HasValue ? (Object)permission.ExpirationDate.Value : DBNull.Value;
                    cmd.ExecuteNonQuery();
                }

                // CompleteTran runs only after the delete and every insert have succeeded. An
                // exception from any insert skips it.
                cs.CompleteTran();
            }
        }

        /// <summary> Objektum valamennyi jogosultsagának torlése </summary>
        public static void DeleteObjectPermissions(Guid objectGuid, Guid? serverProjectGuid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            cmd.CommandText = "dbo.DeleteObjectPermissions";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@ObjectGuid", SqlDbType.UniqueIdentifier).Value = objectGuid;
            SqlParameter parameter = cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
            parameter.IsNullable = true;
            // A null project Guid is sent as SQL NULL. The command is the same as the first step
            // of UpdateObjectPermissions, but nothing is inserted afterwards.
            parameter.Value = serverProjectGuid != null ? (Object)serverProjectGuid.Value : DBNull.Value;

            using (TransactionAndConnectionScope cs = new TransactionAndConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.ExecuteNonQuery();
                cs.CompleteTran();
            }
        }

        /// <summary> Megadott felhasználó összes jogosultsága (csoportokban kapottakat levezetve) </summary>
        public static PermissionList ListDerivedPermissionsOfUser(Guid userSid, Guid? ServerProjectGuid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListDerivedPermissionsOfUser";
            cmd.CommandType = CommandType.StoredProcedure;

            SqlParameter parameter = cmd.Parameters.Add("@userSid", SqlDbType.UniqueIdentifier);
            // The raw Guid is sent here, not a Sid, and a null ServerProjectGuid is sent as SQL
            // NULL.
            parameter.Value = userSid;
            parameter = cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
            parameter.IsNullable = true;
            parameter.Value = ServerProjectGuid != null ? (Object)ServerProjectGuid.Value : DBNull.Value;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                SqlDataReader rs = cmd.ExecuteReader();


                // lastObjectGuid starts as a fresh random Guid, so the first row's object Guid
                // differs from it and the first row always creates an entry.
                Guid lastObjectGuid = Guid.NewGuid();
                DateTime? lastExpirationDate = null;

                DateTime? expirationDate = null;
                Guid objectGuid;

                PermissionList permissions = new PermissionList();
                RentaZo.Security.Permission permission;
                // Rows for one object must arrive one after another, which depends on the
                // procedure's ordering. A later row for an object that has already been passed
                // would add a second entry for it.
                while (rs.Read())
                {
                    objectGuid = rs.GetGuid(0); // 1. oszlop
                    expirationDate = rs.IsDBNull(2) ? (DateTime?)null : rs.GetDateTime(2);

                    // A new object Guid adds an entry with this row's permission id from column 1
                    // and its expiry from column 2. Later rows for the same object never change
                    // the permission id, only the expiry.
                    if (lastObjectGuid != objectGuid)
                    {
                        permission = new RentaZo.Security.Permission(objectGuid, rs.GetInt32(1), expirationDate);
                        permissions.Add(permission);
                    }
                    else if ((expirationDate == null && lastExpirationDate != null) ||
                        (expirationDate != null && lastExpirationDate != null && expirationDate > lastExpirationDate))
                    {
                        // The kept expiry is widened when the new row never expires but the kept
                        // one does, or when both expire and the new one is later. Example: rows
                        // (A,3,d1) then (A,2,d2), with d2 after d1, keep one entry for A with
                        // permission 3 and expiry d2. A following row (A,1,null) sets the expiry
                        // to null, and after that no row changes it.
                        permissions[permissions.Count - 1].ExpirationDate = expirationDate;
                    }

                    // The expiry is taken from the stored entry, so the next row is compared with
                    // the best expiry kept so far for this object.
                    lastObjectGuid = objectGuid;
                    lastExpirationDate = permissions[permissions.Count - 1].ExpirationDate;
                }
                rs.Close();

                return permissions;
            }
        }

        /// <summary> Felhasználó jogosultságai </summary>
        /// <param name="userSid">Felhasználó</param>
        /// <param name="serverProjectGuid">null esetén csak a global jogok</param>
        /// <param name="projectPermission">Amennyiben a serverProjectGuid == null, ez null lesz</param>
        public static void ListPermissionsOfUserAndOfObject(Guid userSid, Guid? serverProjectGuid, Guid objectGuid,
            out UserObjectPermission globalPermission, out UserObjectPermission projectPermission)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListPermissionsOfUserAndOfObject";
            cmd.CommandType = CommandType.StoredProcedure;

            SqlParameter parameter = cmd.Parameters.Add("@userSid", SqlDbType.UniqueIdentifier);
            parameter.Value = userSid;
            parameter = cmd.Parameters.Add("@ServerProjectGuid", SqlDbType.UniqueIdentifier);
            parameter.IsNullable = true;
            parameter.Value = serverProjectGuid != null ? (Object)serverProjectGuid.Value : DBNull.Value;
            parameter = cmd.Parameters.Add("@objectGuid", SqlDbType.UniqueIdentifier);
            parameter.Value = objectGuid;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;

                SqlDataReader rs = cmd.ExecuteReader();

                // Both out values start as null and stay null when no row of their kind comes
                // back. So projectPermission is also null when only global rows are returned.
                globalPermission = null;
                projectPermission = null;
                while (rs.Read())
                {
                    int permId = rs.GetInt32(0);
                    DateTime? expirationDate = rs.IsDBNull(1) ? (DateTime?)null : rs.GetDateTime(1);
                    // The serverProjectGuid argument is reused to hold this row's project Guid
                    // from column 2. Its original value was already copied into the command
                    // parameter, so the query is not affected.
                    serverProjectGuid = rs.IsDBNull(2) ? (Guid?)null : rs.GetGuid(2);

                    // A NULL project marks a global row. Any other value is treated as the project
                    // row, whichever project it names.
                    if (serverProjectGuid == null)
                    {
                        // Global perm
                        if (globalPermission == null || globalPermission.Permission < permId ||
                            (globalPermission.Permission == permId &&
                            (globalPermission.ExpirationDate != null && (expirationDate == null || globalPermission.ExpirationDate < expirationDate))))
                        {
                            // Selection rule: keep the highest permission id, and on a tie prefer
                            // the row that never expires, otherwise the later expiry. Example:
                            // global rows (2,d1), (3,d1), (3,null), (3,d2) give (2,d1), then
                            // (3,d1), then (3,null). The row (3,d2) is then ignored because the
                            // kept entry no longer expires.
                            globalPermission = new UserObjectPermission(permId, expirationDate);
                        }
                    }
                    else
                    {
                        // Project perm
                        if (projectPermission == null || projectPermission.Permission < permId ||
                            (projectPermission.Permission == permId &&
                            (projectPermission.ExpirationDate != null && (expirationDate == null || projectPermission.ExpirationDate < expirationDate))))
                        {
                            // The same selection rule as the global branch, applied to the project
                            // entry.
                            projectPermission = new UserObjectPermission(permId, expirationDate);
                        }
                    }
                }
                rs.Close();
            }
        }

        /// <summary> Remove all expired permissions from the DB </summary>
        public static void RemoveExpiredPermissions()
        {
            SqlCommand cmd = new SqlCommand();
            cmd = new SqlCommand();
            // No time value is sent from here, so the cutoff for what counts as expired is taken
            // entirely inside the procedure.
            cmd.CommandText = "dbo.RemoveExpiredPermissions";
            cmd.CommandType = CommandType.StoredProcedure;

            using (ConnectionScope cs = new ConnectionScope())
            {
                cmd.Connection = cs.Connection;
                cmd.ExecuteNonQuery();
            }
        }

        public static bool IsAnyPermAssignedToObject(Guid objectGuid)
        {
            using (RentaZoServerDtx serverDtx = RentaZoServerDtx.CreateForSelect())
            {
                // Any stops at the first permission row with this object Guid, whatever subject or
                // project it belongs to. It runs before the using block disposes the context.
                return serverDtx.Permissions.Any(p => p.ObjectGuid == objectGuid);
            }
        }
    }
}
