/*
 * Telemetry labels for the ways a view can be created from documents.
 */
namespace RentaZo.Project.Telemetry
{
    internal enum CommonCreateViewActionTypes
    {
        SimplyGlueDocumentsTogether,
        ExtractRepetitions,
        OnlyRowsThatAre,
        SplitDocument
    }
}
