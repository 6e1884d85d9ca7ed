using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using RentaZo.Networking.Common.HandoffHub;

namespace RentaZo.Networking.DAL
{
	/// <summary>
	/// This static class is used to handle the dat access routines for the termbases.
	/// </summary>
	public static partial class TermbaseDAL
	{
		/// <summary>
		/// Obtains the list of registered termbases.
		/// </summary>
		/// <returns>A list of the registered termbases. An empty list means that no termbase was registered.</returns>
		public static List<Guid> ListRegistered()
		{
			List<Guid> result = new List<Guid>();

			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "dbo.ListTermbases";
			cmd.CommandType = CommandType.StoredProcedure;

			using (ConnectionScope connScope = new ConnectionScope())
			{
				cmd.Connection = connScope.Connection;

				// Column 0 of each row is read as a guid. When the procedure returns no rows, the
				// result is an empty list.
				SqlDataReader reader = cmd.ExecuteReader();

				while (reader.Read())
					result.Add(reader.GetGuid(0));

				reader.Close();
			}

			return result;
		}

		/// <summary>
		/// Registers the new termbases and unregisters the removed ones.
		/// </summary>
		/// <param name="newlyRegisteredTBs">The termbases to register.</param>
		/// <param name="tbsToUnregister">The termbases to unregister.</param>
		public static void StoreRegistered(List<Guid> newlyRegisteredTBs, List<Guid> tbsToUnregister)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandType = CommandType.StoredProcedure;
			// One command and one parameter serve every call. Only the procedure name and the
			// parameter value change between calls.
			SqlParameter paramGuid = cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier);

			using (TransactionAndConnectionScope connScope = new TransactionAndConnectionScope())
			{
				cmd.Connection = connScope.Connection;

				cmd.CommandText = "dbo.NewTermbase";
				// Every registration runs before any unregistration, so a guid that appears in
				// both lists is passed to DeleteTermbase last.
				foreach (Guid newGuid in newlyRegisteredTBs)
				{
					paramGuid.Value = newGuid;
					cmd.ExecuteNonQuery();
				}

				cmd.CommandText = "dbo.DeleteTermbase";
				foreach (Guid oldGuid in tbsToUnregister)
				{
					paramGuid.Value = oldGuid;
					cmd.ExecuteNonQuery();
				}

				// This is reached only when every call above succeeded. An exception, including
				// one from a null list, leaves the block without it. Two empty lists make no
				// calls.
				connScope.CompleteTran();
			}
		}

		/// <summary>
		/// Returns true if the termbase is currently used inside at 
		/// least one active server project, otherwise it returns false.
		/// </summary>
		/// <param name="guid">The termbase's guid.</param>
		/// <returns>True if the termbase is used inside at least one 
		/// active server project, otherwise false.</returns>
		public static bool IsTBUsedInServerProject(Guid guid)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "dbo.IsTBUsedInServerProject";
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier).Value = guid;

			using (ConnectionScope connScope = new ConnectionScope())
			{
				cmd.Connection = connScope.Connection;

				// The cast requires the first column of the first row to be an int. No row or a
				// null value makes it throw.
				int cnt = (int)cmd.ExecuteScalar();
				return cnt > 0;
			}
		}

		/// <summary>
		/// Returns true if the termbase is currently used inside at 
		/// least one archive server project, otherwise it returns false.
		/// </summary>
		/// <param name="guid">The termbase's guid.</param>
		/// <returns>True if the termbase is used inside at least one 
		/// archive server project, otherwise false.</returns>
		public static bool IsTBUsedInArchiveServerProject(Guid guid)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "dbo.IsTBUsedInClosedServerProject";
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier).Value = guid;

			using (ConnectionScope connScope = new ConnectionScope())
			{
				cmd.Connection = connScope.Connection;

				// The same cast rule applies as in IsTBUsedInServerProject. Only the procedure
				// differs.
				int cnt = (int)cmd.ExecuteScalar();
				return cnt > 0;
			}
		}
	}
}
