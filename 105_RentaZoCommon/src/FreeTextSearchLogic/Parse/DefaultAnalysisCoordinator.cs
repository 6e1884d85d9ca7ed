/*
 * Turns a search string into a filter over items of type T. Init builds a new repository through
 * Configurator and creates the lexical and syntax analyzers. GetParseResult needs Init to have run
 * first: it splits the text into words and builds the filter tree over a fresh parameter of type
 * T.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
	public class DefaultAnalysisCoordinator<T> : IAnalysisCoordinator<T>, IAnalysisCoordinatorBase
	{
		protected ILexicalAnalyzer lexicalAnalyzer;

		protected ISyntaxAnalyzer syntaxAnalyzer;

		public Scope GlobalScope { get; private set; }

		public ILexicalAnalyzer LexicalAnalyzer { get; private set; }

		public virtual FreeTextSearchParseResult<T> GetParseResult(FreeTextSearchParams searchParams)
		{
			ParameterExpression parameterExpression = Expression.Parameter(typeof(T));
			List<Word> list = this.lexicalAnalyzer.Analyze(searchParams.SearchExpression);
			ExpressionBuilder filter = this.syntaxAnalyzer.ConstructSyntaxTree(parameterExpression, list);
			FreeTextSearchParseResult<T> freeTextSearchParseResult = new FreeTextSearchParseResult<T>(parameterExpression, filter, this.GlobalScope);
			return freeTextSearchParseResult;
		}

		public void Init(ICustomConfigurator config, Glossary glossary)
		{
			ElementRepository repo = new ElementRepository();
			Configurator configurator = new Configurator(repo, config);
			this.GlobalScope = configurator.Scope;
			// The property and the field hold the same analyzer; GetParseResult reads the field.
			this.LexicalAnalyzer = (lexicalAnalyzer = new LexicalAnalyzer(glossary));
			this.syntaxAnalyzer = new SyntaxAnalyzer(this.GlobalScope, config.Parser);
		}
	}
}
