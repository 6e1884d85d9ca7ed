/*
 * Searches the target for each character the configuration lists as forbidden. For each one found
 * it records a warning at its first occurrence, naming the character and its decimal code. Marker
 * characters are never matched, and the check does nothing when the list is empty.
 */
using RentaZo.QAInterfaces;
using RentaZo.CoreStructures;


namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Handles "Forbidden character" checking type.
    /// </summary>
    internal class ForbiddenCharacter : QACheckerBase
    {
        public ForbiddenCharacter(ProblemNameRegistry reg) : base()
        {
            reg.Add(120,     QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckForbiddenCharacters;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            // Getting variables
            QAConfigurations Config = ie.Config;
            char[] forbidden = Config.ForbiddenCharacters;
            Segment source = unit.Source;
            Segment target = unit.Target;

            // Checking for settings
            if ((false == Config.CheckForbiddenCharacters) || (0 == Config.ForbiddenCharacters.Length))
                return;

            // Iterating the forbidden characters
            foreach (char item in forbidden)
            {
                //Shows the prentesis value of the character (decimal)
                string code = ((int)item).ToString("d");

                #region Algorythm

                // Only the first non-marker occurrence is reported; later occurrences of the same
                // character add nothing. Example: forbidden '#' in "a#b#" gives index 1 only.
                int index = -1;

                for (int i = 0; i < target.FinalText.Length; i++) 
                {
                    if (!target.FinalText[i].IsMarker && target.FinalText[i].CharValue == item)
                    {
                        index = i;
                        break;
                    }
                }
                if (index != -1)
                {
                    // The message arguments are the character and its decimal code, so '#' is
                    // shown with "35".
                    ewr.AddWarningUsingFinalPosition(target, 120,
                        1,
                        new string[] { item.ToString(), code }, true,
                        index, 1, target.GetHashCode(),
                        false, null, true, false);
                }
                #endregion
            }
        }
    }
}
