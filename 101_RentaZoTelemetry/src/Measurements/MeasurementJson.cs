/*
 * Holds one cached measurement row: its store ID, its timestamp and its parsed JSON. Parsing
 * happens in the constructor, which throws on malformed JSON text.
 */
using Newtonsoft.Json.Linq;
using System;

namespace RentaZo.Telemetry.Measurements
{
    public class MeasurementJson
    {
        public readonly long ID;
        public readonly DateTime Timestamp;
        public readonly JObject Json;

        public MeasurementJson(long id, DateTime timestamp, string json)
        {
            this.ID = id;
            this.Timestamp = timestamp;
            this.Json = JObject.Parse(json);
        }
    }
}
