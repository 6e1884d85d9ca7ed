/*
 * Reads a boolean-condition element into a node that holds a tag name, an active flag and a
 * tokenised expression, and evaluates that expression against a list of condition names that are
 * currently set. ReadElement builds the generic element first, copies its name, attributes and
 * children into a new node, then reads the state, expression and tag from child values.
 * parseExpression turns the expression string into a private list of quoted names and AND, OR and
 * NOT tokens, and GetExpressionValue walks that list. Evaluation runs strictly left to right with
 * no precedence or grouping: each operator applies to all the tokens after it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    public class MifBoolCond : MifElement
    {
        /// <summary>
        /// Filled only by parseExpression and read by getExprValue; it stays empty when the
        /// expression is missing or has an odd number of quotes, and an empty list evaluates to
        /// false.
        /// </summary>
        private List<string> boolCondExpr = new List<string>();

        public string BoolCondTag { get; set; }

        public bool Active { get; set; }

        public bool CouldNotBeParsed { get; set; }

        public static MifBoolCond ReadElement(XmlReader orig)
        {
            MifElement result = MifElement.ReadElement(orig, null, null, null, null);
            var resultNode = new MifBoolCond() { Name = result.Name, IsEmpty = result.IsEmpty, Attributes = result.Attributes, Children = result.Children };

            MifElement boolCondTag = (MifElement)resultNode.Children.Find(child => child.Name == "BoolCondTag");
            // Active is true only when the BoolCondState value is exactly "Active"; any other
            // value gives false.
            resultNode.Active = resultNode.GetChildsValueWhenExists("BoolCondState", "val", "").First() == "Active";
            if (!string.IsNullOrEmpty(resultNode.GetChildsValueWhenExists("BoolCondExpr", "val", "").First()))
            {
                resultNode.parseExpression(resultNode.GetChildsValueWhenExists("BoolCondExpr", "val", "").First(), resultNode.boolCondExpr);
            }
            if (boolCondTag != null && boolCondTag.Attributes.Find(x => x.Name == "val") != null)
            {
                resultNode.BoolCondTag = boolCondTag.Attributes.Find(x => x.Name == "val").Value;
            }
            else
            {
                // Fallback used when there is no BoolCondTag child or that child has no val
                // attribute.
                resultNode.BoolCondTag = "generated dummy boolCond name";
            }

            return resultNode;
        }

        private void parseExpression(string expr, List<string> boolCondExprList)
        {
            // An odd number of double quotes leaves a name unterminated, so the node is flagged
            // and no tokens are produced.
            if (expr.Count(x => x == '\"') % 2 != 0)
            {
                CouldNotBeParsed = true;
                return;
            }
            bool insideQuotes = false;
            string buff = "";
            // Consumes expr from the front. A quote toggles insideQuotes; outside quotes a
            // recognised operator is added as a token, or else one character such as a space or
            // parenthesis is dropped; inside quotes one character is appended to buff. For "A" OR
            // "B" the tokens are A, OR, B.
            while (expr.Length > 0)
            {
                if (expr.StartsWith("\"")) //condition name
                {
                    insideQuotes = !insideQuotes;
                    expr = expr.Substring(1, expr.Length - 1);
                    if (!insideQuotes) //found the end
                    {
                        boolCondExprList.Add(buff);
                        buff = "";
                    }
                }

                if (!insideQuotes) //check logic operands
                {
                    if (expr.StartsWith("AND"))
                    {
                        boolCondExprList.Add("AND");
                        expr = expr.Substring(3, expr.Length - 3);
                    }
                    else if (expr.StartsWith("OR"))
                    {
                        boolCondExprList.Add("OR");
                        expr = expr.Substring(2, expr.Length - 2);
                    }
                    else if (expr.StartsWith("NOT"))
                    {
                        boolCondExprList.Add("NOT");
                        expr = expr.Substring(3, expr.Length - 3);
                    }
                    else if (expr.Length > 0)
                    {
                        expr = expr.Substring(1, expr.Length - 1);
                    }
                }
                // The length check leaves the final character, the closing quote, for the next
                // pass, which ends the name and adds buff to the list.
                if (insideQuotes && expr.Length > 1)
                {
                    buff += expr[0];
                    expr = expr.Substring(1, expr.Length - 1);
                }
            }
        }

        public bool GetExpressionValue(List<string> currentConditions)
        {
            return getExprValue(boolCondExpr, currentConditions);
        }

        /// <summary>
        /// result holds whether the most recent name is in currentConditions; an operator hands the
        /// rest of the list to a recursive call. For [A, AND, NOT, B] with {A}: A gives true, AND
        /// evaluates [NOT, B], which is !false, so true. A leading NOT negates the whole rest, so
        /// [NOT, A, AND, B] means !(A AND B).
        /// </summary>
        private bool getExprValue(List<string> boolCondExprList, List<string> currentConditions)
        {
            bool result = false;
            for (int i = 0; i < boolCondExprList.Count; i++)
            {
                string actualItem = boolCondExprList[i];

                switch (actualItem)
                {
                    case "AND":
                        List<string> andList = new List<string>();
                        for (int j = i + 1; j < boolCondExprList.Count; j++)
                        {
                            andList.Add(boolCondExprList[j]);
                        }
                        // AND short-circuits: if the left side is false the rest is never
                        // evaluated.
                        if (result) return getExprValue(andList, currentConditions);
                        else return false;
                    case "NOT":
                        List<string> notList = new List<string>();
                        for (int j = i + 1; j < boolCondExprList.Count; j++)
                        {
                            notList.Add(boolCondExprList[j]);
                        }
                        return !getExprValue(notList, currentConditions);
                    case "OR":
                        List<string> orList = new List<string>();
                        for (int j = i + 1; j < boolCondExprList.Count; j++)
                        {
                            orList.Add(boolCondExprList[j]);
                        }
                        if (!result) return getExprValue(orList, currentConditions);
                        else return true;
                    default: break;
                }
                // Two names with no operator between them are not combined; the later name alone
                // decides result.
                result = currentConditions.Contains(actualItem);
            }

            return result;
        }
    }
}
