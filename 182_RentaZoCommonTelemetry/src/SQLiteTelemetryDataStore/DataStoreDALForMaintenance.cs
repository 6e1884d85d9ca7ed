/*
 * Reads and trims the Measurement table for upload. Pending rows are those above
 * System.LastProcessedID, up to an upper id chosen by the caller. SetMeasurementsProcessed moves
 * that mark, DeleteSentMeasurements removes rows up to an id, and DeleteExpiredMeasurements
 * removes rows older than a given time. All five commands are built once on the shared connection
 * and reused, each with its single parameter set by index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.SQLiteTelemetryDataStore
{
    public class DataStoreDALForMaintenance : DataStoreDAL, ITelemetryDataStoreDALForMaintenance
    {
        public DataStoreDALForMaintenance(IDbConnection dbConnection) : base(dbConnection)
        {
            // Returns NULL when the table is empty.
            getCurrentLastIdCommand = createCommand("SELECT max(ID) FROM Measurement");

            // The join with System turns the stored mark into a lower bound, and the parameter
            // fixes the upper bound. With LastProcessedID 10 and currentLastId 15, rows 11 to 15
            // come back in ID order, and rows added later wait for the next call.
            getPendingCommand = createCommand(
                "SELECT m.ID, m.Timestamp, m.Value " +
                "FROM Measurement m JOIN System s ON m.ID > s.LastProcessedID " +
                "WHERE m.ID <= @currentLastId ORDER BY m.ID ASC",
                new SQLiteParameter("currentLastId", DbType.Int64) { Value = 0L }
            );

            setProcessedCommand = createCommand(
                "UPDATE System SET LastProcessedID = @lastProcessedId",
                new SQLiteParameter("lastProcessedId", DbType.Int64) { Value = 0L }
            );

            deleteExpiredCommand = createCommand(
                "DELETE FROM Measurement WHERE Timestamp < @timestamp",
                new SQLiteParameter("timestamp", DbType.DateTime) { Value = DateTime.MinValue }
            );

            deleteSentCommand = createCommand(
                "DELETE FROM Measurement WHERE ID <= @lastProcessedId",
                new SQLiteParameter("lastProcessedId", DbType.Int64) { Value = 0L }
            );
        }

        public long? GetCurrentLastId()
        {
            var obj = getCurrentLastIdCommand.ExecuteScalar();

            // NULL from an empty table becomes null; otherwise the value arrives as a 64-bit
            // integer.
            return (obj == null || obj is DBNull) ? null : (long?)(long)obj;
        }

        public List<MeasurementJson> GetPendingMeasurements(long currentLastId)
        {
            var list = new List<MeasurementJson>();
            ((IDataParameter)getPendingCommand.Parameters[0]).Value = currentLastId;

            using (var reader = getPendingCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Columns are read by position, so they must stay in the SELECT order ID,
                    // Timestamp, Value.
                    list.Add(new MeasurementJson(reader.GetInt64(0), reader.GetDateTime(1), reader.GetString(2)));
                }
            }

            return list;
        }

        public void SetMeasurementsProcessed(long lastProcessedId)
        {
            ((IDataParameter)setProcessedCommand.Parameters[0]).Value = lastProcessedId;
            setProcessedCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes rows older than the given time, whether or not they were processed.
        /// </summary>
        public void DeleteExpiredMeasurements(DateTime timestamp)
        {
            ((IDataParameter)deleteExpiredCommand.Parameters[0]).Value = timestamp;
            deleteExpiredCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes rows by ID only; the mark in System is left unchanged.
        /// </summary>
        public void DeleteSentMeasurements(long lastProcessedId)
        {
            ((IDataParameter)deleteSentCommand.Parameters[0]).Value = lastProcessedId;
            deleteSentCommand.ExecuteNonQuery();
        }

        #region IDisposable support

        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // Every prepared command is disposed before base.Dispose closes the connection.
                getCurrentLastIdCommand.Dispose();
                getPendingCommand.Dispose();
                setProcessedCommand.Dispose();
                deleteExpiredCommand.Dispose();
                deleteSentCommand.Dispose();
            }

            base.Dispose(disposing);
            disposed = true;
        }

        #endregion

        private readonly IDbCommand getCurrentLastIdCommand;
        private readonly IDbCommand getPendingCommand;
        private readonly IDbCommand setProcessedCommand;
        private readonly IDbCommand deleteExpiredCommand;
        private readonly IDbCommand deleteSentCommand;
        private bool disposed = false;
    }
}
