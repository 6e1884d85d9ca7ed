/*
 * Attributes an HTML email tree either as one message or, when thread splitting is on, thread by
 * thread. When splitting, it first gives HTML text nodes sub-mail numbers through a plain-text
 * tree and records each thread's deepest HierarchicalDepth. It then moves text nodes whose depth
 * differs from their thread's to a thread whose deepest depth equals theirs. Only after that does
 * the tree-level attributing run.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.MSG
{
    internal class HierarchicalHtmlDomTreeAttributer : SimpleHtmlDomTreeAttributer
    {
        /// <summary>
        /// Keyed by sub-mail number. Add throws for a key already present, so an instance can count
        /// depths for one split tree only.
        /// </summary>
        private Dictionary<int, int> threadHierarchiaDepth = new Dictionary<int, int>();
        protected override void VisitHtmlDomTree(HtmlDomTree htmlTree)
        {
            if (!this.Configuration.SplitEmailThread)
            {
                this.attributeTextNodesAsOneMessage(htmlTree);
                this.attributeHtmlTree(htmlTree);
                return;
            }

            var plainTextTree = this.makePlainTextTreeFromHtmlTree(htmlTree);
            this.attributeHtmlTextNodesFromPlainTextTree(htmlTree, plainTextTree);

            this.countThreadHierarchiaDepth(htmlTree, plainTextTree);
            this.correctAttributing(htmlTree);

            this.attributeHtmlTree(htmlTree);
        }

        private void countThreadHierarchiaDepth(HtmlDomTree htmlTree, PlainTextDomTree plainTextTree)
        {
            // A thread with no real nodes is recorded with depth 0.
            for (int i = 0; i < htmlTree.ThreadCount; i++)
            {
                var nodes = htmlTree.GetAllRealNode().Where(n => n.SubMailNumber == i).ToList();
                int maxHierarchiaDepth = 0;
                if (nodes.Count > 0)
                {
                    maxHierarchiaDepth = nodes.Select(n => n.HierarchicalDepth).Max();
                }

                threadHierarchiaDepth.Add(i, maxHierarchiaDepth);
            }
        }

        /// <summary>
        /// Example: thread 0 has depth 2 and thread 1 has depth 0. A thread-0 text node at depth 0
        /// moves to thread 1, while one at depth 1 matches no thread and stays. Depths are not
        /// recounted after moves.
        /// </summary>
        private void correctAttributing(HtmlDomTree htmlTree)
        {
            var textNodes = htmlTree.RootNode.TextNodesInBodyOrAllTextNodes();

            for (int i = 0; i < htmlTree.ThreadCount; i++)
            {
                var nodes = textNodes.Where(n => n.SubMailNumber == i).ToList();
                var nodeDepth = threadHierarchiaDepth[i];

                for (int j = 0; j < nodes.Count; j++)
                {
                    var node = nodes[j];
                    if (node.HierarchicalDepth != nodeDepth)
                    {
                        var matchedDepthIndex = tryMatchDepthWithSubMailDepth(node.HierarchicalDepth);
                        if (matchedDepthIndex != -1)
                        {
                            node.SubMailNumber = matchedDepthIndex;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first key found while enumerating whose depth equals the given one, or -1 if
        /// none does.
        /// </summary>
        private int tryMatchDepthWithSubMailDepth(int depth)
        {
            foreach (var item in threadHierarchiaDepth)
            {
                if (item.Value == depth)
                {
                    return item.Key;
                }
            }

            return -1;
        }
    }
}
