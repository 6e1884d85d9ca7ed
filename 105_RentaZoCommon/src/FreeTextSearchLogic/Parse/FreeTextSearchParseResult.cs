/*
 * Wraps a parsed criteria tree, the lambda parameter and the scope into a typed filter.
 * GetFilterExpression builds the tree's expression, optionally ANDs in each prefilter, and wraps
 * the result in a lambda over the stored parameter. GetCompiledFunction compiles that lambda.
 * GetLinqSupportedSubCriteriaTree takes out the subtrees marked with LINQSupport 20 and joins them
 * under an And operator. It changes the stored tree in place, putting DataExpressionBuilder(true)
 * placeholders where those subtrees were, so filters built afterwards use only the rest of the
 * tree.
 */
using RentaZo.Common.FreeTextSearchLogic.Language;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    //This class is returned by the parse methdod of the FreeTextSearchModule class
    public class FreeTextSearchParseResult<T>
    {
        public IEnumerable<Expression<Func<T, bool>>> PreFilters { get { return preFilters; } }
        protected List<Expression<Func<T, bool>>> preFilters = new List<Expression<Func<T, bool>>>();
        public ExpressionBuilder CriteriaTree { get { return tree; } set { tree = value; } }

        protected ExpressionBuilder tree;
        protected ParameterExpression param;
        protected Scope scope;
        public FreeTextSearchParseResult(ParameterExpression parameterExpression, ExpressionBuilder tree, Scope scope)
        {
            this.param = parameterExpression;
            this.tree = tree;
            this.scope = scope;
        }

        public Expression<Func<T, bool>> GetFilterExpression(bool includePrefilters)
        {

            Expression expr = tree.BuildExpression();

            if (includePrefilters)
                foreach (var pf in PreFilters)
                {
                    var pfOfEntityType = pf as Expression<Func<T, bool>>;
                    // Each prefilter is invoked on the shared parameter and ANDed in front of the
                    // expression built so far. With prefilters p1 and p2 and tree e, the result is
                    // And(p2(x), And(p1(x), e)).
                    expr = Expression.And(Expression.Invoke(pfOfEntityType, param), expr);
                }

            var lambdaExpression = Expression.Lambda<Func<T, bool>>(expr, param);
            return lambdaExpression;
        }

        public Func<T, bool> GetCompiledFunction(bool includePrefilters)
        {
            var filterExpression = GetFilterExpression(includePrefilters);

            //Compiles a lambda expression into delegate
            var filterAsCompiledFunction = filterExpression.Compile();
            return filterAsCompiledFunction;
        }

        /// <summary>
        /// DefineLinqSupport runs first so that every node has its LINQSupport value before the
        /// walk.
        /// </summary>
        public ExpressionBuilder GetLinqSupportedSubCriteriaTree()
        {
            tree.DefineLinqSupport();

            List<ExpressionBuilder> subTrees = new List<ExpressionBuilder>();

            // A true result means the root itself was taken out, so the whole tree becomes a
            // single placeholder.
            if (getLinqSupportedSubTreesAndReplace(subTrees, tree))
                tree = new DataExpressionBuilder(true);

            // If nothing was taken out, the result is an And node with no arguments.
            LogicalExpressionBuilder logicExp = new LogicalExpressionBuilder(scope.GetLogicalOperator("And"));

            subTrees.ForEach(st =>
            {
                logicExp.Arguments.Add(st);
            });

            return logicExp;
        }

        public Expression<Func<T, bool>> GetLinqSupportedSubExpressionTree()
        {
            Expression expr = GetLinqSupportedSubCriteriaTree().BuildExpression();
            return Expression.Lambda<Func<T, bool>>(expr, param);
        }

        public void AddPreFilter(Expression<Func<T, bool>> preFilter)
        {
            preFilters.Add(preFilter);
        }

        private void getLinqSupportedSubTrees(List<ExpressionBuilder> subTrees, ExpressionBuilder treeNode)
        {
            switch (treeNode.LINQSupport)
            {
                case 20:
                    subTrees.Add(treeNode);
                    break;

                case 10:
                    LogicalExpressionBuilder le = treeNode as LogicalExpressionBuilder;
                    foreach (var arg in le.Arguments)
                        getLinqSupportedSubTrees(subTrees, arg);

                    break;

            }
        }

        /// <summary>
        /// A node with LINQSupport 20 is collected and returns true so that its parent replaces it.
        /// A node with 10 is cast to LogicalExpressionBuilder and its arguments are walked. Any
        /// other value is left as it is. Logical nodes always return false, so only collected nodes
        /// are replaced.
        /// </summary>
        private bool getLinqSupportedSubTreesAndReplace(List<ExpressionBuilder> subTrees, ExpressionBuilder treeNode)
        {
            switch (treeNode.LINQSupport)
            {
                case 20:
                    subTrees.Add(treeNode);
                    return true;

                case 10:
                    LogicalExpressionBuilder le = treeNode as LogicalExpressionBuilder;

                    for (int i = 0; i < le.Arguments.Count; i++)
                    {
                        // Replaces the argument in place inside the existing logical node.
                        if (getLinqSupportedSubTreesAndReplace(subTrees, le.Arguments[i]))
                            le.Arguments[i] = new DataExpressionBuilder(true);
                    }

                    break;

            }

            return false;
        }

    }
}
