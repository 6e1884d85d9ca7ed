using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace RentaZo.Networking.DAL
{
	#region TranslationMemoryDAL Class
	/// <summary>
	/// Handles serverside Translation memory connectivity issues.
	/// </summary>
	public static class TranslationMemoryDAL
    {
        /// <summary>
        /// Retrieves the list of registered TM-s from the database
        /// </summary>
        public static List<Guid> ListRegistered()
        {
            // Empty when no memories are registered, never null.
            List<Guid> result = new List<Guid>();

            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.ListTranslationMemories";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;
                // The reader must be closed before the scope ends, because the connection cannot
                // run another command while a reader is open on it.
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                    result.Add(dr.GetGuid(0));

                dr.Close();
            }

            return result;
        }

        /// <summary>
        /// Stores new TM-s and removes old onces in DB
        /// </summary>
        public static void StoreRegistered(List<Guid> newlyRegisteredTMs, List<Guid> tmsToUnregister)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // One command and parameter are reused for every call; only CommandText and the value
            // change per loop.
            SqlParameter guidParam = cmd.Parameters.Add("@Guid", System.Data.SqlDbType.UniqueIdentifier);


            // Inserts and deletes share one transaction, so a failure in either loop leaves the
            // stored list unchanged.
            using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope())
            {
                cmd.Connection = scope.Connection;
                // register new
                cmd.CommandText = "dbo.NewTranslationMemory";
                // Both lists must be non-null; an empty list simply runs no command.
                foreach (Guid tmGuid in newlyRegisteredTMs)
                {
                    guidParam.Value = tmGuid;
                    cmd.ExecuteNonQuery();
                }

                // unregister old
                cmd.CommandText = "dbo.DeleteTranslationMemory";
                foreach (Guid tmGuid in tmsToUnregister)
                {
                    guidParam.Value = tmGuid;
                    cmd.ExecuteNonQuery();
                }

                // Only reached when every command succeeded; leaving the scope without it does not
                // commit.
                scope.CompleteTran();
            }
        }
        /// <summary>
        /// Is the TM used in unclosed serverproject?
        /// </summary>
        /// <param name="guid">TM guid</param>
        /// <returns>True if the TM is used in an unclosed server project.</returns>
        public static bool IsTMUsedInServerProject(Guid guid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "dbo.IsTMUsedInServerProject";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add("@Guid", System.Data.SqlDbType.UniqueIdentifier).Value = guid;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;
                // The cast assumes the procedure returns a non-null int; a null or another numeric
                // type throws.
                return ((int)cmd.ExecuteScalar() > 0);
            }
        }
        /// <summary>
        /// Is the TM used in an archived serverproject?
        /// </summary>
        /// <param name="guid">TM guid</param>
        /// <returns>True if the TM is used in an archived server project.</returns>
        public static bool IsTMUsedInArchiveServerProject(Guid guid)
        {
            SqlCommand cmd = new SqlCommand();
            // This method calls the "Closed" procedure, which it treats as the archived check.
            cmd.CommandText = "dbo.IsTMUsedInClosedServerProject";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add("@Guid", System.Data.SqlDbType.UniqueIdentifier).Value = guid;

            using (ConnectionScope scope = new ConnectionScope())
            {
                cmd.Connection = scope.Connection;
                return ((int)cmd.ExecuteScalar() > 0);
            }

        }
    }
	#endregion
}
