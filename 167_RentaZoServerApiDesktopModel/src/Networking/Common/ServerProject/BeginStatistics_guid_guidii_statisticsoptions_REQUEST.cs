/*
 * Carries a server project Guid, an array of document Guids and a StatisticsOptions object as one
 * immutable record value. Equality, hashing, text output and deconstruction are all built from the
 * three fields in declaration order. The array and the options are held by reference and passed
 * through unchanged by the constructor, the getters and Deconstruct. The array compares and hashes
 * by reference, while the options use their own type's Equals and GetHashCode.
 */
using System;
using ProtoBuf;
using RentaZo.Common.Job;
using RentaZo.Common.Framework;
using RentaZo.Common.Telemetry;
using RentaZo.Security.Model;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ContentProvider;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record  BeginStatistics_guid_guidii_statisticsoptions_REQUEST
    {
        private readonly global::System.Guid _serverProjectGuid;
        /// <summary>
        /// Shared with whoever supplied it, so changing its elements later changes what this
        /// request holds.
        /// </summary>
        private readonly global::System.Guid[] _documentGuids;
        private readonly global::RentaZo.Networking.Common.ServerProject.StatisticsOptions _options;

        public BeginStatistics_guid_guidii_statisticsoptions_REQUEST(global::System.Guid serverProjectGuid, global::System.Guid[] documentGuids, global::RentaZo.Networking.Common.ServerProject.StatisticsOptions options)
        {
            this._serverProjectGuid = serverProjectGuid;
            this._documentGuids = documentGuids;
            this._options = options;
        }

        /// <summary>
        /// Equals compares this Type, so a derived record instance is never equal to one of this
        /// exact type.
        /// </summary>
        protected virtual global::System.Type EqualityContract => typeof(BeginStatistics_guid_guidii_statisticsoptions_REQUEST);

        public global::System.Guid serverProjectGuid { get => _serverProjectGuid; init => _serverProjectGuid = value; }
        /// <summary>
        /// A with expression copies the array reference, so both requests share one array unless a
        /// new one is assigned here.
        /// </summary>
        public global::System.Guid[] documentGuids { get => _documentGuids; init => _documentGuids = value; }
        public global::RentaZo.Networking.Common.ServerProject.StatisticsOptions options { get => _options; init => _options = value; }

        /// <summary>
        /// Both reference fields start null, so an instance built here needs its initializer to set
        /// documentGuids and options before they can be read safely.
        /// </summary>
        public BeginStatistics_guid_guidii_statisticsoptions_REQUEST() : this(default(global::System.Guid) ,null ,null )
        { }

        public override string ToString()
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            builder.Append("BeginStatistics_guid_guidii_statisticsoptions_REQUEST");
            builder.Append(" { ");
            // A true result from PrintMembers puts a space before the closing brace.
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException instead of crashing if printing nests too
            // deeply.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("serverProjectGuid = ");
            builder.Append(serverProjectGuid.ToString());
            builder.Append(", ");
            builder.Append("documentGuids = ");
            // Writes the array's type name, "System.Guid[]", rather than its Guids, or nothing if
            // the array is null.
            builder.Append(documentGuids);
            builder.Append(", ");
            builder.Append("options = ");
            // Writes options.ToString(), or nothing when options is null.
            builder.Append(options);

            return true;
        }
        /// <summary>
        /// Folds each hash as h = h * -1521134295 + next, so the result is ((contract * m + guid) *
        /// m + array) * m + options with m = -1521134295, and it wraps on overflow in an unchecked
        /// context. A null array or a null options adds 0 at its step.
        /// </summary>
        public override int GetHashCode()
        => (((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_serverProjectGuid)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid[]>.Default.GetHashCode(_documentGuids)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::RentaZo.Networking.Common.ServerProject.StatisticsOptions>.Default.GetHashCode(_options));

        /// <summary>
        /// Checks reference identity, then null, then the contract type, and then the fields in
        /// order. The array matches only when both requests hold the same instance or both hold
        /// null.
        /// </summary>
        public virtual bool Equals(BeginStatistics_guid_guidii_statisticsoptions_REQUEST other)
        => ((object)this == (object)other) || ((object)other != null && EqualityContract == other.EqualityContract
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_serverProjectGuid, other._serverProjectGuid)
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid[]>.Default.Equals(_documentGuids, other._documentGuids)
                && global::System.Collections.Generic.EqualityComparer<global::RentaZo.Networking.Common.ServerProject.StatisticsOptions>.Default.Equals(_options, other._options));
        /// <summary>
        /// The outputs follow constructor order. documentGuids and options come out as the stored
        /// references, not copies.
        /// </summary>
        public void Deconstruct(out global::System.Guid serverProjectGuid, out global::System.Guid[] documentGuids, out global::RentaZo.Networking.Common.ServerProject.StatisticsOptions options)
        {
            serverProjectGuid = this.serverProjectGuid;
            documentGuids = this.documentGuids;
            options = this.options;
        }
    }
}
