/*
 * Holds a context message: a dictation language and its command phrases. A null or empty language,
 * or a null phrase array, throws ArgumentNullException; an empty phrase array is accepted.
 */
using System;

namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoContextParams
    {
        public readonly string DictationLanguage;
        public readonly string[] CommandPhrases;
        public RentaZoContextParams(string dictationLanguage, string[] commandPhrases)
        {
            if (string.IsNullOrEmpty(dictationLanguage))
            {
                throw new ArgumentNullException(nameof(dictationLanguage));
            }
            if (commandPhrases == null)
            {
                throw new ArgumentNullException(nameof(commandPhrases));
            }
            DictationLanguage = dictationLanguage;
            CommandPhrases = commandPhrases;
        }
    }
}
