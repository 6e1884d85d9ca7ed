// Project: RentaZo.Server.Api.Desktop.Model
// File: ServerProjectRequestDTOs.cs

using System;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// Each positional parameter becomes a public init-only property, and record equality compares
    /// these values, but the documentGuids array compares by reference, so two requests with equal
    /// but separate arrays are not equal.
    /// </summary>
    public record BeginLQAStatistics_REQUEST(
        Guid serverProjectGuid,
        Guid[]? documentGuids,
        LQAServerStatisticsOptions? options
    )
    {
        /// <summary>
        /// Yields serverProjectGuid equal to Guid.Empty and null documentGuids and options, so
        /// callers can create the record without arguments and fill it through object initializers.
        /// </summary>
        public BeginLQAStatistics_REQUEST() : this(default, null, null) { }
    }

    public record BeginModifyServerProject_REQUEST(
        Guid serverProjectGuid,
        ServerProjectModificationRequest? request,
        ProjectCreationType creationType
    )
    {
        /// <summary>
        /// creationType receives its enum's zero value.
        /// </summary>
        public BeginModifyServerProject_REQUEST() : this(default, null, default) { }
    }


    /// <summary>
    /// Addresses documents by project Guid plus document Guid array; the record below carries the
    /// same options but uses a ProjectDocumentScope instead.
    /// </summary>
    public record BeginPretranslationAndStatistics_guid_guidii_pretranslateoptions_statisticsoptions_REQUEST(
        Guid serverProjectGuid,
        Guid[]? documentGuids,
        PretranslateOptions? preTranslationOptions,
        StatisticsOptions? statisticsOptions
    )
    {
        public BeginPretranslationAndStatistics_guid_guidii_pretranslateoptions_statisticsoptions_REQUEST() : this(default, null, null, null) { }
    }

    public record BeginPretranslationAndStatistics_projectdocumentscope_pretranslateoptions_statisticsoptions_REQUEST(
        ProjectDocumentScope scope,
        PretranslateOptions? preTranslationOptions,
        StatisticsOptions? statisticsOptions
    )
    {
        /// <summary>
        /// scope also starts null here, although it is not declared nullable.
        /// </summary>
        public BeginPretranslationAndStatistics_projectdocumentscope_pretranslateoptions_statisticsoptions_REQUEST() : this(null, null, null) { }
    }

    public record BeginPretranslation_guid_guidii_pretranslateoptions_REQUEST(
        Guid serverProjectGuid,
        Guid[]? documentGuids,
        PretranslateOptions? options
    )
    {
        public BeginPretranslation_guid_guidii_pretranslateoptions_REQUEST() : this(default, null, null) { }
    }
    
    /// <summary>
    /// Same scope-based pairing as above, without statistics options.
    /// </summary>
    public record BeginPretranslation_projectdocumentscope_pretranslateoptions_REQUEST(
        ProjectDocumentScope scope,
        PretranslateOptions? options
    )
    {
        public BeginPretranslation_projectdocumentscope_pretranslateoptions_REQUEST() : this(null, null) { }
    }
}
