/*
 * Reads, checks and updates the schema version kept in a local database's System table, adds
 * missing nullable columns to DocumentHeader, and saves and loads per-document repetition data in
 * DocumentRepetition. Every method works through a DBStorageScope that creates the commands and
 * parameters. ValidateDBSchemaAndVersion accepts only a database whose stored version equals
 * currentDBVersion and throws otherwise, while PerformDBSchemaUpdate adds columns whatever the
 * version and then writes currentDBVersion only when the stored one is older. Each column is added
 * only after INFORMATION_SCHEMA shows it missing, so repeating the steps on an up-to-date database
 * changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.Common;
using System.Data;
using RentaZo.Common;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;
using System.IO.Compression;
using System.Xml.Serialization;

using Bridarix.Utils.Serialization;

namespace RentaZo.Translation.Storage
{
	public static class SqlCeStorageServiceHelper
	{

		/// <summary>
		/// The version written by UpdateDBVersion and compared against the stored one in both
		/// validation and update.
		/// </summary>
		public static RentaZoVersion currentDBVersion = new RentaZoVersion(6, 5, 0);
		/// <summary>
		/// Reads the first column of the first System row; an empty table yields 0.0.0. Parsing
		/// "6.5.0" takes 6 before the first dot, leaves "5.0", takes 5, then reads "0" as the last
		/// part. Text with fewer than two dots makes IndexOf return -1, and Substring then throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static RentaZoVersion GetDiskDBVersion(DBStorageScope myDBScope)
		{
			string version = null;
			using (DbCommand cmd = myDBScope.CreateCommand("SELECT * FROM System"))
				using (DbDataReader rd = cmd.ExecuteReader())
				{
					if (!rd.Read())
						return new RentaZoVersion(0, 0, 0);

					version = rd.GetString(0);
				}

			int major = Convert.ToInt32(version.Substring(0, version.IndexOf('.')));
			version = version.Substring(version.IndexOf('.') + 1);
			int feature = Convert.ToInt32(version.Substring(0, version.IndexOf('.')));
			version = version.Substring(version.IndexOf('.') + 1);
			int sub = Convert.ToInt32(version.Substring(0));
			return new RentaZoVersion(major, feature, sub);
		}

		public static void ValidateDBSchemaAndVersion(DBStorageScope myDBScope)
		{
			RentaZoVersion diskVersion = GetDiskDBVersion(myDBScope);

			// Only an exact match goes on: a newer stored version raises FutureDatabaseException,
			// an older one (including 0.0.0 from an empty System table) raises
			// DBMigrationRequiredException.
			if (diskVersion.IsVersionGreaterThan(currentDBVersion))
				throw new FutureDatabaseException();
			else if (currentDBVersion.IsVersionGreaterThan(diskVersion))
				throw new DBMigrationRequiredException();

			// Each block counts matching column rows; zero means the column is absent, and the
			// same command is reused with ALTER TABLE text to add it as nullable so existing rows
			// stay valid.
			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='ImageData'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD ImageData image NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='ServerTimestamp'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD ServerTimestamp bigint NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='WeightedCounts'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD WeightedCounts image NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='MinRequiredContentVersion'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD MinRequiredContentVersion image NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='ExternalPreviewInfo'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD ExternalPreviewInfo image NULL";
					cmd.ExecuteNonQuery();
				}
			}

		}

		public static void UpdateDBVersion(DBStorageScope myDBScope)
		{
			// Deleting every row before the insert leaves System with a single version row, which
			// GetDiskDBVersion reads back.
			using (DbCommand cmd = myDBScope.CreateCommand("DELETE FROM System"))
			{
				cmd.ExecuteNonQuery();
				cmd.CommandText = "INSERT INTO System VALUES(@version)";
				// The version text is bound as a parameter; its format must keep the
				// major.feature.sub dotted form that GetDiskDBVersion parses.
				cmd.Parameters.Add(myDBScope.CreateParameter(DbType.String, "@version", currentDBVersion.ToString()));
				cmd.ExecuteNonQuery();
			}
		}

		public static void PerformDBSchemaUpdate(DBStorageScope myDBScope)
		{
			// Read before any column is added, so the final comparison uses the version the
			// database had on entry.
			RentaZoVersion diskVersion = GetDiskDBVersion(myDBScope);
			
			// Adds Comments and LQAModel, which validation does not check, then the same five
			// columns that validation adds.
			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='Comments'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD Comments image NULL";
					cmd.ExecuteNonQuery();
				}
			}
			
			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='LQAModel'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD LQAModel image NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
					"from INFORMATION_SCHEMA.COLUMNS " +
					"where Table_name='DocumentHeader' and column_name='ImageData'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD ImageData image NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='ServerTimestamp'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD ServerTimestamp bigint NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='WeightedCounts'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD WeightedCounts image NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='MinRequiredContentVersion'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD MinRequiredContentVersion image NULL";
					cmd.ExecuteNonQuery();
				}
			}

			using (DbCommand cmd = myDBScope.CreateCommand("select count(*) " +
				"from INFORMATION_SCHEMA.COLUMNS " +
				"where Table_name='DocumentHeader' and column_name='ExternalPreviewInfo'"))
			{
				if ((int)cmd.ExecuteScalar() == 0)
				{
					cmd.CommandText = "ALTER TABLE DocumentHeader ADD ExternalPreviewInfo image NULL";
					cmd.ExecuteNonQuery();
				}
			}

			// An equal or newer stored version returns without writing, so a newer database's
			// version is never lowered.
			if (!currentDBVersion.IsVersionGreaterThan(diskVersion))
				return;

			UpdateDBVersion(myDBScope);
		}

		public static void ChangeProjectID(DBStorageScope myDBScope, Guid newProjectID)
		{
			// The UPDATE has no WHERE clause, so every row in both tables gets the new project
			// GUID; the second GUID argument only fills a parameter the SQL does not reference.
			using (DbCommand cmd = myDBScope.CreateCommandWithProjAndDocGUIDParams(
				"UPDATE DocumentHeader SET ProjectGuid=@projGuid",
				newProjectID, newProjectID))
				cmd.ExecuteNonQuery();

			using (DbCommand cmd = myDBScope.CreateCommandWithProjAndDocGUIDParams(
				"UPDATE DocumentRepetition SET ProjectGuid=@projGuid",
				newProjectID, newProjectID))
				cmd.ExecuteNonQuery();
		}

		public static void SaveRepetitions(DBStorageScope myDBScope, Guid projectGuid, IEnumerable<string> updatedLanguages, IEnumerable<IRepetitionDataSource> repData)
		{
			// Removes the project's rows for each listed language; the parameter is created once
			// and only its value changes per pass. Rows for unlisted languages stay.
			using (DbCommand delCommand = myDBScope.CreateCommand(
				"DELETE FROM DocumentRepetition WHERE ProjectGuid=@projGuid AND TargetLang=@lang"))
			{
				delCommand.Parameters.Add(myDBScope.CreateParameter(DbType.Guid, "@projGuid", projectGuid));
				delCommand.Parameters.Add(myDBScope.CreateParameter(DbType.String, "@lang", null));

				foreach (string lang in updatedLanguages)
				{
					delCommand.Parameters["@lang"].Value = lang;
					delCommand.ExecuteNonQuery();
				}
			}

			// @docGuid starts as Guid.Empty and is overwritten for each item; one row is inserted
			// per item in repData, whether or not its language was in updatedLanguages.
			using (DbCommand insertCommand = myDBScope.CreateCommandWithProjAndDocGUIDParams(
				"INSERT INTO DocumentRepetition(ProjectGuid,DocumentGuid,TargetLang,RepData) VALUES (@projGuid,@docGuid,@lang,@data)", projectGuid, Guid.Empty))
			{
				insertCommand.Parameters.Add(myDBScope.CreateParameter(DbType.String, "@lang", null));
				insertCommand.Parameters.Add(myDBScope.CreateParameter(DbType.Binary, "@data", null));

				foreach (IRepetitionDataSource repDataItem in repData)
				{
					insertCommand.Parameters["@docGuid"].Value = repDataItem.DocumentGuid;
					insertCommand.Parameters["@lang"].Value = repDataItem.TargetLang;
					// Each item is serialized into a fresh buffer, and a copy of its raw bytes is
					// bound as the binary parameter.
					ByteBuffer buf = new ByteBuffer(84975);
					repDataItem.CompactSave(buf);
					insertCommand.Parameters["@data"].Value = buf.GetRawBufferCopy();
					insertCommand.ExecuteNonQuery();
				}
			}
		}

		public static ByteBuffer LoadRepetitionForDocument(DBStorageScope myDBScope, Guid projectGuid, Guid documentGuid)
		{
			using (DbCommand loadCommand = myDBScope.CreateCommandWithProjAndDocGUIDParams(
				"SELECT RepData FROM DocumentRepetition WHERE ProjectGuid=@projGuid AND DocumentGuid=@docGuid", projectGuid, documentGuid))
			{
				using (DbDataReader r = loadCommand.ExecuteReader())
				{
					// The buffer is built from column 0 of the first matching row; no row means
					// the document is treated as deleted.
					if (r.Read())
					{
						return new ByteBuffer(r, 0);
					}
					else
						StorageService.ThrowDocumentDeletedException();
				}
			}

			// Reached only if ThrowDocumentDeletedException returns without throwing.
			return null;
		}

	}
}
