/*
 * Builds the parsed filter for the local project list search. The user's search expression and the
 * project filter are joined with AND and tokenized, and any token matching the NoDateRestriction
 * keyword is dropped before the syntax tree is built. A pre-filter that keeps recently due,
 * created or accessed projects is added only if nothing was dropped.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project;

internal class LocalProjectSearchAnalysisCoordinator : DefaultAnalysisCoordinator<ProjectItemViewModel>
{
    public override FreeTextSearchParseResult<ProjectItemViewModel> GetParseResult(
        FreeTextSearchParams searchParams)
    {
        // Throws InvalidCastException unless the caller passes LocalProjectSearchParams.
        var localProjectSearchParams = (LocalProjectSearchParams)searchParams;
        // The parentheses keep each side intact: search "a OR b" with filter "c" becomes "(a OR b)
        // AND (c)", not a OR (b AND c).
        var expression =
            "(" + localProjectSearchParams.SearchExpression + ") AND (" +
            localProjectSearchParams.ProjectFilter + ")";
        // Stays true, and so adds the 30-day pre-filter, only when the loop removes no token.
        var noDateRestriction = true;
        var analyzed = lexicalAnalyzer.Analyze(expression);
        for (var i = 0; i < analyzed.Count; i++)
        {
            if (!GlobalScope.GetMatchingKeywords(analyzed[i].Text)
                    .Any(k => k.LangElementID == "NoDateRestriction"))
            {
                if (!string.IsNullOrEmpty(localProjectSearchParams.ProjectFilter)) continue;
                if (!GlobalScope.GetMatchingKeywords(localProjectSearchParams.ProjectFilter).Any(k => k.LangElementID == "NoDateRestriction")) continue;
            }

            analyzed.RemoveAt(i);
            // Steps back so that the token shifting into slot i is checked next; with tokens [a,
            // K, b], K is removed at 1 and b is then checked at 1.
            i--;
            noDateRestriction = false;
        }

        var parameter1 = Expression.Parameter(typeof(ProjectItemViewModel));
        var compiled = syntaxAnalyzer.ConstructSyntaxTree(parameter1, analyzed);
        var result = new FreeTextSearchParseResult<ProjectItemViewModel>(parameter1, compiled, GlobalScope);
        if (noDateRestriction)
        {
            // Keeps a project when its reference date is later than 30 days ago, or when
            // LastAccessed lies less than 30 days back. The reference date is Created in local
            // time if Deadline is null or the minimum stamp, and otherwise Deadline in local time.
            // A deadline 10 days ago passes; one 40 days ago passes only through recent access.
            var parameter2 = Expression.Parameter(typeof(ProjectItemViewModel), "project");
            var preFilterLambda =Expression.Lambda<Func<ProjectItemViewModel, bool>>(Expression.OrElse(
                        Expression.GreaterThan(
                        Expression.Condition(Expression.OrElse(
                                Expression.Equal(Expression.Property(parameter2, nameof(ProjectItemViewModel.Deadline)),
                                    Expression.Constant(null, typeof(Bridarix.Utils.TimeStamp))),
                                Expression.Property(
                                    Expression.Property(parameter2, nameof(ProjectItemViewModel.Deadline)),
                                    typeof(Bridarix.Utils.TimeStamp).GetProperty("IsMinTimeStamp"))),
                            Expression.Call(Expression.Property(parameter2, nameof(ProjectItemViewModel.Created)),
                                typeof(DateTime).GetMethod("ToLocalTime")),
                            Expression.Call(
                                Expression.Property(parameter2, nameof(ProjectItemViewModel.Deadline)),
                                typeof(Bridarix.Utils.TimeStamp).GetMethod("AsLocalDateTime"))),
                        Expression.Call(Expression.Property(null, typeof(DateTime).GetProperty("Now")),
                            typeof(DateTime).GetMethod("AddDays", new[] { typeof(double) }),
                            Expression.Constant(-30d)
                        )),
                    Expression.LessThan(Expression.Property(null, typeof(DateTime).GetProperty("Now")),
                        Expression.Add(Expression.Property(parameter2, nameof(ProjectItemViewModel.LastAccessed)),
                            Expression.Call(null,
                                typeof(TimeSpan).GetMethod("FromDays", new[] { typeof(double) }),
                                Expression.Constant(30d)))
                    )), parameter2);
            result.AddPreFilter(preFilterLambda);
        }

        return result;
    }
}
