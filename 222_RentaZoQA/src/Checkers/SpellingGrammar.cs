/*
 * Reports spelling and grammar problems in the target text through the environment's spelling and
 * grammar provider. It does nothing without a provider, with both checks switched off, or when the
 * provider is neither ready nor able to initialise. Spelling runs before grammar, so a null
 * grammar result never suppresses spelling warnings already recorded.
 */
using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;

namespace RentaZo.QA.Checkers
{
	internal class SpellingGrammar : QACheckerBase
	{
		public SpellingGrammar(ProblemNameRegistry reg)
		{
			reg.Add(161, QADefaultSeverity.Warning_CanChange);
			reg.Add(162, QADefaultSeverity.Warning_CanChange);
		}

		public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			if (ie.SpellingGrammarProvider == null)
			{
				return;
			}
			if (!ie.Config.CheckSpelling && !ie.Config.CheckGrammar)
			{
				return;
			}
			doCheck(unit, ie, ewr);
		}

		private void doCheck(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
			// Initialisation is attempted only when the provider is not ready; if it fails, the
			// segment is silently left unchecked.
			if (!ie.SpellingGrammarProvider.IsReadyForUsage && !ie.SpellingGrammarProvider.TryEnsureInitialized())
            {
				return;
            }
			Segment target = unit.Target;
			string langCode = ie.LanguagePair.Target.LangCode;
			if (ie.Config.CheckSpelling)
            {
				var normalizedWords = ie.SpellingGrammarProvider.NormalizeWords(target);
				foreach (RentaZo.CoreStructures.AnalyzedSegment.Word word in normalizedWords)
				{
					// Word offsets index the plain text, which is also the string the warning
					// parameters are cut from.
					var wordAsString = target.FinalView.PlainText.Substring(word.Start, word.Length);
					if (!ie.SpellingGrammarProvider.IsWordCorrect(wordAsString))
					{
						// Only one suggestion is requested. When suggestions are skipped, the
						// empty list selects the "skipped" resource text rather than the "no
						// suggestions" text.
						var suggestions = ie.Config.SpellingSkipSuggestions ? new System.Collections.Generic.List<string>() : ie.SpellingGrammarProvider.GetSuggestions(wordAsString, 1);
						string suggestion;
						if (suggestions.Count > 0)
						{
							suggestion = suggestions[0];
						}
						else
                        {
							string resourceKey = ie.Config.SpellingSkipSuggestions ? "SpellingGrammar.SkippedSuggestions.Short" : "SpellingGrammar.NoSuggestions.Short";
							suggestion = Common.RentaZoResourceManager.Instance.GetString(resourceKey);
                        }
						string[] parameters = new string[] { wordAsString, suggestion };
						ewr.AddWarningUsingFinalPosition(target, 161, 7, parameters, true, word.Start, word.Length, target.GetHashCode(), false, null, true, false);
					}
				}
			}

			if (ie.Config.CheckGrammar)
            {
				var errors = ie.SpellingGrammarProvider.CheckGrammar(target.FinalView.PlainText);

				if (errors == null)
                {
					return;
                }

				foreach (var error in errors)
                {
					// Grammar error offsets refer to the plain text and are mapped to final
					// positions, which also count markers, so the warning lands on the right span
					// when tags are present.
					var range = target.FinalPlainTextRange2FinalRange(error.Start, error.Length);
					var parameters = new string[] { target.FinalView.PlainText.Substring(error.Start, error.Length) };
					ewr.AddWarningUsingFinalPosition(target, 162, 7, parameters, true, range.Start, range.Length, target.GetHashCode(), false, null, false, false);
				}
            }
		}

		public override bool Enabled(QAConfigurations qaConfig)
		{
			return qaConfig.CheckSpelling || qaConfig.CheckGrammar;
		}
	}
}
