using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using RentaZo.Termbase.Common;

namespace RentaZo.Networking.DAL
{
	/// <summary>
	/// The termbases' saved entry filters (TBFilterInfo), one of them each termbase's default. In no part of the first commit:
	/// written from its caller, 237's ServerTermbaseManager. Like the rest of TermbaseDAL, each call runs a stored procedure of the
	/// server's database with parameters; a filter's criterion is stored as its serialized form.
	/// </summary>
	public static partial class TermbaseDAL
	{
		/// <summary>Stores a new filter of a termbase (not its default) and returns its guid (the given one, or a new one).</summary>
		public static Guid CreateTBFilter(TBFilterInfo createInfo)
		{
			Guid guid = createInfo.Guid == Guid.Empty ? Guid.NewGuid() : createInfo.Guid;
			using (ConnectionScope connScope = new ConnectionScope())
			{
				SqlCommand cmd = filterCommand("dbo.NewTBFilter", connScope.Connection);
				addFilterParameters(cmd, guid, createInfo, false);
				cmd.ExecuteNonQuery();
			}
			return guid;
		}

		/// <summary>Changes a filter's name, description and criterion.</summary>
		public static void UpdateTBFilter(TBFilterInfo updateInfo)
		{
			using (ConnectionScope connScope = new ConnectionScope())
			{
				SqlCommand cmd = filterCommand("dbo.UpdateTBFilter", connScope.Connection);
				cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier).Value = updateInfo.Guid;
				cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = (object)updateInfo.Name ?? DBNull.Value;
				cmd.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object)updateInfo.Description ?? DBNull.Value;
				cmd.Parameters.Add("@Criterion", SqlDbType.VarBinary).Value = serializeCriterion(updateInfo.Criterion);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>A filter by its guid; null when there is none.</summary>
		public static TBFilterInfo GetTBFilter(Guid filterGuid)
		{
			using (ConnectionScope connScope = new ConnectionScope())
			{
				SqlCommand cmd = filterCommand("dbo.GetTBFilter", connScope.Connection);
				cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier).Value = filterGuid;
				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					return reader.Read() ? readFilter(reader, true) : null;
				}
			}
		}

		/// <summary>The filters of a termbase (of every termbase for Guid.Empty); their criteria only when asked.</summary>
		public static TBFilterInfo[] GetTBFilters(Guid tbGuid, bool includeCriterion)
		{
			List<TBFilterInfo> result = new List<TBFilterInfo>();
			using (ConnectionScope connScope = new ConnectionScope())
			{
				SqlCommand cmd = filterCommand("dbo.ListTBFilters", connScope.Connection);
				cmd.Parameters.Add("@TBGuid", SqlDbType.UniqueIdentifier).Value = tbGuid == Guid.Empty ? (object)DBNull.Value : tbGuid;
				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						result.Add(readFilter(reader, includeCriterion));
					}
				}
			}
			return result.ToArray();
		}

		/// <summary>The termbase a filter belongs to; Guid.Empty when the filter is not there.</summary>
		public static Guid GetTermbaseOfFilter(Guid filterGuid)
		{
			return scalarGuid("dbo.GetTermbaseOfTBFilter", "@Guid", filterGuid);
		}

		/// <summary>The guid of a termbase's default filter; Guid.Empty when it has none.</summary>
		public static Guid GetDefaultTBFilterGuid(Guid tbGuid)
		{
			return scalarGuid("dbo.GetDefaultTBFilter", "@TBGuid", tbGuid);
		}

		public static bool TBFilterExists(Guid filterGuid)
		{
			return GetTermbaseOfFilter(filterGuid) != Guid.Empty;
		}

		public static bool IsDefaultTBFilter(Guid filterGuid)
		{
			Guid tbGuid = GetTermbaseOfFilter(filterGuid);
			return tbGuid != Guid.Empty && GetDefaultTBFilterGuid(tbGuid) == filterGuid;
		}

		public static void DeleteTBFilter(Guid filterGuid)
		{
			using (ConnectionScope connScope = new ConnectionScope())
			{
				SqlCommand cmd = filterCommand("dbo.DeleteTBFilter", connScope.Connection);
				cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier).Value = filterGuid;
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>Stores each termbase's (key) new default filter (value), in one transaction.</summary>
		public static void SetTBsDefaultFilter(Dictionary<Guid, TBFilterInfo> defaultFilters)
		{
			using (TransactionAndConnectionScope connScope = new TransactionAndConnectionScope())
			{
				foreach (KeyValuePair<Guid, TBFilterInfo> pair in defaultFilters)
				{
					SqlCommand cmd = filterCommand("dbo.SetDefaultTBFilter", connScope.Connection);
					TBFilterInfo filter = pair.Value;
					filter.TBGuid = pair.Key;
					addFilterParameters(cmd, filter.Guid == Guid.Empty ? Guid.NewGuid() : filter.Guid, filter, true);
					cmd.ExecuteNonQuery();
				}
				connScope.CompleteTran();
			}
		}

		private static SqlCommand filterCommand(string procedure, SqlConnection connection)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = procedure;
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Connection = connection;
			return cmd;
		}

		private static void addFilterParameters(SqlCommand cmd, Guid guid, TBFilterInfo info, bool isDefault)
		{
			cmd.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier).Value = guid;
			cmd.Parameters.Add("@TBGuid", SqlDbType.UniqueIdentifier).Value = info.TBGuid;
			cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = (object)info.Name ?? DBNull.Value;
			cmd.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object)info.Description ?? DBNull.Value;
			cmd.Parameters.Add("@IsDefault", SqlDbType.Bit).Value = isDefault;
			cmd.Parameters.Add("@Criterion", SqlDbType.VarBinary).Value = serializeCriterion(info.Criterion);
		}

		private static Guid scalarGuid(string procedure, string parameterName, Guid value)
		{
			using (ConnectionScope connScope = new ConnectionScope())
			{
				SqlCommand cmd = filterCommand(procedure, connScope.Connection);
				cmd.Parameters.Add(parameterName, SqlDbType.UniqueIdentifier).Value = value;
				object result = cmd.ExecuteScalar();
				return (result == null || result == DBNull.Value) ? Guid.Empty : (Guid)result;
			}
		}

		/// <summary>Reads a row of Guid, TBGuid, Name, Description, IsDefault, Criterion.</summary>
		private static TBFilterInfo readFilter(SqlDataReader reader, bool includeCriterion)
		{
			TBFilterInfo info = new TBFilterInfo();
			info.Guid = reader.GetGuid(reader.GetOrdinal("Guid"));
			info.TBGuid = reader.GetGuid(reader.GetOrdinal("TBGuid"));
			int i = reader.GetOrdinal("Name");
			info.Name = reader.IsDBNull(i) ? null : reader.GetString(i);
			i = reader.GetOrdinal("Description");
			info.Description = reader.IsDBNull(i) ? null : reader.GetString(i);
			i = reader.GetOrdinal("IsDefault");
			info.IsDefault = reader.IsDBNull(i) ? (bool?)null : reader.GetBoolean(i);
			if (includeCriterion)
			{
				i = reader.GetOrdinal("Criterion");
				info.Criterion = reader.IsDBNull(i) ? null : deserializeCriterion((byte[])reader[i]);
			}
			return info;
		}

		private static object serializeCriterion(TBFilterCriterion<TBFilterContext.Entry> criterion)
		{
			if (criterion == null)
			{
				return DBNull.Value;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, criterion);
				return stream.ToArray();
			}
		}

		private static TBFilterCriterion<TBFilterContext.Entry> deserializeCriterion(byte[] data)
		{
			using (MemoryStream stream = new MemoryStream(data))
			{
				return (TBFilterCriterion<TBFilterContext.Entry>)new BinaryFormatter().Deserialize(stream);
			}
		}
	}
}
