/*
 * Holds the names of the meta definition classes as string constants, one per kind, each exactly
 * equal to its class name, for code that has to name a kind as text. Because the match is by
 * spelling only, renaming a class without changing its constant would make the two disagree.
 */
namespace RentaZo.Termbase.Common
{
    public class TBMetaDefinitionTypes
    {
        public const string TBBooleanMetaDefinition = "TBBooleanMetaDefinition";
        public const string TBCaseSenseMetaDefinition = "TBCaseSenseMetaDefinition";
        public const string TBDateTimeMetaDefinition = "TBDateTimeMetaDefinition";
        public const string TBFloatingPointMetaDefinition = "TBFloatingPointMetaDefinition";
        public const string TBImageMetaDefinition = "TBImageMetaDefinition";
        public const string TBIntegerMetaDefinition = "TBIntegerMetaDefinition";
        public const string TBIntegerVectorMetaDefinition = "TBIntegerVectorMetaDefinition";
        public const string TBPartialMatchMetaDefinition = "TBPartialMatchMetaDefinition";
        public const string TBStringMetaDefinition = "TBStringMetaDefinition";
        public const string TBValueSetMetaDefinition = "TBValueSetMetaDefinition";
    }
}
