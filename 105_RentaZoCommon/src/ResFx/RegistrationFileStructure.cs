/*
 * Holds the XML element and attribute names used by resource registry files. A root element
 * carries version and resource-type attributes and contains Resource elements, which hold
 * per-resource tags for timestamp, identity, file, flags, naming, languages, restriction and
 * master resource. A separate root name is used for exported resources.
 */
namespace RentaZo.Common.ResFx
{
    public static class RegistrationFileStructure
    {
        public const string Tag_Root = "RentaZoResourceRegistry";
        /// <summary>
        /// The Att_ prefix marks attribute names and Tag_ marks element names. Changing any value
        /// would stop existing registry files from being read by name.
        /// </summary>
        public const string Att_Version = "Version";
        public const string Att_ResourceType = "ResourceType";
        public const string Tag_Resource = "Resource";

        public const string Tag_Timestamp = "Timestamp";
        public const string Tag_Guid = "Guid";
        public const string Tag_FileName = "FileName";
        public const string Tag_ReadOnly = "ReadOnly";

        public const string Tag_Published = "Published";

        public const string Tag_Name = "Name";
        public const string Tag_Description = "Description";
        public const string Tag_Language = "Language";
        public const string Tag_SourceLanguage = "SourceLanguage";
        public const string Tag_TargetLanguage = "TargetLanguage";

        public const string Tag_RestrictedProjectGuid = "RestrictedProjectGuid";

        public const string Tag_MasterResourceGuid = "MasterResourceGuid";

        /// <summary>
        /// "RentaZoResource" - We want to be compatible with the earlier format
        /// </summary>
        public const string Tag_ExportRoot = "RentaZoResource";
    }
}
