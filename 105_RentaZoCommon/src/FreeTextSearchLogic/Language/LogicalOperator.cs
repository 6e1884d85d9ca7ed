/*
 * Logical operator of the query language: besides the base operator data it stores a precedence, a
 * left-associativity flag and a maximum argument count, and it fixes Priority at 0 for every such
 * operator.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
  public class LogicalOperator : Operator
  {
    public readonly bool LeftAssoc;
    public readonly int Precedence;
    public readonly int MaxArgumentCount;

    public LogicalOperator(string id, int argumentCount, int maxArgumentCount, Func<List<System.Linq.Expressions.Expression>, System.Linq.Expressions.Expression> applyOperation, int precedence, bool leftassoc)
      : base(id, argumentCount, applyOperation)
    {
      this.Priority = 0;
      this.Precedence = precedence;
      this.LeftAssoc = leftassoc;
      this.MaxArgumentCount = maxArgumentCount;
    }
  }
}
