/*
 * Prepares the SQLite telemetry database once, then hands out data-access objects for it.
 * Initialize opens a connection through the strategy and creates the schema if the System table is
 * missing; otherwise it migrates the database or checks the stored version. Any failure is logged
 * and switches the factory to no-op sinks. The CreateFor methods may only be called after
 * Initialize, and each returns either a real DAL with its own new connection or a sink.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using RentaZo.Telemetry;
using Bridarix.Utils;

namespace RentaZo.Common.Telemetry.SQLiteTelemetryDataStore
{
    public class DataStoreDALFactory : IDataStoreDALFactory
    {
        public DataStoreDALFactory(string dbFilePath, IDataStoreDALFactoryStrategy strategy)
        {
            this.dbFilePath = dbFilePath;
            this.strategy = strategy;
        }

        public void Initialize()
        {
            try
            {
                initialize();
                // Set only when initialization ran without throwing. An incompatible version or a
                // failed script lands in the catch block instead.
                databaseReady = true;
            }
            catch (Exception e)
            {
                databaseReady = false;
                Log.WriteError("Error during creation of DataStoreDAL", e);
            }
        }

        private void initialize()
        {
            using (var dbConnection = strategy.OpenDBConnection(dbFilePath))
            {
                if (!strategy.IsDBCreated(dbConnection))
                {
                    strategy.CreateDB(dbConnection, createScriptPath);
                }
                else
                {
                    var dbVersion = strategy.GetDBVersion(dbConnection);

                    // With a current version of 1.0, a stored 0.9 is migrated, a stored 1.3 passes
                    // the check, and a stored 2.0 throws because the major part differs.
                    if (dbVersion < strategy.CurrentVersion)
                    {
                        migrateDB(dbConnection, dbVersion);
                    }
                    else
                    {
                        dbVersion.EnsureCompatibilityWith(strategy.CurrentVersion);
                    }
                }
            }
        }

        private void migrateDB(IDbConnection dbConnection, DataStoreVersion dbVersion)
        {
            // Take a resource named with the prefix plus "1_1.sql": cutting the prefix leaves
            // "1_1.sql", dropping the extension leaves "1_1", and that parses as version 1.1. A
            // name that does not parse throws.
            var migrationScripts =
                from resource in strategy.GetResourceNames()
                where resource.StartsWith(migrationScriptPath)
                select new { Version = DataStoreVersion.Parse(Path.GetFileNameWithoutExtension(resource.Substring(migrationScriptPath.Length))), Resource = resource };

            // Only scripts newer than the stored version run, oldest first. The orderby reads
            // every name before the first script runs, so a bad name stops migration before any
            // change is made.
            migrationScripts = from migrationScript in migrationScripts where migrationScript.Version > dbVersion orderby migrationScript.Version select migrationScript;

            foreach (var migrationScript in migrationScripts)
            {
                strategy.RunMigrationScript(dbConnection, migrationScript.Resource, migrationScript.Version);
            }
        }

        public ITelemetryDataStoreDALForInsert CreateForInsert() =>
            create(strategy.CreateDALForInsert, strategy.CreateSinkForInsert);

        public ITelemetryDataStoreDALForMaintenance CreateForMaintenance() =>
            create(strategy.CreateDALForMaintenance, strategy.CreateSinkForMaintenance);

        private T create<T>(Func<string, T> createDAL, Func<T> createSink)
        {
            if (!databaseReady.HasValue)
            {
                throw new InvalidOperationException("DataStoreDALFactory has not yet been initialized");
            }

            // Each real DAL opens its own connection and closes it on Dispose, so the caller owns
            // what is returned.
            return databaseReady.Value ? createDAL(dbFilePath) : createSink();
        }

        private const string createScriptPath = "RentaZo.Common.Telemetry.SQLiteTelemetryDataStore.CreateScript.sql";
        internal const string migrationScriptPath = "RentaZo.Common.Telemetry.SQLiteTelemetryDataStore.MigrationScripts.";

        private readonly string dbFilePath;
        private readonly IDataStoreDALFactoryStrategy strategy;
        /// <summary>
        /// Null before Initialize, true when the database is usable, false when preparation failed.
        /// </summary>
        private bool? databaseReady;

        public static IDataStoreDALFactory Create(string dbFileFolderPath)
        {
            return new DataStoreDALFactory(Path.Combine(dbFileFolderPath, DataStoreDAL.DBFilePath), new DataStoreDALFactoryStrategy());
        }
    }
}
