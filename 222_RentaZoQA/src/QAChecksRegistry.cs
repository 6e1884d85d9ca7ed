/*
 * Builds the fixed set of checker instances once and pairs each with one of three problem-name
 * registries, one per provider ID: tags, XML and general QA. Each checker receives its registry in
 * its constructor, and the same registry is stored beside it in the wrapper. Recorders created
 * later resolve that checker's codes against the right provider. Checkers are kept in three lists
 * by kind: simple, two-phase and batch. QASegmentInfoProvider runs each list in insertion order.
 * The registries are also flattened into code-to-name summaries.
 */
using RentaZo.QA.Checkers;
using RentaZo.QA.Checkers.NumberFormatting;
using RentaZo.QA.TagErrorCheckers;
using RentaZo.QA.XmlCheckers;
using System.Collections.Generic;

namespace RentaZo.QA
{
    public class QAChecksRegistry
    {
		/// <summary>
		/// One registry per provider is shared by every checker of that provider, so their codes
		/// live in one space per provider.
		/// </summary>
		private readonly ProblemNameRegistry problemsRegTags = new ProblemNameRegistry(CoreStructures.ErrorWarningProviderID.TagProviderID);
		private readonly ProblemNameRegistry problemsRegXml = new ProblemNameRegistry(CoreStructures.ErrorWarningProviderID.XmlProviderID);
		private readonly ProblemNameRegistry problemsRegQA = new ProblemNameRegistry(CoreStructures.ErrorWarningProviderID.QAProviderID);

		/// <summary>
		/// Insertion order here is the order in which the checkers run and append results.
		/// </summary>
		private readonly List<CheckerWithProblemNameReg<QACheckerBase>> simpleProcessors = new List<CheckerWithProblemNameReg<QACheckerBase>>();
		private readonly List<CheckerWithProblemNameReg<QATwoPhaseCheckerBase>> twoPhaseProcessors = new List<CheckerWithProblemNameReg<QATwoPhaseCheckerBase>>();
		private readonly List<CheckerWithProblemNameReg<QABatchCheckerBase>> batchProcessors = new List<CheckerWithProblemNameReg<QABatchCheckerBase>>();

		/// <summary>
		/// All checkers are created eagerly, one instance each. The same instance handles every
		/// segment that this registry's owner checks.
		/// </summary>
		public QAChecksRegistry()
		{
			//create checker instances
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new FormatTags(problemsRegTags), problemsRegTags));
			
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new CharsAndEntities(problemsRegXml), problemsRegXml));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new ConfigValidity(problemsRegXml), problemsRegXml));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new InlineTagOrder(problemsRegXml), problemsRegXml));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new TargetValidity(problemsRegXml), problemsRegXml));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new TagOrder(problemsRegXml), problemsRegXml));

			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new TargetEqualsSource(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new EmptyTarget(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new InitialCapitalization(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new MultipleWhitespace(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new RentaZo.QA.Checkers.QuotationMarksBrackets(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new RentaZo.QA.Checkers.QASpaceSymbolsChecker(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new RentaZo.QA.Checkers.MultiplePunctuation(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new RentaZo.QA.Checkers.EndingPunctuation(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new TargetSegmentLength(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new WhitespaceAtEnd(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new NumberFormat(problemsRegQA, null, null), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new LangSpecificPunctuation(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new ForbiddenCharacter(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new BoldItalicUnderline(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new VeldeViklatable(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new DuplicateWords(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new SpellingGrammar(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new PixelLength(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new SpacesAroundTags(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new RegexMatch(problemsRegQA), problemsRegQA));
			simpleProcessors.Add(new CheckerWithProblemNameReg<QACheckerBase>(new TrackChanges(problemsRegQA), problemsRegQA));

			//two-phase
			twoPhaseProcessors.Add(new CheckerWithProblemNameReg<QATwoPhaseCheckerBase>(new TranslationConsistency(problemsRegQA), problemsRegQA));

			//batch processors
			batchProcessors.Add(new CheckerWithProblemNameReg<QABatchCheckerBase>(new TmAndCorpusMatch(problemsRegQA), problemsRegQA));
			// Batch checkers also run in single-segment mode, because QABatchCheckerBase wraps one
			// unit as one-element arrays.
			batchProcessors.Add(new CheckerWithProblemNameReg<QABatchCheckerBase>(new Terminology(problemsRegQA), problemsRegQA));
		}

		

		/// <summary>
		/// Keys are "&lt;provider int&gt;-&lt;code&gt;"; for example, provider value 1 and code 5
		/// give "1-5". The provider prefix keeps codes from different registries apart.
		/// Dictionary.Add throws only if one registry yields the same code twice.
		/// </summary>
		public Dictionary<string, string> GetProblemCodesAndNames()
		{
			Dictionary<string, string> ret = new Dictionary<string, string>();
			foreach (int code in problemsRegTags.GetProblemCodes())
			{
				ret.Add(((int)CoreStructures.ErrorWarningProviderID.TagProviderID).ToString() + "-" + code.ToString(),
					problemsRegTags.GetProblemName(code));
			}
			foreach (int code in problemsRegXml.GetProblemCodes())
			{
				ret.Add(((int)CoreStructures.ErrorWarningProviderID.XmlProviderID).ToString() + "-" + code.ToString(),
					problemsRegXml.GetProblemName(code));
			}
			foreach (int code in problemsRegQA.GetProblemCodes())
			{
				ret.Add(((int)CoreStructures.ErrorWarningProviderID.QAProviderID).ToString() + "-" + code.ToString(),
					problemsRegQA.GetProblemName(code));
			}

			return ret;
		}

		/// <summary>
		/// Returns the underlying list itself, not a copy. The same holds for the two methods
		/// below.
		/// </summary>
		internal IEnumerable<CheckerWithProblemNameReg<QACheckerBase>> EnumerateSimpleCheckers()
		{
			return simpleProcessors;
		}

		internal IEnumerable<CheckerWithProblemNameReg<QABatchCheckerBase>> EnumerateBatchCheckers()
		{
			return batchProcessors;
		}

		internal IEnumerable<CheckerWithProblemNameReg<QATwoPhaseCheckerBase>> EnumerateTwoPhaseCheckers()
		{
			return twoPhaseProcessors;
		}

		/// <summary>
		/// Binds a checker to the registry it was constructed with, so the runner can build a
		/// recorder with the matching registry.
		/// </summary>
		internal class CheckerWithProblemNameReg<TChecker>
			where TChecker : QACheckerBase
		{
			public readonly TChecker Checker;
			public readonly ProblemNameRegistry ProblemNameReg;

			public CheckerWithProblemNameReg(TChecker checker, ProblemNameRegistry problemNameReg)
			{
				Checker = checker;
				ProblemNameReg = problemNameReg;
			}
		}

		/// <summary>
		/// Immutable summary row of one check: provider, code, display name and default severity.
		/// </summary>
		public class CheckDescriptionWithSeverity
		{
			public readonly int ProviderID;
			public readonly int Code;
			public readonly string ProblemName;
			public readonly QADefaultSeverity DefaultSeverity;

			public CheckDescriptionWithSeverity(int providerID, int code, string problemName, QADefaultSeverity defaultSeverity)
			{
				ProviderID = providerID;
				Code = code;
				ProblemName = problemName;
				DefaultSeverity = defaultSeverity;
			}
		}

		/// <summary>
		/// Lazy iterator that walks the registries in the same order as GetProblemCodesAndNames:
		/// tags, then XML, then QA. Each enumeration queries the registries again.
		/// </summary>
		public IEnumerable<CheckDescriptionWithSeverity> EnumerateChecksSummary()
		{
			foreach (int code in problemsRegTags.GetProblemCodes())
			{
				yield return new CheckDescriptionWithSeverity(
					(int)CoreStructures.ErrorWarningProviderID.TagProviderID,
					code,
					problemsRegTags.GetProblemName(code),
					problemsRegTags.GetDefaultSeverity(code));
			}
			foreach (int code in problemsRegXml.GetProblemCodes())
			{
				yield return new CheckDescriptionWithSeverity(
					(int)CoreStructures.ErrorWarningProviderID.XmlProviderID,
					code,
					problemsRegXml.GetProblemName(code),
					problemsRegXml.GetDefaultSeverity(code));
			}
			foreach (int code in problemsRegQA.GetProblemCodes())
			{
				yield return new CheckDescriptionWithSeverity(
					(int)CoreStructures.ErrorWarningProviderID.QAProviderID,
					code,
					problemsRegQA.GetProblemName(code),
					problemsRegQA.GetDefaultSeverity(code));
			}
		}
	}
}
