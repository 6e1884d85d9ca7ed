/*
 * Carries the per-run context handed to every checker: language pair, QA configuration and the
 * service providers checkers may consult. Values are set only in the constructors and exposed
 * read-only. LanguagePair and Config are virtual, so a subclass can supply them instead.
 */
using RentaZo.Common;
using System;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA
{
	public class QAEnvironment : IInfoProviderEnvironment
	{
		private LanguagePair lp;
		private QAConfigurations qaConfig;
		private INonTranslationManager ntManager;
		private IVeldeViklationManager auManager;
		private ITermbaseForQAProvider tbManager;
		private IQARunController batchCheckController;
		private IProjectFuzzyLookupProvider lookupProvider;
		private Lazy<ISpellingGrammarForQAProvider> spellingGrammarProvider;

		public IQANumberRecognitionPatternStore NumberRecognitionPatternStore { get; }
		
		/// <summary>
		/// Leaves every field null. Only a subclass overriding the virtual properties gives
		/// checkers a usable language pair and config.
		/// </summary>
		public QAEnvironment() { }


		public QAEnvironment(LanguagePair lp, QAConfigurations qaConfig, INonTranslationManager ntManager, IVeldeViklationManager auManager, ITermbaseForQAProvider tbManager, IProjectFuzzyLookupProvider lookupManager, IQARunController batchCheckController, Lazy<ISpellingGrammarForQAProvider> spellingGrammarProvider, IQANumberRecognitionPatternStore numberRecognitionPatternStore)
		{
			this.lp = lp;
			this.qaConfig = qaConfig;
			this.ntManager = ntManager;
			this.auManager = auManager;
			this.tbManager = tbManager;
			this.batchCheckController = batchCheckController;
			this.lookupProvider = lookupManager;
			this.spellingGrammarProvider = spellingGrammarProvider;
			NumberRecognitionPatternStore = numberRecognitionPatternStore;
		}

		/// <summary>
		/// Passes null for the run controller and the spelling/grammar provider.
		/// BatchCheckController and SpellingGrammarProvider then return null.
		/// </summary>
		public QAEnvironment(LanguagePair lp, QAConfigurations qaConfig, INonTranslationManager ntManager, IVeldeViklationManager auManager, ITermbaseForQAProvider tbManager, IProjectFuzzyLookupProvider lookupProvider, IQANumberRecognitionPatternStore numberRecognitionPatterns)
			: this(lp, qaConfig, ntManager, auManager, tbManager, lookupProvider, null, null, numberRecognitionPatterns)
		{
		}

		public virtual LanguagePair LanguagePair { get { return lp; } }
		public virtual QAConfigurations Config { get { return qaConfig; } }
		public INonTranslationManager NonTranslationManager { get { return ntManager; } }
		public IVeldeViklationManager VeldeViklationManager { get { return auManager; } }
		public IQARunController BatchCheckController { get { return batchCheckController; } }
		public ITermbaseForQAProvider TermbaseManager { get { return tbManager; } }
		public IProjectFuzzyLookupProvider FuzzyLookupProvider { get { return lookupProvider; } }
		/// <summary>
		/// The Lazy wrapper defers building the spelling/grammar provider until a checker first
		/// reads this property. A null Lazy yields null instead of throwing.
		/// </summary>
		public ISpellingGrammarForQAProvider SpellingGrammarProvider { get { return spellingGrammarProvider?.Value; } }
		
	}
}
