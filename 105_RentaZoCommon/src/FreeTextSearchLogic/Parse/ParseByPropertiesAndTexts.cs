/*
 * Narrower parser strategy in which only logical operators, and property names immediately
 * followed by the scope's property separator, are parsed as structure. Any other matched keyword,
 * or a property name without the separator, is searched as free text through PrepareSearch. Words
 * with no keyword follow the same ignore-list and free-text path as ParseByEverything. As there,
 * the shared index ends on the last consumed word and a failed parse rewinds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    public class ParseByPropertiesAndTexts : ParserBase
    {
        protected override void HandleNextWord(ParameterExpression paramExpression, List<Word> words, string actWord,
            ref int i, List<ParseUnit> parseUnitList)
        {
            List<Keyword> matchingKWs = RootScope.GetMatchingKeywords(actWord);
            LogicalExpressionBuilder mainLogicalExpression = new LogicalExpressionBuilder(RootScope.GetLogicalOperator("Or"));
            
            if (matchingKWs.Count > 0)
            {
                int origPos = i;
                bool isStep = false;
                foreach (var keyWord in matchingKWs)
                {
                    if (isStep)
                    {
                        continue;
                    }

                    switch (keyWord.KeywordType)
                    {
                        case KeywordType.LogicalOperator:
                            parseUnitList.Add(new ParseUnit(keyWord.ReferencedLanguageElement as LogicalOperator));
                            isStep = true;
                            break;
                        case KeywordType.Property:
                            i = origPos;
                            // A property name counts as structure only when the next token is
                            // exactly RootScope.PropertySeparator; otherwise the name is treated
                            // as search text.
                            bool isFollowPoint = words.Count > (i + 1) && (words[i + 1].Text == RootScope.PropertySeparator);
                            if (!isFollowPoint)
                            {
                                ExpressionBuilder expressionBuilder = PrepareSearch(paramExpression,
                                                                                    ref i, words);
                                if (expressionBuilder != null)
                                {
                                    parseUnitList.Add(new ParseUnit(expressionBuilder));
                                }
                                isStep = true;
                                break;
                            }
                            ParseState parseState = new ParseState();
                            parseState = new ParseState
                                         {
                                                 Phase = ParsePhase.Property
                                         };
                            if (!ParseFromProperty(keyWord.ReferencedLanguageElement as Property, parseState, ref i, words, RootScope))
                            {
                                break;
                            }
                            ExpressionBuilder propertyExpression = parseState.ToExpressionBuilder(paramExpression);
                            mainLogicalExpression.Arguments.Add(propertyExpression);
                            isStep = true;
                            break;
                        // Every keyword type without its own case, filter operators and data
                        // expressions included, is searched as free text here.
                        default:
                            {
                                ExpressionBuilder searchExpressionBuilder = PrepareSearch(paramExpression,
                                                                                          ref i, words);
                                if (searchExpressionBuilder != null)
                                {
                                    parseUnitList.Add(new ParseUnit(searchExpressionBuilder));
                                }
                                isStep = true;
                            };
                            break;
                    }
                }

                // An OR builder is emitted only if the property branch produced an expression; a
                // free-text result has already been added as its own unit.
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
        /// Same procedure as ParseByEverything.ParseFromProperty: it requires a word after the
        /// name, skips an optional separator, lets an IParse property read first, and then runs
        /// ParseByState. Any failure rewinds pos to the property word.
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
    }
}
