/*
 * Contracts for batch sending and payload compression. Batch Send returns a last processed ID,
 * which the cached collector marks as processed; null means nothing to mark.
 */
using System.Collections.Generic;

using RentaZo.Telemetry.Measurements;

namespace RentaZo.Telemetry.Sender
{
    public interface IBatchTelemetrySender {
        long? Send(List<MeasurementJson> measurements, bool skipIfNotEnough);
    }

    public interface IMeasurementCompressorStore {
        IMeasurementCompressor GetCompressor(string[] supportedMethods);
    }

    public interface IMeasurementCompressor {
        string EncodingName { get; }
        void CompressBytesToStream(byte[] data, System.IO.Stream stream);
    }
}
