/*
 * Parser strategy that tries to read each word as any kind of keyword: logical operator, filter
 * operator, property, filter expression or data expression. HandleNextWord takes the keywords
 * matching the word, tries them in order, stops at the first one that parses, and wraps expression
 * results in an OR builder that becomes one ParseUnit. A word with no matching keyword that is not
 * in the ignore list goes to PrepareSearch as free text. The ParseFrom* helpers consume words
 * through the shared index and rewind it on failure, so a failed candidate leaves the next one at
 * the keyword's own word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    public class ParseByEverything : ParserBase
    {
        protected override void HandleNextWord(ParameterExpression paramExpression, List<Word> words, string actWord, 
            ref int i, List<ParseUnit> parseUnitList)
        {
            // The index i is shared with ScanCriteria. The helpers leave it on the last word they
            // consumed, and the caller's loop increment moves past it.
            List<Keyword> matchingKWs = RootScope.GetMatchingKeywords(actWord);
            LogicalExpressionBuilder mainLogicalExpression = new LogicalExpressionBuilder(RootScope.GetLogicalOperator("Or"));
            if (matchingKWs.Count > 0)
            {
                int origPos = i;
                bool isStep = false;
                foreach (var keyWord in matchingKWs)
                {
                    // Once one candidate has succeeded, the remaining ones are skipped, so at most
                    // one interpretation per word reaches the output.
                    if (isStep)
                    {
                        continue;
                    }
                    
                    switch (keyWord.KeywordType)
                    {
                        case KeywordType.LogicalOperator:
                            // A logical operator becomes its own ParseUnit rather than an argument
                            // of the OR builder, so the method falls through to the end without
                            // adding an expression.
                            parseUnitList.Add(new ParseUnit(keyWord.ReferencedLanguageElement as LogicalOperator));
                            isStep = true;
                            break;
                        case KeywordType.FilterOperator:
                            // Each candidate starts again from the keyword's word.
                            i = origPos;
                            ParseState parseOperatorState = new ParseState
                                                            {
                                                                    Phase = ParsePhase.Operator
                                                            };
                            // The operator keyword has no property before it, so ParseFromOperator
                            // supplies candidate properties.
                            if (!ParseFromOperator(keyWord, parseOperatorState, ref i, words, RootScope))
                            {
                                break;
                            }
                            ExpressionBuilder operatorExpression = parseOperatorState.ToExpressionBuilder(paramExpression);
                            mainLogicalExpression.Arguments.Add(operatorExpression);
                            isStep = true;

                            break;
                        case KeywordType.Property:
                            i = origPos;
                            ParseState parsePropertyState = new ParseState
                                                            {
                                                                    Phase = ParsePhase.Property
                                                            };
                            if (!ParseFromProperty(keyWord.ReferencedLanguageElement as Property, parsePropertyState, ref i, words, RootScope))
                            {
                                break;
                            }
                            ExpressionBuilder propertyExpression = parsePropertyState.ToExpressionBuilder(paramExpression);
                            mainLogicalExpression.Arguments.Add(propertyExpression);
                            isStep = true;
                            break;
                        case KeywordType.FilterExpression:
                            i = origPos;
                            // A filter expression consumes only its keyword word; a null result
                            // means no free-searchable property accepts it.
                            ExpressionBuilder filterExpression = ParseFromFilterExpr(paramExpression, keyWord, ref i, words, RootScope);
                            if (filterExpression == null)
                            {
                                break;
                            }
                            mainLogicalExpression.Arguments.Add(filterExpression);
                            isStep = true;
                            break;
                        case KeywordType.DataExpression:
                                    // A data expression is a value-like keyword that becomes the
                                    // first argument of some property's default operator.
                                    ParseState parseState = new ParseState();
                            if (ParseFromDataExpr(keyWord, parseState, ref i, words, RootScope))
                            {
                                ExpressionBuilder expressionBuilder =
                                        parseState.ToExpressionBuilder(paramExpression);
                                        mainLogicalExpression.Arguments.Add(expressionBuilder);
                                        isStep = true;
                            }
                            break;
                    }
                }

                // If keywords matched but none parsed, nothing is added, and the word is not
                // retried as free text because of the else branch below.
                if (mainLogicalExpression.Arguments.Count > 0)
                {
                    parseUnitList.Add(new ParseUnit(mainLogicalExpression));
                    return;
                }
            }
            else if (!ignoreFromSearchList.Contains(actWord))
            {
                ExpressionBuilder searchExpressionBuilder = PrepareSearch(
                        paramExpression, ref i, words);
                if (searchExpressionBuilder != null)
                {
                    parseUnitList.Add(new ParseUnit(searchExpressionBuilder));
                }
            }
        }

        /// <summary>
        /// Reads a filter that starts with a property word. A property needs at least one word
        /// after it, and an optional property separator right after the name is skipped. A property
        /// that implements IParse reads its own following words first, and ParseByState then
        /// continues from the phase that Parse left in the state. Otherwise ParseByState starts at
        /// the Property phase on the word after the name.
        /// </summary>
        protected bool ParseFromProperty(Property prop, ParseState parseState, ref int pos, List<Word> words, Scope scope)
        {
            int origPos = pos;
            if (words.Count <= pos + 1)
            {
                return FailParse(ref pos, origPos);
            }
            pos++;
            if (words[pos].Text == scope.PropertySeparator) // property után van pont?
            {
                pos++;
            }
            if (words.Count <= pos)
            {
                return FailParse(ref pos, origPos);
            }

            parseState.Phase = ParsePhase.Property;

            if (prop is IParse)
            {
                bool result = (prop as IParse).Parse(ref pos, words, prop.Scope, parseState);
                if (!result)
                {
                    pos = origPos;
                    return FailParse(ref pos, origPos);
                }
                return ParseByState(parseState, ref pos, words, scope);
            }
            parseState.Property = prop;

            return ParseByState(parseState, ref pos, words, scope);
        }

        /// <summary>
        /// The candidate properties are the free-searchable ones whose scope contains this operator
        /// keyword. Each is tried from the word after the operator in the Operator phase.
        /// ExplicitOperator is left false, so that phase does not skip another word. A failed
        /// attempt rewinds pos to that word, so every candidate starts from the same place.
        /// </summary>
        protected bool ParseFromOperator(Keyword opKeyword, ParseState parseState, ref int pos, List<Word> words, Scope scope)
        {
            FilterOperator filterOp = opKeyword.ReferencedLanguageElement as FilterOperator;
            IEnumerable<Property> possibleProperties = RootScope.GetProperties().Where(p => p.FreeSearchable && p.Scope.ContainsKeyword(opKeyword));
            parseState.FilterOperator = filterOp;
            int origPos = pos;
            pos++;

            foreach (Property possibleProperty in possibleProperties)
            {
                parseState.Phase = ParsePhase.Operator;
                parseState.Property = possibleProperty;
                bool result = ParseByState(parseState, ref pos, words, scope);
                if (result)
                {
                    return true;
                }
            }

            return FailParse(ref pos, origPos);
        }

        /// <summary>
        /// For each candidate property, sets the property's default operator and puts the data
        /// expression in as an argument.
        /// </summary>
        protected bool ParseFromDataExpr(Keyword keyword, ParseState parseState, ref int pos, List<Word> words, Scope scope)
        {
            DataExpressionBuilder dataExpr = (keyword.ReferencedLanguageElement as DataExpressionBuilder);
            IEnumerable<Property> possibleProperties = RootScope.GetProperties().Where(p => p.FreeSearchable && p.Scope.ContainsKeyword(keyword));
            parseState.Phase = ParsePhase.Arguments;
            int origPos = pos;
            foreach (Property possibleProperty in possibleProperties)
            {
                pos = origPos + 1;
                parseState.Phase = ParsePhase.Arguments;
                parseState.Property = possibleProperty;
                parseState.FilterOperator = possibleProperty.DefaultOperator;
                parseState.Arguments.Clear();
                parseState.SetActualArgument(dataExpr);
                // If that single argument already completes the operator, for example when
                // ArgumentCount is 2 and one argument is needed, SetActualArgument has switched to
                // Qualifiers. In that case pos goes back to the keyword's word, because the
                // Qualifiers phase looks one word ahead. Otherwise argument reading continues from
                // the next word.
                if (parseState.Phase == ParsePhase.Qualifiers)
                {
                    pos = origPos;
                }
                bool result = ParseByState(parseState, ref pos, words, scope);
                if (result)
                {
                    return true;
                }
            }
            return FailParse(ref pos, origPos);
        }

        /// <summary>
        /// Consumes nothing beyond the keyword. For every free-searchable property whose scope
        /// holds the keyword, it builds a filter from the result of Clone() on the keyword's
        /// builder with that property, and ORs them all together.
        /// </summary>
        protected ExpressionBuilder ParseFromFilterExpr(ParameterExpression paramExpression, Keyword keyword, ref int pos, List<Word> words, Scope scope)
        {
            IEnumerable<Property> possibleProperties = RootScope.GetProperties().Where(p => p.FreeSearchable && p.Scope.ContainsKeyword(keyword));
            FilterExpressionBuilder filterExpressionBuilder = (keyword.ReferencedLanguageElement as FilterExpressionBuilder);

            LogicalOperator logOr = RootScope.GetLogicalOperator("Or");
            LogicalExpressionBuilder mainExpression = new LogicalExpressionBuilder(logOr);

            foreach (Property possibleProperty in possibleProperties)
            {
                ParseState parseState = new ParseState();
                parseState.CopyFromExpression(filterExpressionBuilder);
                parseState.Property = possibleProperty;
                ExpressionBuilder expressionBuilder = parseState.ToExpressionBuilder(paramExpression);
                mainExpression.Arguments.Add(expressionBuilder);
            }

            if (mainExpression.Arguments.Count > 0)
            {
                return mainExpression;
            }
            return null;
        }

    }
}
