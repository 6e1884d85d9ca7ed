/*
 * Groups a translation document core with its tag definition and two directory strings, skeleton
 * and preview.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Translation.Versioning
{
    public class VersionedDocumentData
    {
        public TranslationDocumentCore DocumentCore;
        public TagDefinition TagDefinition;
        public string SkeletonDirectory;
        public string PreviewDirectory;
    }
}
