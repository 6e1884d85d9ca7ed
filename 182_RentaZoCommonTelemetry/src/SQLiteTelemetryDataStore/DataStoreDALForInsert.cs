/*
 * Appends measurements to the Measurement table through one prepared INSERT. The command is built
 * in the constructor and reused for every call, and each insert only swaps the two parameter
 * values.
 */
using System;
using System.Data;
using System.Data.SQLite;
using RentaZo.Telemetry;

namespace RentaZo.Common.Telemetry.SQLiteTelemetryDataStore
{
    public class DataStoreDALForInsert : DataStoreDAL, ITelemetryDataStoreDALForInsert
    {
        public DataStoreDALForInsert(IDbConnection dbConnection) : base(dbConnection)
        {
            // The placeholder values only fix the parameter types before Prepare. Index 0 is the
            // timestamp and index 1 is the JSON, matching InsertMeasurement.
            insertCommand = createCommand(
                "INSERT INTO Measurement (Timestamp, Value) VALUES (@timestamp, @value)",
                new IDbDataParameter[]
                {
                    new SQLiteParameter("timestamp", DbType.DateTime) { Value = DateTime.MinValue },
                    new SQLiteParameter("value", DbType.String) { Value = String.Empty },
                }, true);
        }

        public void InsertMeasurement(DateTime timestamp, string json)
        {
            ((IDataParameter)insertCommand.Parameters[0]).Value = timestamp;
            ((IDataParameter)insertCommand.Parameters[1]).Value = json;
            insertCommand.ExecuteNonQuery();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // The command is disposed before base.Dispose closes the connection it belongs to.
                insertCommand.Dispose();
            }

            base.Dispose(disposing);
            disposed = true;
        }

        private readonly IDbCommand insertCommand;
        private bool disposed = false;
    }
}
