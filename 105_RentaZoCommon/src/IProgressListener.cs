namespace RentaZo.Common
{
    /// <summary>
    /// What the bilingual importers and XLIFF import policies report their progress to (177's BilingImporter,
    /// TranslationDocXliffImportPolicy, 120's BiLingImporter, 082's ConvertController, 193's import policies).
    /// No part holds it: written from those callers.
    /// </summary>
    public interface IProgressListener
    {
        /// <summary>
        /// True once the user cancelled; the importers stop reading at the next block.
        /// </summary>
        bool IsCancelled { get; }

        /// <summary>
        /// Step <paramref name="value"/> of the task numbered <paramref name="taskId"/> is reached.
        /// </summary>
        void HandleProgressChange(int taskId, int value);

        void HandleStatusChange(string text);
    }
}
