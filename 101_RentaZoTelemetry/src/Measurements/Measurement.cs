/*
 * Defines the base telemetry measurement and how it is serialized. A measurement records a type
 * name, a catalogue number, tracking IDs, a UTC creation timestamp, and the app name and version.
 * Commit forwards it to the collector core only when local collection is on and its commit check
 * strategy agrees. ToJsonString writes public fields in camel case through
 * MeasurementContractResolver, which adds a suffix to string fields marked ESTextField; the
 * collector reference and the strategy are marked JsonIgnore. TimedMeasurement starts a stopwatch
 * at construction and writes the elapsed time into a subclass property just before committing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Reflection;

namespace RentaZo.Telemetry.Measurements
{
    using RentaZo.Telemetry.Scheduler;

    /// <summary>
    /// Pairs a measurement type name with its catalogue number; both values are copied into each
    /// measurement at construction.
    /// </summary>
    public struct MeasurementType
    {
        public readonly string Name;
        public readonly int CatalogueNumber;
        public MeasurementType(string name, int catalogueNumber)
        {
            this.Name = name;
            this.CatalogueNumber = catalogueNumber;
        }
    }

    public abstract class Measurement
    {
        public readonly string MeasurementType;
        public readonly int CatalogueNumber;

        // Entra/GIN/anonymous identification
        public string PrimaryTrackingId;
        public string SecondaryTrackingId;
        public string TrackingIdType;

        public DateTime Timestamp;

        public readonly string AppVersion;
        public readonly string AppName;

        [JsonIgnore]
        private readonly ITelemetryCollectorCore telemetryCollector;
        [JsonIgnore]
        private readonly IMeasurementCommitCheckStrategy commitCheckStrategy;

        // Constructor: required input
        protected Measurement(
            ITelemetryCollectorCore telemetryCollector,
            MeasurementType type,
            IMeasurementCommitCheckStrategy commitCheckStrategy)
        {
            this.telemetryCollector = telemetryCollector;
            this.commitCheckStrategy = commitCheckStrategy;
            MeasurementType = type.Name;
            CatalogueNumber = type.CatalogueNumber;
            // Timestamp defaults to the creation time in UTC. The base Collect drops any
            // measurement whose Timestamp is DateTime.MinValue.
            Timestamp = DateTime.UtcNow;

            // The null-conditional leaves AppName and AppVersion null when the collector has no
            // product provider.
            AppName = telemetryCollector.ProductInformationProvider?.GetProductName();
            AppVersion = telemetryCollector.ProductInformationProvider?.GetProductVersion();
        }

        public virtual void Commit()
        {
            // Both checks run at commit time, not at construction, so a setting that changes
            // between the two takes effect. Commit can be called more than once, and each call
            // adds the same object again.
            if (telemetryCollector.IsLocalTelemetryCollectionEnabled && commitCheckStrategy.CanCommit(telemetryCollector))
                telemetryCollector.Add(this);
        }

        // For serialization
        public string ToJsonString() => JsonConvert.SerializeObject(this, Formatting.None, new JsonSerializerSettings()
        { ContractResolver = new MeasurementContractResolver() });
    }

    // Copied here to reduce lib dependencies
    [AttributeUsage(AttributeTargets.Field)]
    public class ESTextFieldAttribute : Attribute
    {
        public ESTextFieldAttribute() { }
    }

    public class MeasurementContractResolver : CamelCasePropertyNamesContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            // Example: a string field named Description that is marked ESTextField is written as
            // description_text, because the base resolver produces the camel-case name first.
            if (isESTextField(member))
                property.PropertyName = property.PropertyName + "_text";

            return property;
        }

        private static bool isESTextField(MemberInfo member)
        {
            // Only fields can qualify, and a field whose type is not string keeps its plain name
            // even when it is marked.
            if (member.MemberType != MemberTypes.Field)
                return false;

            var field = (member as FieldInfo);

            if (field.FieldType != typeof(string))
                return false;

            if (field.GetCustomAttribute<ESTextFieldAttribute>() == null)
                return false;

            return true;
        }
    }

    public abstract class TimedMeasurement : Measurement
    {
        [JsonIgnore]
        private readonly System.Diagnostics.Stopwatch timer;
        public TimedMeasurement(
            ITelemetryCollectorCore telemetryCollector,
            MeasurementType type,
            IMeasurementCommitCheckStrategy commitCheckStrategy)
            : base(telemetryCollector, type, commitCheckStrategy)
        {
            timer = System.Diagnostics.Stopwatch.StartNew();
        }

        protected abstract void setTimedProperty(long elapsedMilliseconds);

        public override void Commit()
        {
            // The elapsed time is set even when the checks in the base Commit then drop the
            // measurement.
            setTimedProperty(timer.ElapsedMilliseconds);
            base.Commit();
        }
    }
}
