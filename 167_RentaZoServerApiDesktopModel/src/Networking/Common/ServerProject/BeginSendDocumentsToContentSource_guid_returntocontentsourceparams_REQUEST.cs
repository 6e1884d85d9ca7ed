/*
 * Carries a server project Guid and a ReturnToContentSourceParams object as one immutable record
 * value. Equality, hashing, text output and deconstruction are all built from those two fields.
 * For the options object, comparison, hashing and printing defer to that type's own Equals,
 * GetHashCode and ToString. How two requests compare and how they print therefore depends partly
 * on that type.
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
    public record  BeginSendDocumentsToContentSource_guid_returntocontentsourceparams_REQUEST
    {
        private readonly global::System.Guid _serverProjectGuid;
        /// <summary>
        /// Only which options object is stored is fixed. That object's own state can still change
        /// after construction.
        /// </summary>
        private readonly global::RentaZo.Networking.Common.ServerProject.ContentProvider.ReturnToContentSourceParams _options;

        public BeginSendDocumentsToContentSource_guid_returntocontentsourceparams_REQUEST(global::System.Guid serverProjectGuid, global::RentaZo.Networking.Common.ServerProject.ContentProvider.ReturnToContentSourceParams options)
        {
            this._serverProjectGuid = serverProjectGuid;
            this._options = options;
        }

        /// <summary>
        /// Equals compares this Type, so a derived record instance never equals one of this exact
        /// type even when its fields match.
        /// </summary>
        protected virtual global::System.Type EqualityContract => typeof(BeginSendDocumentsToContentSource_guid_returntocontentsourceparams_REQUEST);

        public global::System.Guid serverProjectGuid { get => _serverProjectGuid; init => _serverProjectGuid = value; }
        /// <summary>
        /// A with expression copies this reference, so the copy shares the same options object
        /// unless a new one is assigned.
        /// </summary>
        public global::RentaZo.Networking.Common.ServerProject.ContentProvider.ReturnToContentSourceParams options { get => _options; init => _options = value; }

        /// <summary>
        /// options starts null here, so readers of an instance built this way must expect null
        /// until an initializer sets it.
        /// </summary>
        public BeginSendDocumentsToContentSource_guid_returntocontentsourceparams_REQUEST() : this(default(global::System.Guid) ,null )
        { }

        public override string ToString()
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            builder.Append("BeginSendDocumentsToContentSource_guid_returntocontentsourceparams_REQUEST");
            builder.Append(" { ");
            // The true result from PrintMembers adds a space before the closing brace.
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException rather than overflowing the stack if
            // printing the options object recurses deeply.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("serverProjectGuid = ");
            builder.Append(serverProjectGuid.ToString());
            builder.Append(", ");
            builder.Append("options = ");
            // Append(object) writes options.ToString(). A null options writes nothing, so the text
            // then ends "options =  }".
            builder.Append(options);

            return true;
        }
        /// <summary>
        /// Combines the hashes as h = h * -1521134295 + next over the contract type, the Guid and
        /// then options. A null options contributes 0, and a non-null one contributes whatever its
        /// GetHashCode returns.
        /// </summary>
        public override int GetHashCode()
        => ((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_serverProjectGuid)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::RentaZo.Networking.Common.ServerProject.ContentProvider.ReturnToContentSourceParams>.Default.GetHashCode(_options));

        /// <summary>
        /// EqualityComparer.Default calls the options type's Equals, and that comparison runs only
        /// after the contract and the Guid already match.
        /// </summary>
        public virtual bool Equals(BeginSendDocumentsToContentSource_guid_returntocontentsourceparams_REQUEST other)
        => ((object)this == (object)other) || ((object)other != null && EqualityContract == other.EqualityContract
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_serverProjectGuid, other._serverProjectGuid)
                && global::System.Collections.Generic.EqualityComparer<global::RentaZo.Networking.Common.ServerProject.ContentProvider.ReturnToContentSourceParams>.Default.Equals(_options, other._options));
        /// <summary>
        /// The outputs follow constructor order: serverProjectGuid first, then the same options
        /// reference that is stored.
        /// </summary>
        public void Deconstruct(out global::System.Guid serverProjectGuid, out global::RentaZo.Networking.Common.ServerProject.ContentProvider.ReturnToContentSourceParams options)
        {
            serverProjectGuid = this.serverProjectGuid;
            options = this.options;
        }
    }
}
