/*
 * Times a code block from construction to disposal, so wrapping the block in a using statement
 * measures it. On disposal the elapsed time goes to the caller's setter along with the
 * measurement.
 */
using RentaZo.Telemetry.Measurements;
using System;
using System.Diagnostics;

namespace Bridarix.Telemetry.Utils
{
    /// <summary>
    /// Helper class for measuring the elapsed time of a code block.
    /// </summary>
    internal class TelemetryStopwatch<TMeasurement> : IDisposable where TMeasurement : Measurement
    {
        private readonly TMeasurement measurement;
        private readonly Action<TMeasurement, TimeSpan> setMeasuredTime;
        private readonly Stopwatch stopwatch;

        internal TelemetryStopwatch(TMeasurement measurement, Action<TMeasurement, TimeSpan> setMeasuredTime)
        {
            this.measurement = measurement;
            this.setMeasuredTime = setMeasuredTime;
            stopwatch = new Stopwatch();
            // Timing starts in the constructor, so the object should be created right before the
            // measured code.
            stopwatch.Start();
        }

        public void Dispose()
        {
            stopwatch.Stop();
            setMeasuredTime(measurement, stopwatch.Elapsed);
        }
    }
}
