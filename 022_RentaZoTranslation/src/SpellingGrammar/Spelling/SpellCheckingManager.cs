/*
 * One process-wide manager lazily creates a single Word-based speller and shuts it down on
 * request.
 */
using RentaZo.Common.Interfaces;

namespace RentaZo.Translation.SpellingGrammar.Spelling
{
    public class SpellCheckingManager
    {
        private static SpellCheckingManager instance;

        public static SpellCheckingManager Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new SpellCheckingManager();
                }
                return instance; 
            }
        }

        private SpellCheckingManager()
        {}

        private ISpeller msWordSpellCheckEngine;
        /// <summary>
        /// The speller is created on first access; later reads return the same object until
        /// UnInitializeEngine clears it.
        /// </summary>
        public ISpeller MSWordSpellCheckEngine
        {
            get
            {
                if (msWordSpellCheckEngine == null)
                {
                    msWordSpellCheckEngine = new MSWordSpeller();
                }
                return msWordSpellCheckEngine;
            }
        }

        /// <summary>
        /// The speller is uninitialized with true, then the reference is dropped, so the next
        /// MSWordSpellCheckEngine read builds a fresh speller. When no speller exists it only
        /// clears the field.
        /// </summary>
        public void UnInitializeEngine()
        {
            if (msWordSpellCheckEngine != null)
            {
                msWordSpellCheckEngine.UnInitialize(true);
            }
            msWordSpellCheckEngine = null;
        }
    }
}
