using System.Collections.Generic;
using System.Data;
using RentaZo.Telemetry;

namespace RentaZo.Common.Telemetry.SQLiteTelemetryDataStore {
	/// <summary>
	/// Encapsulates SQLiteTelemetry database creation and migration from an older database version,
	/// as well as conversion between the DAL/info classes and database tables /
	/// stored procedures.
	/// </summary>
	public interface IDataStoreDALFactoryStrategy {

		/// <summary>
		/// Opens a (new) SQLite DB connection to the specified DB file.
		/// Creates the DB if the file doesn't exist, then opens the connection.
		/// Can be called multiple times, or can be called after other connections
		/// have been opened.
		/// </summary>
		/// <param name="dbFilePath">Path to the DB file to be opened or created.
		/// Doesn't have to exist.</param>
		/// <returns>Connection object for the newly opened connection.</returns>
		IDbConnection OpenDBConnection(string dbFilePath);

		/// <summary>
		/// Checks if the opened connection has a database defined. It doesn't
		/// check the contents of the database, just whether there are any tables
		/// defined in a SQLite database or not.
		/// </summary>
		/// <param name="dbConnection">An open connection to a SQLite database.</param>
		bool IsDBCreated(IDbConnection dbConnection);

		/// <summary>
		/// Return the database version numbers established by the current code.
		/// </summary>
		DataStoreVersion CurrentVersion { get; }

		/// <summary>
		/// Extracts the version numbers from the open database and returns them
		/// as an object.
		///
		/// Version numbers in the DB will be null for older DBs, as versioning was
		/// introduced later.
		/// </summary>
		/// <param name="dbConnection">An open connection to a SQLite database.</param>
		DataStoreVersion GetDBVersion(IDbConnection dbConnection);

		/// <summary>
		/// Executes the create database script in the open database.
		/// </summary>
		/// <param name="dbConnection">An open connection to a SQLite database.</param>
		/// <param name="createScript">Script to create the database.</param>
		void CreateDB(IDbConnection dbConnection, string createScript);

		/// <summary>
		/// Looks up all migration scripts in the append list and returns the
		/// resource names.
		/// </summary>
		IEnumerable<string> GetResourceNames();

		/// <summary>
		/// Takes a resource object in the append list and execute it.
		/// </summary>
		/// <param name="dbConnection">An open connection to a SQLite database.</param>
		/// <param name="resource">A resource name for a migration script.</param>
		/// <param name="version">Version mapping for the migration script.</param>
		void RunMigrationScript(IDbConnection dbConnection, string resource, DataStoreVersion version);

		/// <summary>
		/// Creates a DAL that is configured to insert telemetry events into the specified database.
		/// </summary>
		/// <param name="dbFilePath">The path to the database file.</param>
		ITelemetryDataStoreDALForInsert CreateDALForInsert(string dbFilePath);

		/// <summary>
		/// Creates a sink that is configured to insert telemetry events into the configured database.
		/// </summary>
		ITelemetryDataStoreDALForInsert CreateSinkForInsert();

		/// <summary>
		/// Creates a DAL that is configured to clear events from the specified database.
		/// </summary>
		/// <param name="dbFilePath">The path to the database file.</param>
		ITelemetryDataStoreDALForMaintenance CreateDALForMaintenance(string dbFilePath);

		/// <summary>
		/// Creates a sink that is configured to clear events from the configured database.
		/// </summary>
		ITelemetryDataStoreDALForMaintenance CreateSinkForMaintenance();
	}
}
