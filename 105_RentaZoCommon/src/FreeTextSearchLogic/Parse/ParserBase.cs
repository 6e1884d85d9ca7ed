/*
 * Shared driver for the parser strategies. ScanCriteria walks the token list, turns parentheses
 * into parenthesis units, and passes every other word to the subclass's HandleNextWord, which may
 * advance the index past the words it consumes. ParseByState is a recursive state machine over
 * ParseState.Phase, running Property, then Operator, then Arguments, then Qualifiers, then
 * Completed, and it rewinds the position through FailParse when a step fails. PrepareSearch is the
 * free-text fallback: it tries unknown text against every free-searchable property of a fitting
 * data type and ORs the successes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    public abstract class ParserBase : IParser
    {
        public Scope RootScope { get; set; }

        /// <summary>
        /// Separator words that are not searched as free text when no keyword matches them.
        /// </summary>
        protected List<string> ignoreFromSearchList = new List<string>
                                                      {
                                                              ":",
                                                              ">",
                                                              "=",
                                                              "<",
                                                              ">=",
                                                              "<=",
                                                              "=<",
                                                              "=<",
                                                              ","
                                                      };

        public List<ParseUnit> ScanCriteria(ParameterExpression paramExpression, List<Word> words)
        {
            List<ParseUnit> parseUnitList = new List<ParseUnit>();
            
            // HandleNextWord may move i forward to the last word it consumed, so the increment
            // here continues after it.
            for (int i = 0; i < words.Count; i++)
            {
                string actWord = words[i].Text;
                if (actWord == "(")
                {
                    parseUnitList.Add(new ParseUnit(ParseUnitType.LeftParenthesis));
                    continue;
                }
                if (actWord == ")")
                {
                    parseUnitList.Add(new ParseUnit(ParseUnitType.RightParenthesis));
                    continue;
                }
                HandleNextWord(paramExpression, words, actWord, ref i, parseUnitList);
            }
            return parseUnitList;
        }

        /// <summary>
        /// Consumes words from pos according to parseState.Phase and returns true when the state
        /// reaches Qualifiers or Completed. On a failure through FailParse, pos goes back to where
        /// this call started.
        /// </summary>
        protected bool ParseByState(ParseState parseState, ref int pos, List<Word> words, Scope scope)
        {
            int origPos = pos;

            switch (parseState.Phase)
            {
                case ParsePhase.Property:
                    Property prop = parseState.Property;
                    if (words.Count <= pos)
                    {
                        return FailParse(ref pos, origPos);
                    }
                    // If the word names a filter expression in the property's scope, that
                    // expression is stored and parsing succeeds at once. No further words are
                    // consumed, so pos stays on that word.
                    FilterExpressionBuilder filterExpressionBuilder =
                            prop.Scope.GetFilterExpressions(words[pos].Text).FirstOrDefault();
                    if (filterExpressionBuilder != null)
                    {
                        parseState.CopyFromExpression(filterExpressionBuilder);
                        parseState.Property = prop;
                        return true;
                    }

                    IEnumerable<FilterOperator> filterOperators = prop.Scope.GetFilterOperators(words[pos].Text);
                    List<FilterOperator> filterOps = new List<FilterOperator>();
                    // Words naming operators set ExplicitOperator so that the Operator phase steps
                    // past the operator word. Otherwise the property's default operator is used
                    // and the word is read as an argument. Each candidate operator restarts at
                    // lastPos.
                    if (filterOperators.Any())
                    {
                        filterOps = filterOperators.ToList();
                        parseState.ExplicitOperator = true;
                    }
                    else
                    {
                        filterOps.Add(prop.DefaultOperator);
                    }
                    int lastPos = pos;
                    foreach (FilterOperator filterOp in filterOps)
                    {
                        parseState.FilterOperator = filterOp;
                        pos = lastPos;
                        parseState.Phase = ParsePhase.Operator;
                        parseState.Property = prop;
                        if (ParseByState(parseState, ref pos, words, prop.Scope))
                        {
                            return true;
                        }
                    }
                    return FailParse(ref pos, origPos);
                case ParsePhase.Operator:
                    FilterOperator filterOpr = parseState.FilterOperator;
                    if (parseState.ExplicitOperator)
                    {
                        pos++;
                    }
                    // An operator that implements IParse reads its own words; any other operator
                    // goes straight to reading ArgumentCount minus one values.
                    if (!(filterOpr is IParse))
                    {
                        parseState.Phase = ParsePhase.Arguments;
                        return ParseByState(parseState, ref pos, words, scope) || FailParse(ref pos, origPos);
                    }
                    return (filterOpr as IParse).Parse(ref pos, words, scope, parseState) || FailParse(ref pos, origPos);
                case ParsePhase.Arguments:
                    filterOpr = parseState.FilterOperator;
                    // Before each value, one list separator token is skipped if present. A data
                    // expression of the property's Type is preferred, and otherwise the property's
                    // DataType parses the word.
                    for (int i = 0; i < (filterOpr.ArgumentCount - 1); i++)
                    {
                        if (words.Count <= pos)
                        {
                            return FailParse(ref pos, origPos);
                        }
                        if (words[pos].Text == scope.ListSeparator)
                        {
                            pos++;
                            if (words.Count <= pos)
                            {
                                return FailParse(ref pos, origPos);
                            }
                        }

                        IEnumerable<DataExpressionBuilder> datExprs = scope.GetDataExpressions(words[pos].Text)
                                                                           .Where(de => de.Type == parseState.Property.Type);

                        if (datExprs.Any())
                        {
                            parseState.SetActualArgument(datExprs.First());
                        }
                        else if (!parseState.Property.DataType.Parse(ref pos, words, scope, parseState))
                        {
                            return FailParse(ref pos, origPos);
                        }
                        // Success comes only through this recursion into Qualifiers. pos is still
                        // on the last argument word here, because that phase looks ahead one word
                        // at a time.
                        if (parseState.Phase == ParsePhase.Qualifiers)
                        {
                            return ParseByState(parseState, ref pos, words, scope);
                        }
                        pos++;
                    }
                    // If the loop ends without the phase reaching Qualifiers, control falls
                    // through to the final return false.
                    break;
                case ParsePhase.Qualifiers:
                    // Starting from the last consumed word, this reads qualifiers one word ahead
                    // at a time and leaves pos on the last qualifier found. For example, from
                    // "100" followed by q1, q2 and then "x", pos ends on q2; with no qualifiers,
                    // pos does not move.
                    int latestPos = pos;
                    if (parseState.Property.HasQualifiers)
                    {
                        while (true)
                        {
                            pos++;
                            if (words.Count <= pos)
                            {
                                pos = latestPos;
                                break;
                            }
                            Qualifier qua = scope.GetQualifiers(words[pos].Text).FirstOrDefault();
                            if (qua == null)
                            {
                                pos = latestPos;
                                break;
                            }
                            latestPos = pos;
                            parseState.Qualifiers.Add(qua);
                        }
                    }
                    parseState.Phase = ParsePhase.Completed;
                    return true;

                case ParsePhase.Completed:
                    return true;
            }
            return false;
        }
        
        protected abstract void HandleNextWord(ParameterExpression paramExpression, List<Word> words, string actWord, ref int i, List<ParseUnit> parseUnitList);

        /// <summary>
        /// Resets the index and always returns false, so callers can write return FailParse(...) or
        /// chain it with ||.
        /// </summary>
        protected bool FailParse(ref int i, int oldPos)
        {
            i = oldPos;
            return false;
        }

        /// <summary>
        /// Csinál egy ExpressionBuildert, ami tartalmaz minden propertyt, amire illeszthető az ismeretlen szöveg
        /// </summary>
        protected ExpressionBuilder PrepareSearch(ParameterExpression paramExpression, ref int pos, List<Word> words)
        {
            // GetPossibleTypes receives pos by reference, so it may move it before startPos is
            // recorded.
            var possibleTypes = RootScope.GetPossibleTypes(ref pos, words);
            int startPos = pos;
            int endPos = pos;
            LogicalOperator logOr = RootScope.GetLogicalOperator("Or");
            LogicalExpressionBuilder mainExpression = new LogicalExpressionBuilder(logOr);
            foreach (var possibleType in possibleTypes)
            {
                IEnumerable<Property> properties = RootScope.GetProperties()
                                                            .Where(p => p.FreeSearchable && p.DataType == possibleType);
                foreach (Property property in properties)
                {
                    ParseState parseState = new ParseState
                                            {
                                                    Phase         = ParsePhase.Arguments,
                                                    Property      = property,
                                                    ExplicitOperator = false,
                                                    FilterOperator = property.DefaultOperator
                                            };
                    // Every property starts from the same word.
                    pos = startPos;
                    if (ParseByState(parseState, ref pos, words, RootScope))
                    {
                        ExpressionBuilder expressionBuilder = parseState.ToExpressionBuilder(paramExpression);
                        mainExpression.Arguments.Add(expressionBuilder);
                        // The caller's index ends at the furthest position any successful property
                        // reached, for example 5 if one property stopped at 4 and another at 5.
                        // With no success it stays at startPos and the method returns null.
                        endPos = Math.Max(endPos, pos);
                    }
                }
            }
            pos = endPos;
            if (mainExpression.Arguments.Count > 0)
            {
                return mainExpression;
            }
            return null;
        }
    }
}
