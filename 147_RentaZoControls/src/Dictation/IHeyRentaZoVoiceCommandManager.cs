using RentaZo.Controls.Dictation.Commands;
using RentaZo.Controls.Dictation.Entities;
using RentaZo.Controls.Dictation.PersistedData;


namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Represents a HeyRentaZo voice command manager.
    /// </summary>
    public interface IHeyRentaZoVoiceCommandManager
    {
        /// <summary>
        /// Tries to execute the voice command based on the recognized text.
        /// </summary>
        /// <param name="recognizedText">The recognized text.</param>
        /// <param name="dictationTarget">The dictation target.</param>
        /// <param name="currentContext">The current context.</param>
        /// <returns>True if the voice command is executed successfully, False otherwise.</returns>
        bool TryExecuteCommand(string[] recognizedText, IDictationTarget dictationTarget, DictationContext currentContext);

        /// <summary>
        /// Gets the stored commands.
        /// </summary>
        /// <returns>The persisted dictation commands list.</returns>
        PersistedDictationCommandsList GetStoredCommands();

        /// <summary>
        /// Saves the commands.
        /// </summary>
        /// <param name="commands">The persisted dictation commands list.</param>
        void SaveCommands(PersistedDictationCommandsList commands);

        /// <summary>
        /// Gets the command phrases for the specified language and dictation commands.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="dictationCommandIds">The dictation command IDs.</param>
        /// <returns>The command phrases.</returns>
        string[] GetCommandPhrases(string language, string[] dictationCommandIds);
    }
}
