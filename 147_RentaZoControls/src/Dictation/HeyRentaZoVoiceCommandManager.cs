/*
 * Finds and runs voice commands in recognized speech, using a command store that is loaded from
 * file when the manager is constructed. TryExecuteCommand walks the transcriptions in order and
 * picks, for each one, the longest stored command text it starts with. It hands that command to
 * the dictation target or, when there is no target, to an application command. GetCommandPhrases
 * lists the phrases for given command ids.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Controls.Dictation.Entities;
using System.Collections.Generic;
using RentaZo.Controls.Dictation.PersistedData;

namespace RentaZo.Controls.Dictation
{
    public class HeyRentaZoVoiceCommandManager : IHeyRentaZoVoiceCommandManager
    {
        public HeyRentaZoVoiceCommandManager() : this(null)
        {
        }

        public HeyRentaZoVoiceCommandManager(string filepath)
        {
            CommandStore = new DictationCommandStore(filepath);
            CommandStore.Load();
        }
        
        public DictationCommandStore CommandStore { get; }

        public PersistedDictationCommandsList GetStoredCommands()
        {
            return CommandStore.Data;
        }

        public void SaveCommands(PersistedDictationCommandsList commands)
        {
            CommandStore.Data = commands;
            CommandStore.Save();
        }

        public bool TryExecuteCommand(string[] recognizedText, IDictationTarget dictationTarget, DictationContext currentContext)
        {
            // An empty transcription array, a missing context or an unsupported language ends the
            // search before the store is read.
            if (recognizedText.Length < 1 || currentContext == null || !currentContext.IsDictationLanguageSupported)
            {
                return false;
            }

            var currentCommands = CommandStore[currentContext.DictationLanguage];
            foreach (var result in recognizedText)
            {
                int maxLength = -1;
                DictationCommand currentCommand = null;
                foreach (var c in currentCommands.Commands)
                {
                    if (!string.IsNullOrEmpty(c.Value?.Text) && c.Value.Text.Length > maxLength && result.StartsWith(c.Value.Text, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        maxLength = c.Value.Text.Length;
                        currentCommand = c.Value;
                    }
                }

                if (currentCommand != null)
                {
                    // A command without a parameter must equal the whole transcription; otherwise
                    // the next transcription is tried.
                    if (currentCommand.HasParameter || currentCommand.Text.Equals(result, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        var parameter = result.Substring(currentCommand.Text.Length).Trim();
                        var parameterStr = string.IsNullOrEmpty(parameter) ? null : parameter;
                        // A refused command does not end the search; the next transcription is
                        // tried.
                        if (executeCommand(dictationTarget, currentCommand, parameterStr))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool executeCommand(IDictationTarget dictationTarget, DictationCommand command, string param = null)
        {
            // When a target exists, it alone decides. A refusal returns false without trying the
            // application command.
            if (dictationTarget != null)
            {
                if (!dictationTarget.CanCommandExecute(command, param))
                {
                    return false;
                }
                dictationTarget.AsyncInvoke(
                        () => dictationTarget.ExecuteCommand(command, param));
                return true;
            }
            if (!string.IsNullOrEmpty(command.RenraTormandId))
            {
                var mqCommand = AppModel.Instance.CommandManager.GetCommand(command.RenraTormandId);
                if (mqCommand == null || !mqCommand.IsEnabled)
                {
                    return false;
                }
                // Runs on the main form's thread with a null argument. True is returned right
                // after the call is handed to AsyncInvoke.
                ThreadParentFormHelper.ApplicationMainForm.AsyncInvoke(() => mqCommand.Execute(null));
                return true;
            }

            return false;
        }

        public string[] GetCommandPhrases(string language, string[] dictationCommandIds)
        {
            var currentCommands = CommandStore[language];
            var commandPhrases = new List<string>();
            // The result follows the order of the ids. Unknown ids and commands with empty text
            // are skipped, and a repeated id adds its phrase again.
            foreach (var i in dictationCommandIds)
            {
                if (currentCommands.Commands.TryGetValue(i, out var cmd))
                {
                    if (!string.IsNullOrEmpty(cmd.Text))
                    {
                        commandPhrases.Add(cmd.Text);
                    }
                }
            }

            return commandPhrases.ToArray();
        }
    }
}
