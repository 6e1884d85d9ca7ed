/*
 * Base for query operators: holds the identifier, the argument count, a settable function flag and
 * the function that combines the arguments' LINQ expressions into one.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
  public abstract class Operator : LanguageElement
  {
    public readonly int ArgumentCount;
    public bool IsFunction;
    public readonly Func<List<System.Linq.Expressions.Expression>, System.Linq.Expressions.Expression> ApplyOperation;

    protected Operator(string id, int argumentCount, Func<List<System.Linq.Expressions.Expression>, System.Linq.Expressions.Expression> applyOperation)
    {
      this.ID = id;
      this.ArgumentCount = argumentCount;
      this.ApplyOperation = applyOperation;
    }
  }
}
