/*
 * Carries a ProjectDocumentScope and a StatisticsOptions object as one immutable record value.
 * Both fields are references, and equality, hashing and printing pass each to its own type's
 * Equals, GetHashCode and ToString. How two requests compare or print therefore depends on those
 * types. The record fixes only which objects are stored, not their contents.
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
    public record  BeginStatistics_projectdocumentscope_statisticsoptions_REQUEST
    {
        /// <summary>
        /// Held by reference, so later changes to the scope object's state show up through this
        /// request.
        /// </summary>
        private readonly global::RentaZo.Networking.Common.ServerProject.ProjectDocumentScope _scope;
        private readonly global::RentaZo.Networking.Common.ServerProject.StatisticsOptions _options;

        public BeginStatistics_projectdocumentscope_statisticsoptions_REQUEST(global::RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope, global::RentaZo.Networking.Common.ServerProject.StatisticsOptions options)
        {
            this._scope = scope;
            this._options = options;
        }

        /// <summary>
        /// Equals compares this Type, so an instance of a derived record never equals one of this
        /// exact type.
        /// </summary>
        protected virtual global::System.Type EqualityContract => typeof(BeginStatistics_projectdocumentscope_statisticsoptions_REQUEST);

        public global::RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope { get => _scope; init => _scope = value; }
        /// <summary>
        /// A with expression copies both references, so the copy shares scope and options with the
        /// original unless new ones are assigned.
        /// </summary>
        public global::RentaZo.Networking.Common.ServerProject.StatisticsOptions options { get => _options; init => _options = value; }

        /// <summary>
        /// Both fields start null, so readers of an instance built this way must handle null until
        /// an initializer sets them.
        /// </summary>
        public BeginStatistics_projectdocumentscope_statisticsoptions_REQUEST() : this(null ,null )
        { }

        public override string ToString()
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            builder.Append("BeginStatistics_projectdocumentscope_statisticsoptions_REQUEST");
            builder.Append(" { ");
            // The true result from PrintMembers places a space before the closing brace.
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException rather than overflowing the stack, since
            // the nested scope and options may print further objects.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("scope = ");
            // Append(object) writes scope.ToString(), and a null scope writes nothing after "scope
            // = ".
            builder.Append(scope);
            builder.Append(", ");
            builder.Append("options = ");
            builder.Append(options);

            return true;
        }
        /// <summary>
        /// Computes (contract * -1521134295 + scope) * -1521134295 + options from the three hashes.
        /// A null field contributes 0, so two requests with both fields null hash the same.
        /// </summary>
        public override int GetHashCode()
        => ((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::RentaZo.Networking.Common.ServerProject.ProjectDocumentScope>.Default.GetHashCode(_scope)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::RentaZo.Networking.Common.ServerProject.StatisticsOptions>.Default.GetHashCode(_options));

        /// <summary>
        /// Checks reference identity, then null, then the contract type, then scope and finally
        /// options, each through its own type's Equals.
        /// </summary>
        public virtual bool Equals(BeginStatistics_projectdocumentscope_statisticsoptions_REQUEST other)
        => ((object)this == (object)other) || ((object)other != null && EqualityContract == other.EqualityContract
                && global::System.Collections.Generic.EqualityComparer<global::RentaZo.Networking.Common.ServerProject.ProjectDocumentScope>.Default.Equals(_scope, other._scope)
                && global::System.Collections.Generic.EqualityComparer<global::RentaZo.Networking.Common.ServerProject.StatisticsOptions>.Default.Equals(_options, other._options));
        /// <summary>
        /// The outputs follow constructor order: scope first, then options, both as the stored
        /// references.
        /// </summary>
        public void Deconstruct(out global::RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope, out global::RentaZo.Networking.Common.ServerProject.StatisticsOptions options)
        {
            scope = this.scope;
            options = this.options;
        }
    }
}
