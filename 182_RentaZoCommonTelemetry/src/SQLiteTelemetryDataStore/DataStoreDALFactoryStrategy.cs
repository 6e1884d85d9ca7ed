/*
 * Supplies the SQLite-specific steps the factory needs: opening connections, detecting and
 * versioning the schema through the System table, running embedded SQL scripts, and building the
 * real DALs or no-op sinks. Each script run shares one transaction with its version stamp.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using RentaZo.Telemetry;

namespace RentaZo.Common.Telemetry.SQLiteTelemetryDataStore
{
    public class DataStoreDALFactoryStrategy : IDataStoreDALFactoryStrategy
    {
        public IDbConnection OpenDBConnection(string dbFilePath)
        {
            // DateTimes are stored as Unix epoch values, synchronous writes are off, and the
            // journal is kept in memory, which trades crash durability for write speed.
            var connectionStringBuilder = new SQLiteConnectionStringBuilder()
            {
                DataSource = dbFilePath,
                DateTimeFormat = SQLiteDateFormats.UnixEpoch,
                SyncMode = SynchronizationModes.Off,
                JournalMode = SQLiteJournalModeEnum.Memory
            };

            var connectionString = connectionStringBuilder.ConnectionString;
            var connection = new SQLiteConnection(connectionString);
            connection.Open();
            return connection;
        }

        public bool IsDBCreated(IDbConnection dbConnection)
        {
            using (var command = dbConnection.CreateCommand())
            {
                command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'System'";
                var obj = command.ExecuteScalar();

                // A missing System table returns no row, which ExecuteScalar reports as null.
                return obj != null && !(obj is DBNull);
            }
        }

        public DataStoreVersion CurrentVersion => DataStoreDAL.CurrentVersion;

        public DataStoreVersion GetDBVersion(IDbConnection dbConnection)
        {
            using (var command = dbConnection.CreateCommand())
            {
                command.CommandText = "SELECT Version FROM System";
                // Reads the Version text of the first row, for example "1.0"; the cast requires
                // the column to hold text.
                var version = (string)command.ExecuteScalar();

                return DataStoreVersion.Parse(version);
            }
        }

        public void CreateDB(IDbConnection dbConnection, string createScript)
        {
            // The create script is applied like a migration and stamped with CurrentVersion.
            // Because the stamp is an UPDATE, the script must itself create the System table with
            // its row, or no version is recorded.
            RunMigrationScript(dbConnection, createScript, CurrentVersion);
        }

        public IEnumerable<string> GetResourceNames()
        {
            // Scripts are embedded resources of this assembly, so a new migration must be embedded
            // under the factory's prefix.
            return Assembly.GetExecutingAssembly().GetManifestResourceNames();
        }

        public void RunMigrationScript(IDbConnection dbConnection, string resource, DataStoreVersion version)
        {
            using (var transaction = dbConnection.BeginTransaction())
            {
                using (var command = dbConnection.CreateCommand())
                {
                    command.Transaction = transaction;
                    command.CommandText = readTextResource(resource);
                    // The whole script text runs as one batch, and the same command is then reused
                    // for the version stamp.
                    command.ExecuteNonQuery();
                    command.CommandText = "UPDATE System SET Version = @version";
                    command.Parameters.Add(new SQLiteParameter("version", version.ToString()));
                    command.ExecuteNonQuery();
                }

                // If the script or the stamp throws, Commit is skipped and disposing the
                // transaction rolls both back, so the stored version never runs ahead of the
                // schema.
                transaction.Commit();
            }
        }

        private static string readTextResource(string resName)
        {
            // A resource name that is not found returns a null stream, and the StreamReader
            // constructor then throws.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName))
            {
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public ITelemetryDataStoreDALForInsert CreateDALForInsert(string dbFilePath)
        {
            return new DataStoreDALForInsert(OpenDBConnection(dbFilePath));
        }

        public ITelemetryDataStoreDALForInsert CreateSinkForInsert()
        {
            return new SilentSinkDataStoreDALForInsert();
        }

        public ITelemetryDataStoreDALForMaintenance CreateDALForMaintenance(string dbFilePath)
        {
            return new DataStoreDALForMaintenance(OpenDBConnection(dbFilePath));
        }

        public ITelemetryDataStoreDALForMaintenance CreateSinkForMaintenance()
        {
            return new SilentSinkDataStoreDALForMaintenance();
        }
    }
}
