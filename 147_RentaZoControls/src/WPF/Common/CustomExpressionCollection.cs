/*
 * Builds a keyword table of ready-made filter expressions that search text can refer to by ID. It
 * holds the words Yes and No, which compare a value with true or false, and the date words
 * Yesterday, Today, Tomorrow, Nextweek, Lastweek, Nextmonth and Lastmonth. Entries are stored by
 * ID in one dictionary. PropertyDefiniton.AddElement reads GetExpressionType to pick the reference
 * kind, then calls the matching getter. AddCommonItems must run before those lookups, and only
 * once, because adding an ID a second time throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RentaZo.Controls.WPF.Common;
using System.Linq.Expressions;
namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class CustomExpressionCollection : ILanguageElementCollection
    {
        private OperatorCollection operatorCollection;

        /// <summary>
        /// Keyed by each expression's ID. Dictionary.Add throws ArgumentException on a repeated ID
        /// and ArgumentNullException on a null ID.
        /// </summary>
        private Dictionary<string, IExpression> expressionDictionary = new Dictionary<string, IExpression>();

        public CustomExpressionCollection(OperatorCollection operatorCollection)
        {
            this.operatorCollection = operatorCollection;
        }

        private void addDateKeywords()
        {
            Operator op = operatorCollection.GetOperator("=");
            Operator op2 = operatorCollection.GetOperator("Within");

            // next week
            MemberInfo property = (typeof(DateTime).GetMember("Now")).FirstOrDefault();
            // With a null instance this is a static access to DateTime.Now, so Yesterday, Today
            // and Tomorrow read the clock each time the built expression runs. Today keeps the
            // time of day. The week and month ranges below are constants, fixed when this method
            // runs.
            MemberExpression memberProperty = Expression.MakeMemberAccess(null, property);
            DateTime now = DateTime.Now.Date;

            // Only the AddDays(double) overload exists, which is why the offsets passed below are
            // double constants such as -1.0.
            MethodInfo addDays = typeof(DateTime).GetMethod("AddDays");
            OperatorExpression op2exp = new OperatorExpression(op2, "Nextweek", typeof(DateTime));
            // The shifted DayOfWeek runs from Monday=0 to Sunday=6, so 7 minus it lands on the
            // coming Monday; on a Wednesday (2) that is 5 days ahead, on a Sunday (6) 1 day, and
            // the range ends 6 days later on Sunday.
            int days = 7 - ((int)DateTime.Now.DayOfWeek + 6) % 7;
            op2exp.Arguments.Add(new FullExpression(Expression.Constant(DateTime.Now.Date.AddDays(days))));
            op2exp.Arguments.Add(new FullExpression(Expression.Constant(DateTime.Now.Date.AddDays(days + 6))));
            AddOperatorExpression(op2exp);

            // last week
            op2exp = new OperatorExpression(op2, "Lastweek", typeof(DateTime));
            // Going back the day's number in the week (Monday=1 to Sunday=7) reaches the most
            // recent Sunday before today, and 6 more days back reaches the Monday before it; on a
            // Wednesday (3) the range is -9 to -3 days, on a Sunday (7) -13 to -7.
            days = ((int)DateTime.Now.DayOfWeek + 6) % 7 + 1;

            op2exp.Arguments.Add(new FullExpression(Expression.Constant(DateTime.Now.Date.AddDays(-days - 6))));
            op2exp.Arguments.Add(new FullExpression(Expression.Constant(DateTime.Now.Date.AddDays(-days))));
            AddOperatorExpression(op2exp);

            AddFullExpression(new FullExpression(Expression.Call(memberProperty, addDays, Expression.Constant(-1.0)), "Yesterday", typeof(DateTime)));
            AddFullExpression(new FullExpression(memberProperty, "Today", typeof(DateTime)));
            AddFullExpression(new FullExpression(Expression.Call(memberProperty, addDays, Expression.Constant(1.0)), "Tomorrow", typeof(DateTime)));


            // Next month: the start subtracts Day-1 days and the end steps one month further, then
            // back by that day number. Today 10 April gives date 10 May, start 1 May, and end 10
            // June minus 10 days, which is 31 May.
            DateTime date = now.AddMonths(1);
            DateTime nextMonthStart = date.AddDays(-date.Day + 1);
            DateTime nextMonthEnd = date.AddMonths(1).AddDays(-date.AddMonths(1).Day);

            op2exp = new OperatorExpression(op2, "Nextmonth", typeof(DateTime));
            op2exp.Arguments.Add(new FullExpression(Expression.Constant(nextMonthStart)));
            op2exp.Arguments.Add(new FullExpression(Expression.Constant(nextMonthEnd)));
            AddOperatorExpression(op2exp);
            
            // Last month: today 10 April gives 10 March, so the start is 1 March. The end is 10
            // April minus 10 days, which is 31 March.
            DateTime previousMonthStart = now.AddMonths(-1);
            previousMonthStart = previousMonthStart.AddDays(-previousMonthStart.Day + 1);
            DateTime previousMonthEnd = now.AddDays(-now.Day);

            op2exp = new OperatorExpression(op2, "Lastmonth", typeof(DateTime));
            op2exp.Arguments.Add(new FullExpression(Expression.Constant(previousMonthStart)));
            op2exp.Arguments.Add(new FullExpression(Expression.Constant(previousMonthEnd)));
            AddOperatorExpression(op2exp);
        }

        private void addBoolKeywords()
        {
            // Holds one argument only. The compared value is put in front of it later, as the
            // subject of the Equals operator.
            OperatorExpression opexp = new OperatorExpression(operatorCollection.GetOperator("Equals"), "Yes", typeof(Boolean));
            opexp.Arguments.Add(new FullExpression(Expression.Constant(true)));
            AddOperatorExpression(opexp);

            opexp = new OperatorExpression(operatorCollection.GetOperator("Equals"), "No", typeof(Boolean));
            opexp.Arguments.Add(new FullExpression(Expression.Constant(false)));
            AddOperatorExpression(opexp);
        }

        public void AddOperatorExpression(OperatorExpression e)
        {
            expressionDictionary.Add(e.ID, e);
        }
        public void AddFullExpression(FullExpression e)
        {
            expressionDictionary.Add(e.ID, e);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown key. The cast yields null when
        /// the entry stored under that key is the other kind.
        /// </summary>
        public OperatorExpression GetOperatorExpression(string expressionKey)
        {
            return expressionDictionary[expressionKey] as OperatorExpression;
        }
        public FullExpression GetFullExpression(string expressionKey)
        {
            return expressionDictionary[expressionKey] as FullExpression;
        }

        /// <summary>
        /// Returns the runtime class of the stored entry. Callers compare it with
        /// typeof(OperatorExpression) and typeof(FullExpression).
        /// </summary>
        public Type GetExpressionType(string key)
        {
            return expressionDictionary[key].GetType();
        }

        public void AddCommonItems()
        {
            addBoolKeywords();
            addDateKeywords();    
        }
    }
}
