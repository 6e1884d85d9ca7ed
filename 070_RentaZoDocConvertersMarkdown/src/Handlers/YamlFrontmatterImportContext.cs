/*
 * Carries what the front matter Import needs: the import option, the embedded-object flag, whether
 * embedded objects are enabled, and the shared import context that holds the skeleton writer and
 * preview creator.
 */
namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class YamlFrontmatterImportContext
    {
        public YamlFrontmatterImportOptions YamlFrontmatterImportOptions { get; }
        public bool ImportYamlFrontmatterAsEmbeddedObject { get; }
        public ImportContext ImportContext { get; }
        /// <summary>
        /// This is read only on the embedded-object path, and when it is false that path writes
        /// nothing.
        /// </summary>
        public bool ImportEmbeddedObjects { get; }

        public YamlFrontmatterImportContext(YamlFrontmatterImportOptions yamlFrontmatterImportOptions, 
                                            bool importYamlFrontmatterAsEmbeddedObject, ImportContext importContext, 
                                            bool importEmbeddedObjects)
        {
            this.YamlFrontmatterImportOptions = yamlFrontmatterImportOptions;
            this.ImportYamlFrontmatterAsEmbeddedObject = importYamlFrontmatterAsEmbeddedObject;
            this.ImportContext = importContext;
            this.ImportEmbeddedObjects = importEmbeddedObjects;
        }
    }
}
