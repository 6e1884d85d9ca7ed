/*
 * Turns the parser's token list for a query into one expression tree. ConstructSyntaxTree scans
 * the words into ParseUnits, repairs parentheses, folds Not into the next filter and inserts
 * implicit Ands. It then reorders the tokens to postfix and evaluates them into
 * LogicalExpressionBuilders. Leftover top-level nodes are joined under one And, and CleanTree
 * collapses single-argument And/Or nodes. The constructor gives the parser this same root scope.
 */
using RentaZo.Common.FreeTextSearchLogic.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
	public class SyntaxAnalyzer : ISyntaxAnalyzer
	{
		protected Scope rootScope;

		protected IParser parser;

		private List<ParseUnit> cleanedUnits2 = new List<ParseUnit>();

		public SyntaxAnalyzer(Scope rootScope, IParser parser)
		{
			this.rootScope = rootScope;
			this.parser = parser;
			parser.RootScope = this.rootScope;
		}

		/// <summary>
		/// Shunting-yard ordering: filters go straight to the output queue and operators wait on a
		/// stack until a weaker one arrives. Each parenthesis pair is flushed as a group when it
		/// closes. The queue is then evaluated as postfix, each operator popping its argument count
		/// of builders.
		/// </summary>
		protected Stack<ExpressionBuilder> DefineExecutionOrder(List<ParseUnit> tokenList)
		{
			Queue<ParseUnit> queue = new Queue<ParseUnit>();
			Stack<ParseUnit> stack = new Stack<ParseUnit>();
			// Indices of open parentheses, so a closing one can count the operands between them.
			Stack<int> stack2 = new Stack<int>();
			for (int i = 0; i < tokenList.Count; i++)
			{
				switch (tokenList[i].Type)
				{
				case ParseUnitType.FilterExpression:
					queue.Enqueue(tokenList[i]);
					break;
				case ParseUnitType.LeftParenthesis:
					stack.Push(tokenList[i]);
					stack2.Push(i);
					break;
				case ParseUnitType.RightParenthesis:
				{
					int num = stack2.Pop();
					// The argument count is the number of operands left between the parentheses once
					// their operators are applied, not the number of commas.
					int functionArgCount = 0;
					for (int k = num + 1; k < i; k++)
					{
						if (tokenList[k].Type == ParseUnitType.FilterExpression)
						{
							functionArgCount++;
						}
						else if (tokenList[k].Type == ParseUnitType.LogicalOperator)
						{
							// Example: "a Or b c" inside the parentheses gives 3 filters minus 1
							// for the two-argument Or, so 2 operands.
							functionArgCount -= (tokenList[k].Operator.IsFunction ? tokenList[k].FunctionArgCount : tokenList[k].Operator.ArgumentCount) - 1;
						}
					}
					// Pops back to the matching open parenthesis; a function operator just below
					// it learns its argument count and stays stacked to be output later.
					while (stack.Count != 0)
					{
						ParseUnit parseUnit = stack.Pop();
						if (parseUnit.Type != ParseUnitType.LeftParenthesis)
						{
							queue.Enqueue(parseUnit);
							continue;
						}
						if (stack.Count == 0)
						{
							break;
						}
						ParseUnit parseUnit2 = stack.Peek();
						if (parseUnit2.Type != ParseUnitType.LogicalOperator || !parseUnit2.Operator.IsFunction)
						{
							break;
						}
						parseUnit2.FunctionArgCount = functionArgCount;
						break;
					}
					break;
				}
				case ParseUnitType.LogicalOperator:
					while (stack.Count != 0)
					{
						ParseUnit parseUnit = stack.Pop();
						// A stacked operator is output first when it has higher precedence, or
						// equal precedence and the new one is left-associative; a parenthesis
						// stops the popping.
						if (parseUnit.Type == ParseUnitType.LogicalOperator && (tokenList[i].Operator.LeftAssoc && tokenList[i].Operator.Precedence == parseUnit.Operator.Precedence || tokenList[i].Operator.Precedence < parseUnit.Operator.Precedence))
						{
							queue.Enqueue(parseUnit);
							continue;
						}
						stack.Push(parseUnit);
						break;
					}
					stack.Push(tokenList[i]);
					break;
				}
			}
			while (stack.Count != 0)
			{
				queue.Enqueue(stack.Pop());
			}
			Stack<ExpressionBuilder> stack3 = new Stack<ExpressionBuilder>();
			while (queue.Count != 0)
			{
				ParseUnit parseUnit2 = queue.Dequeue();
				if (parseUnit2.Type == ParseUnitType.FilterExpression)
				{
					stack3.Push(parseUnit2.ExpBuilder);
					// Here stack only mirrors stack3's size, so an operator never pops more
					// builders than exist.
					stack.Push(parseUnit2);
					continue;
				}
				if (parseUnit2.Type == ParseUnitType.LogicalOperator)
				{
					LogicalExpressionBuilder logicalExpressionBuilder = new LogicalExpressionBuilder(parseUnit2.Operator);
					int num2 = (parseUnit2.Operator.IsFunction ? parseUnit2.FunctionArgCount : parseUnit2.Operator.ArgumentCount);
					for (int j = 0; j < num2 && stack.Count != 0; j++)
					{
						ParseUnit parseUnit = stack.Pop();
						ExpressionBuilder item = stack3.Pop();
						// Arguments are added in pop order, reversed from the query: "a Or b"
						// gives [b, a].
						logicalExpressionBuilder.Arguments.Add(item);
					}
					stack3.Push(logicalExpressionBuilder);
					stack.Push(parseUnit2);
				}
			}
			return stack3;
		}

		/// <summary>
		/// Repairs parentheses, cleans each filter's builder and folds a Not directly before a
		/// filter into one builder. It then inserts an And after a filter or closing parenthesis
		/// that is followed by a filter or opening parenthesis.
		/// </summary>
		protected List<ParseUnit> PreProcessTokens(List<ParseUnit> tokenList)
		{
			tokenList = CorrectParenthesisErrors(tokenList);
			foreach (ParseUnit item in tokenList)
			{
				if (item.Type == ParseUnitType.FilterExpression)
				{
					item.ExpBuilder = CleanTree(item.ExpBuilder);
				}
			}
			List<ParseUnit> list = new List<ParseUnit>();
			for (int i = 0; i < tokenList.Count; i++)
			{
				ParseUnit parseUnit = tokenList[i];
				// Folding binds Not to the next filter alone, so "Not a b" becomes (Not a) And b.
				if (parseUnit.Type == ParseUnitType.LogicalOperator && parseUnit.LogicalOperator.ID == "Not" && i < tokenList.Count - 1 && tokenList[i + 1].Type == ParseUnitType.FilterExpression)
				{
					LogicalExpressionBuilder logicalExpressionBuilder = new LogicalExpressionBuilder(parseUnit.LogicalOperator);
					logicalExpressionBuilder.Arguments.Add(tokenList[i + 1].ExpBuilder);
					list.Add(new ParseUnit(logicalExpressionBuilder));
					i++;
				}
				else
				{
					list.Add(parseUnit);
				}
			}
			List<ParseUnit> list2 = new List<ParseUnit>();
			// Each step looks one unit ahead, so the loop stops early and the last unit is
			// appended after it.
			for (int j = 0; j < list.Count - 1; j++)
			{
				list2.Add(list[j]);
				switch (list[j].Type)
				{
				case ParseUnitType.FilterExpression:
					if (list[j + 1].Type == ParseUnitType.FilterExpression || list[j + 1].Type == ParseUnitType.LeftParenthesis)
					{
						list2.Add(new ParseUnit(rootScope.GetLogicalOperator("And")));
					}
					break;
				case ParseUnitType.RightParenthesis:
					if (list[j + 1].Type == ParseUnitType.FilterExpression || list[j + 1].Type == ParseUnitType.LeftParenthesis)
					{
						list2.Add(new ParseUnit(rootScope.GetLogicalOperator("And")));
					}
					break;
				}
			}
			if (list.Any())
			{
				list2.Add(list.Last());
			}
			return list2;
		}

		/// <summary>
		/// Inserts in place; the inserted And becomes the last seen unit, so the next index does
		/// not insert a second one.
		/// </summary>
		protected void InsertAnds(List<ParseUnit> tokenList)
		{
			ParseUnit parseUnit = null;
			for (int i = 0; i < tokenList.Count - 1; i++)
			{
				if (tokenList[i].Type == ParseUnitType.FilterExpression || tokenList[i].Type == ParseUnitType.LogicalOperator)
				{
					parseUnit = tokenList[i];
				}
				if (parseUnit != null && parseUnit.Type == ParseUnitType.FilterExpression && (tokenList[i + 1].Type == ParseUnitType.FilterExpression || tokenList[i + 1].Type == ParseUnitType.LeftParenthesis))
				{
					tokenList.Insert(i + 1, new ParseUnit(rootScope.GetLogicalOperator("And")));
				}
			}
		}

		/// <summary>
		/// Drops an empty "()" pair, skips a closing parenthesis with no open partner and appends
		/// the missing closing ones. Example: ")a(b" becomes "a(b)".
		/// </summary>
		protected List<ParseUnit> CorrectParenthesisErrors(List<ParseUnit> tokenList)
		{
			List<ParseUnit> list = new List<ParseUnit>();
			int num = 0;
			for (int i = 0; i < tokenList.Count; i++)
			{
				if (tokenList[i].Type == ParseUnitType.LeftParenthesis)
				{
					if (i < tokenList.Count - 1 && tokenList[i + 1].Type == ParseUnitType.RightParenthesis)
					{
						i++;
						continue;
					}
					num++;
				}
				else if (tokenList[i].Type == ParseUnitType.RightParenthesis)
				{
					num--;
				}
				if (num >= 0)
				{
					list.Add(tokenList[i]);
					continue;
				}
				num = 0;
			}
			for (int j = 0; j < num; j++)
			{
				list.Add(new ParseUnit(ParseUnitType.RightParenthesis));
			}
			return list;
		}

		/// <summary>
		/// An empty stack yields true, matching every item; otherwise all builders are joined by
		/// non-short-circuiting And.
		/// </summary>
		protected Expression GetFullExpression(Stack<ExpressionBuilder> expressionStack)
		{
			if (expressionStack.Count == 0)
			{
				return Expression.Constant(true);
			}
			Expression expression = expressionStack.Pop().BuildExpression();
			while (expressionStack.Count != 0)
			{
				ExpressionBuilder expressionBuilder = expressionStack.Pop();
				expression = Expression.And(expression, expressionBuilder.BuildExpression());
			}
			return expression;
		}

		/// <summary>
		/// Always returns an And node, even for zero or one builder; CleanTree then unwraps the
		/// single-argument case.
		/// </summary>
		private ExpressionBuilder connectCriteriaWithAnd(Stack<ExpressionBuilder> expressionStack)
		{
			LogicalExpressionBuilder logicalExpressionBuilder = new LogicalExpressionBuilder(rootScope.GetLogicalOperator("And"));
			while (expressionStack.Count != 0)
			{
				logicalExpressionBuilder.Arguments.Add(expressionStack.Pop());
			}
			return logicalExpressionBuilder;
		}

		public ExpressionBuilder ConstructSyntaxTree(ParameterExpression parameterExpression, List<Word> words)
		{
			List<ParseUnit> tokenList = parser.ScanCriteria(parameterExpression, words);
			tokenList = PreProcessTokens(tokenList);
			Stack<ExpressionBuilder> expressionStack = DefineExecutionOrder(tokenList);
			ExpressionBuilder expressionBuilder = connectCriteriaWithAnd(expressionStack);
			expressionBuilder = CleanTree(expressionBuilder);
			return expressionBuilder;
		}

		/// <summary>
		/// Data and filter builders are leaves; any other builder is cast to
		/// LogicalExpressionBuilder. An And/Or with one argument is replaced by that argument,
		/// recursively, and a larger one cleans its children in place. Other operators such as Not
		/// are returned without visiting their children.
		/// </summary>
		public ExpressionBuilder CleanTree(ExpressionBuilder expBuilder)
		{
			if (expBuilder.GetType() == typeof(DataExpressionBuilder) || expBuilder.GetType() == typeof(FilterExpressionBuilder))
			{
				return expBuilder;
			}
			LogicalExpressionBuilder logicalExpressionBuilder = expBuilder as LogicalExpressionBuilder;
			if (logicalExpressionBuilder.LogicalOperator.ID == "And" || logicalExpressionBuilder.LogicalOperator.ID == "Or")
			{
				if (logicalExpressionBuilder.Arguments.Count == 1)
				{
					return CleanTree(logicalExpressionBuilder.Arguments[0]);
				}
				if (logicalExpressionBuilder.Arguments.Count > 1)
				{
					for (int i = 0; i < logicalExpressionBuilder.Arguments.Count; i++)
					{
						logicalExpressionBuilder.Arguments[i] = CleanTree(logicalExpressionBuilder.Arguments[i]);
					}
				}
			}
			return expBuilder;
		}
	}
}
