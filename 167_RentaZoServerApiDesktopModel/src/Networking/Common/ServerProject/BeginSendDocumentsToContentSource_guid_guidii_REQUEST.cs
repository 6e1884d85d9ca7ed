/*
 * Carries a server project Guid and an array of document Guids as one immutable record value.
 * Equality, hashing, text output and deconstruction each read those two fields. The array is held
 * by reference: the constructor, init accessor, getter and Deconstruct all pass the same instance
 * through. Changes made to that array after construction therefore show up wherever the request is
 * read.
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
    public record  BeginSendDocumentsToContentSource_guid_guidii_REQUEST
    {
        private readonly global::System.Guid _serverProjectGuid;
        private readonly global::System.Guid[] _documentGuids;

        public BeginSendDocumentsToContentSource_guid_guidii_REQUEST(global::System.Guid serverProjectGuid, global::System.Guid[] documentGuids)
        {
            this._serverProjectGuid = serverProjectGuid;
            this._documentGuids = documentGuids;
        }

        /// <summary>
        /// Part of Equals, so an instance of a derived record type never equals one of this exact
        /// type.
        /// </summary>
        protected virtual global::System.Type EqualityContract => typeof(BeginSendDocumentsToContentSource_guid_guidii_REQUEST);

        public global::System.Guid serverProjectGuid { get => _serverProjectGuid; init => _serverProjectGuid = value; }
        /// <summary>
        /// A with expression copies the array reference, so the old and new requests share one
        /// array unless a new one is assigned here.
        /// </summary>
        public global::System.Guid[] documentGuids { get => _documentGuids; init => _documentGuids = value; }

        /// <summary>
        /// documentGuids starts null here. Code that reads it from an instance built this way,
        /// without an initializer, must handle null.
        /// </summary>
        public BeginSendDocumentsToContentSource_guid_guidii_REQUEST() : this(default(global::System.Guid) ,null )
        { }

        public override string ToString()
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            builder.Append("BeginSendDocumentsToContentSource_guid_guidii_REQUEST");
            builder.Append(" { ");
            // When PrintMembers returns true, a space is placed before the closing brace.
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
        {
            // Guards against stack overflow during deeply nested printing by throwing
            // InsufficientExecutionStackException instead.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("serverProjectGuid = ");
            builder.Append(serverProjectGuid.ToString());
            builder.Append(", ");
            builder.Append("documentGuids = ");
            // Append(object) writes the array's type name, "System.Guid[]", not its elements. A
            // null array writes nothing after "documentGuids = ".
            builder.Append(documentGuids);

            return true;
        }
        /// <summary>
        /// The array contributes its reference-based hash, so two arrays holding the same Guids
        /// usually hash differently. A null array contributes 0.
        /// </summary>
        public override int GetHashCode()
        => ((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_serverProjectGuid)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid[]>.Default.GetHashCode(_documentGuids));

        /// <summary>
        /// Arrays compare by reference here. Two requests with separate arrays holding identical
        /// Guids are unequal, while two holding the same array instance, or both holding null, are
        /// equal.
        /// </summary>
        public virtual bool Equals(BeginSendDocumentsToContentSource_guid_guidii_REQUEST other)
        => ((object)this == (object)other) || ((object)other != null && EqualityContract == other.EqualityContract
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_serverProjectGuid, other._serverProjectGuid)
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid[]>.Default.Equals(_documentGuids, other._documentGuids));
        /// <summary>
        /// Returns the stored array itself, so edits through the deconstructed variable change this
        /// request's contents.
        /// </summary>
        public void Deconstruct(out global::System.Guid serverProjectGuid, out global::System.Guid[] documentGuids)
        {
            serverProjectGuid = this.serverProjectGuid;
            documentGuids = this.documentGuids;
        }
    }
}
