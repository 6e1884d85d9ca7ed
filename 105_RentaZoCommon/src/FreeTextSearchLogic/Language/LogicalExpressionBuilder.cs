/*
 * Node of a query expression tree that joins child builders with a logical operator. It builds
 * each child's LINQ expression in order and passes the list to the operator's function. Clone
 * copies the children deeply but shares the operator, and DefineLinqSupport derives the node's
 * rating from its children's ratings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
  public class LogicalExpressionBuilder : ExpressionBuilder
  {
    private List<ExpressionBuilder> _arguments = new List<ExpressionBuilder>();

    public LogicalOperator LogicalOperator { get; set; }

    public List<ExpressionBuilder> Arguments
    {
      set => _arguments = value;
      get => _arguments;
    }

    public LogicalExpressionBuilder(LogicalOperator p) => LogicalOperator = p;

    public override System.Linq.Expressions.Expression BuildExpression()
    {
      List<System.Linq.Expressions.Expression> args = new List<System.Linq.Expressions.Expression>();
      Arguments.ForEach(arg => args.Add(arg.BuildExpression()));
            
      return LogicalOperator.ApplyOperation(args);
    }

    public override ExpressionBuilder Clone()
    {
      LogicalExpressionBuilder opexp = new LogicalExpressionBuilder(LogicalOperator);
      opexp.Arguments = new List<ExpressionBuilder>();
      Arguments.ForEach(a => opexp.Arguments.Add(a.Clone()));
      return opexp;
    }

    public override void DefineLinqSupport()
    {
      Arguments.ForEach(a => a.DefineLinqSupport());
      if (Arguments.Count == 0)
      {
        LINQSupport = 20;
        return;
      }
      // The children were rated on the line above, so each LINQSupport has a value. The node rates
      // 20 only when every child rates 20. Otherwise it rates 0, raised to 10 for And when some
      // child rates 10 or more. Example: And over children rated 20 and 0 gives 10, and Or over
      // the same children gives 0.
      byte minSupport = Arguments.Min(a => a.LINQSupport.Value);
      byte maxSupport = Arguments.Max(a => a.LINQSupport.Value);
      if (minSupport == 20)
      {
        LINQSupport = 20;
        return;
      }
      LINQSupport = 0;
      if (LogicalOperator.ID == "And" && maxSupport >= 10)
        LINQSupport = 10;
    }

    public override string ToString()
    {
      if (Arguments.Count == 1)
        return string.Format("{0} {1}", LogicalOperator.ID, Arguments[0].ToString());
      if (Arguments.Count == 2)
        return string.Format("{0} {1} {2}", Arguments[0].ToString(), LogicalOperator.ID, Arguments[1].ToString());
      return LogicalOperator.ID;
    }
  }
}
