/*
 * Holds the fixed string values recorded in telemetry for the pre-translate acceptance levels:
 * exact match, good match, any match, and exact match with context.
 */
namespace RentaZo.Project.Logic.Telemetry
{
    public static class PreTranslateAcceptanceTelemetry
    {
        public const string ExactMatch = "exactMatch";
        public const string GoodMatch = "goodMatch";
        public const string AnyMatch = "anyMatch";
        public const string ExactMatchWithContext = "exactMatchWithContext";
    }
}
