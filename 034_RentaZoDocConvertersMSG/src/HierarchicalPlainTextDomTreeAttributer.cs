/*
 * Types the body lines of a thread by their indentation. The indent shared by the current body
 * range is recorded under threadCount. A line whose indent instead matches one recorded for an
 * earlier thread is given that thread's number, so text quoted at an older level keeps its origin.
 */
using RentaZo.DocConverters.PlainText;
using System;
using System.Collections.Generic;
using System.Linq;


namespace RentaZo.DocConverters.MSG
{
	class HierarchicalPlainTextDomTreeAttributer : SimplePlainTextDomTreeAttributer
	{
		/// <summary>
		/// Maps each thread number to its body indent; Add throws if the same thread number is
		/// recorded twice.
		/// </summary>
		private Dictionary<int, string> indentDictionary = new Dictionary<int, string>();

		protected override void attributeLinesAsBody(PlainTextDomTree plainTextTree, int to)
		{

			var bodyLineCount = to - actuallyLastProcessedLine - 1;
			if (actuallyLastProcessedLine == -1)
			{
				bodyLineCount = to;
			}
			var linesToMerge = new string[bodyLineCount];

			var index = 0;
			for (int i = actuallyLastProcessedLine + 1; i < to; i++)
			{
				linesToMerge[index] = messageLines[i];
				index++;
			}
			var bodyIndent = EmailThreadIndentationHandler.FindIndents(linesToMerge);
			// This entry is recorded before the per-line loop, so lines below can also match the
			// current thread's own indent.
			indentDictionary.Add(threadCount, bodyIndent); //Record body indent

			for (int i = actuallyLastProcessedLine + 1; i < to; i++)
			{
				var bareIndent = EmailThreadIndentationHandler.FindIndents(messageLines[i]);
				// Single throws unless exactly one node carries this line index.
				var node = plainTextTree.RootNode.DescendantNodes.Where(n => (n as TextNode).LineIndexInSource == i).Single() as TextNode;

				if (bareIndent.EqualsWithoutEndingSpace(bodyIndent))
				{
					attributeTextNodeAsBody(node, i);
				}
				else
				{
					var submailIndex = tryMatchIndentWithSubMailIndents(bareIndent);
					// A line matching no recorded indent stays in the current thread's body.
					if (submailIndex == -1)//not found
						attributeTextNodeAsBody(node, i);
					else
						attributeTextNodeAsBodyWithCustomMailNumber(node, i, submailIndex);
				}
			}
		}

		private void attributeTextNodeAsBodyWithCustomMailNumber(TextNode node, int indexInSource, int submailNumber)
		{
			// Thread 0 is the main mail, so its lines become MainBody; any other number gives
			// SubMailBody.
			if (submailNumber == 0) node.ContentType = ContentType.MainBody;
			else node.ContentType = ContentType.SubMailBody;
			node.LineIndexInSource = indexInSource;
			node.SubMailNumber = submailNumber;
		}

		/// <summary>
		/// Returns the first recorded thread number whose indent matches under
		/// EqualsWithoutEndingSpace, or -1 when none does.
		/// </summary>
		private int tryMatchIndentWithSubMailIndents(string indent)
		{
			foreach (var kv in indentDictionary)
			{
				if (indent.EqualsWithoutEndingSpace(kv.Value)) return kv.Key;
			}
			return -1;
		}


	}
}
