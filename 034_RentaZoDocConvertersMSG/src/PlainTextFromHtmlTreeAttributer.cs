/*
 * Types the nodes of a plain-text tree built from HTML, where one source line can map to several
 * HtmlTextNodes, by overriding the body, header and phrase steps of
 * SimplePlainTextDomTreeAttributer. VisitPlainTextDomTree fills messageLines and then runs the
 * inherited attributePlainTextTree pass. Header lines are typed from their scan hits. A line with
 * several hits is cut into one new node per hit, and pieces with a field name are further split
 * around a configured phrase, with subject values also split around an abbreviation. Every node
 * typed here gets threadCount as its sub-mail number.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverters.PlainText;
using System.Linq;

namespace RentaZo.DocConverters.MSG
{
	class PlainTextFromHtmlTreeAttributer : SimplePlainTextDomTreeAttributer
	{
		protected override void VisitPlainTextDomTree(PlainTextDomTree plainTextTree)
		{
			// messageLines is taken from this tree's own source text before the inherited pass
			// starts, so it holds this tree's lines throughout the pass.
			messageLines = plainTextTree.SourceText.SplitToArrayOfLines();
			attributePlainTextTree(plainTextTree);
		}

		/// <summary>
		/// Sets the same content type and sub-mail number on every node in the list; an empty list
		/// changes nothing.
		/// </summary>
		private void attributeNodes(List<HtmlTextNode> nodes, ContentType type, int subMailNumber)
		{
			foreach (var node in nodes)
			{
				node.ContentType = type;
				node.SubMailNumber = subMailNumber;
			}
		}

		/// <summary>
		/// Marks as body every node on the lines from actuallyLastProcessedLine + 1 up to, but not
		/// including, to. Lines with no node are skipped, and a line split into several HTML nodes
		/// has each of those nodes marked.
		/// </summary>
		protected override void attributeLinesAsBody(PlainTextDomTree plainTextTree, int to)
		{
			for (int i = actuallyLastProcessedLine + 1; i < to; i++)
			{
				var currentIndex = i;
				var nodes = plainTextTree.RootNode.DescendantNodes.Where(n => (n as HtmlTextNode).LineIndexInSource == currentIndex).Select(n => n as HtmlTextNode).ToList();
				if (nodes.Count > 0)
				{
					for (int j = 0; j < nodes.Count; j++)
					{
						var node = nodes[j];
						attributeTextNodeAsBody(node, i);
					}
				}
			}
		}

		/// <summary>
		/// Types the header lines from firstLineOfHeader through lastLineOfHeader inclusive. When
		/// newHitIsByConsecutiveLines is false, the hits are ignored and each line becomes
		/// SubmailOtherHeader; otherwise each line is typed by its own hits.
		/// </summary>
		protected override void attributeLinesAsHeader(int firstLineOfHeader, int lastLineOfHeader, List<HeaderScanInfo> lineHitInfos, PlainTextDomTree plainTextTree)
		{
			if (!newHitIsByConsecutiveLines)
			{
				for (int i = firstLineOfHeader; i <= lastLineOfHeader; i++)
				{
					var currentIndex = i;
					var nodes = plainTextTree.RootNode.DescendantNodes.Where(n => (n as HtmlTextNode).LineIndexInSource == currentIndex).Select(n => n as HtmlTextNode).ToList();
					if (nodes.Count > 0)
					{
						attributeNodes(nodes, ContentType.SubmailOtherHeader, threadCount);
					}
				}
				return;
			}
				// type carries forward the type of the most recent hit line, so a later line with
				// no hit takes that type; before any hit, it is SubmailOtherHeader. For example, a
				// hit line typed X followed by a line with no hit gives both lines type X.
				var type = ContentType.SubmailOtherHeader;
				for (int i = firstLineOfHeader; i <= lastLineOfHeader; i++)
				{
					var currentIndex = i;
					var hits = lineHitInfos.Where(lh => lh.LineIndex == currentIndex).ToList();
					if (hits.Count == 0) // no hit
					{
						var nodes = plainTextTree.RootNode.DescendantNodes.Where(n => (n as HtmlTextNode).LineIndexInSource == currentIndex).Select(n => n as HtmlTextNode).ToList();
						if (nodes.Count > 0)
						{
							attributeNodes(nodes, type, threadCount);
						}
					}
					else if (hits.Count == 1) //single hit
					{
						// A single hit types all nodes of the line and also becomes the carried
						// type for the following lines without a hit.
						type = hits[0].Type;
						var nodes = plainTextTree.RootNode.DescendantNodes.Where(n => (n as HtmlTextNode).LineIndexInSource == currentIndex).Select(n => n as HtmlTextNode).ToList();
						if (nodes.Count > 0)
						{
							attributeNodes(nodes, hits[0].Type, threadCount);
							// For types with a field name, each node is swapped in DescendantNodes
							// for the pieces that handlePhrases returns, and subject pieces also
							// go through handleSubjectAbbreviations.
							if (hits[0].Type.SubHeaderElementWithFieldName())
							{
								for (int j = 0; j < nodes.Count; j++)
								{
									var node = nodes[j];
									var indexOfNode = plainTextTree.RootNode.DescendantNodes.IndexOf(node);
									// Removing the node and then calling InsertRange at the saved
									// index puts the replacement pieces exactly where the node
									// was, so the line keeps its order.
									plainTextTree.RootNode.DescendantNodes.Remove(node);
									var phraseSplitRslt = handlePhrases(node, true);
									if (hits[0].Type == ContentType.SubMailSubject)
									{
										phraseSplitRslt = handleSubjectAbbreviations(phraseSplitRslt);
									}
									plainTextTree.RootNode.DescendantNodes.InsertRange(indexOfNode, phraseSplitRslt);
								}
							}
						}
					}
					else //multi-hit
					{
						// A line with several hits must map to exactly one node; Single throws if
						// it maps to none or to more. That node is removed and replaced by one new
						// node per hit.
						var oriNode = plainTextTree.RootNode.DescendantNodes.Where(n => (n as TextNode).LineIndexInSource == currentIndex).Single() as TextNode;
						var indexOfTextNode = plainTextTree.RootNode.DescendantNodes.IndexOf(oriNode as IEmailDomNode);
						plainTextTree.RootNode.DescendantNodes.Remove(oriNode);

						var toInsert = new List<TextNode>();

						// Each hit's StartIndexInLine is read as an offset into the node's Value.
						// Each piece runs from one hit's start to the next hit's start and takes
						// the earlier hit's type, so hits are expected in ascending offset order.
						var orgiHit = hits[0]; //special header hint. all other hints are special field (value) hint.
						int hitLength = 0;
						int fieldIndex = 0;
						string fieldText = null;
						for (fieldIndex = 1; fieldIndex < hits.Count; fieldIndex++) // skip the first hit
						{
							var hit = hits[fieldIndex];
							// Example: Value "From: A Sent: B" with BeginningIndex 100,
							// EndingIndex 114 and hits at 0 and 8. This loop makes "From: A " at
							// 100 to 107 with the first hit's type.
							hitLength = hit.StartIndexInLine - orgiHit.StartIndexInLine;
							fieldText = oriNode.Value.Substring(orgiHit.StartIndexInLine, hitLength);
							var htmlMailHeaderNode = new HtmlTextNode()
							{
								IsNewlyCreated = true,
								Orig = (oriNode as HtmlTextNode).Orig,
								ParentNode = oriNode.ParentNode,
								State = oriNode.State,
								BeginningIndex = oriNode.BeginningIndex + orgiHit.StartIndexInLine,
								EndingIndex = oriNode.BeginningIndex + orgiHit.StartIndexInLine + hitLength - 1,
								Name = String.Format("TextNode{0}", i + fieldIndex - 1),
								Value = fieldText,
								LineIndexInSource = i,
								ContentType = hits[fieldIndex - 1].Type,
								SubMailNumber = threadCount
							};
							// Pieces whose type has a field name are split by handlePhrases, and
							// subject pieces also by handleSubjectAbbreviations, before they are
							// queued; other pieces are queued as they are.
							if (hits[fieldIndex - 1].Type.SubHeaderElementWithFieldName())
							{
								var tempResult = handlePhrases(htmlMailHeaderNode, true);
								if (hits[fieldIndex - 1].Type == ContentType.SubMailSubject)
								{
									tempResult = handleSubjectAbbreviations(tempResult);
								}
								toInsert.AddRange(tempResult);
							}
							else
							{
								toInsert.Add(htmlMailHeaderNode);
							}
							// orgiHit advances so that the next piece starts where this one ended.
							orgiHit = hit;
						}
						/*the last portion*/
						hitLength = oriNode.EndingIndex - oriNode.BeginningIndex - orgiHit.StartIndexInLine + 1;
						// After the loop, fieldIndex equals hits.Count, so hits[fieldIndex - 1] is
						// the last hit. In the example above, the length is 114 - 100 - 8 + 1 = 7,
						// giving "Sent: B" at 108 to 114.
						fieldText = oriNode.Value.Substring(orgiHit.StartIndexInLine, hitLength);
						var lastMailHeaderNode = new HtmlTextNode()
						{
							IsNewlyCreated = true,
							Orig = (oriNode as HtmlTextNode).Orig,
							ParentNode = oriNode.ParentNode,
							State = oriNode.State,
							BeginningIndex = oriNode.BeginningIndex + orgiHit.StartIndexInLine,
							EndingIndex = oriNode.EndingIndex,
							Name = String.Format("TextNode{0}", i + fieldIndex - 1),
							Value = fieldText,
							LineIndexInSource = i,
							ContentType = hits[fieldIndex - 1].Type,
							SubMailNumber = threadCount
						};
						if (hits[fieldIndex - 1].Type.SubHeaderElementWithFieldName())
						{
							var tempResult = handlePhrases(lastMailHeaderNode, true);
							if (hits[fieldIndex - 1].Type == ContentType.SubMailSubject)
							{
								tempResult = handleSubjectAbbreviations(tempResult);
							}
							toInsert.AddRange(tempResult);
						}
						else
						{
							toInsert.Add(lastMailHeaderNode);
						}

						// The queued pieces go in at the removed node's index, in line order.
						plainTextTree.RootNode.DescendantNodes.InsertRange(indexOfTextNode, toInsert);

						// The carried type becomes the last piece's type, so a following line with
						// no hit continues that field.
						type = lastMailHeaderNode.ContentType;
					}
				}
		}

		/// <summary>
		/// Splits a node around the phrase that SearchPhrasesInText finds in the list chosen from
		/// Configuration by the node's type and isFieldName. With no phrase found, the node is
		/// returned alone and unchanged. Otherwise, up to three new nodes are returned: the text
		/// before the phrase (old type), the phrase itself (type from ReturnContentTypeForPhrase)
		/// and the text after it (old type). The before and after nodes appear only when non-empty,
		/// and all pieces get threadCount.
		/// </summary>
		protected override List<TextNode> handlePhrases(TextNode nodeWithPhrase, bool isFieldName = true)
		{
			var phraseType = nodeWithPhrase.ContentType;
			var newContentType = nodeWithPhrase.ContentType.ReturnContentTypeForPhrase(isFieldName);
			var phraseList = nodeWithPhrase.ContentType.ReturnSpecificPhraseList(Configuration, isFieldName);
			var searchResult = nodeWithPhrase.Value.SearchPhrasesInText(phraseList,isFieldName);
			if (!searchResult.FoundPhrase)
				return new List<TextNode>() { nodeWithPhrase };
			var toReturn = new List<TextNode>();

			// lastEndingIndex is where the phrase node begins: the node's start, or one past the
			// before-piece. Example: BeginningIndex 10 with before, phrase and after lengths of 2,
			// 5 and 3 gives 10 to 11, 12 to 16 and 17 to 19.
			int lastEndingIndex = nodeWithPhrase.BeginningIndex;

			HtmlTextNode beforePhraseNode;
			if (searchResult.BeforePhrase.Length > 0)
			{
				beforePhraseNode = new HtmlTextNode()
				{
					IsNewlyCreated = true,
					Orig = (nodeWithPhrase as HtmlTextNode).Orig,
					ParentNode = nodeWithPhrase.ParentNode,
					State = nodeWithPhrase.State,
					BeginningIndex = nodeWithPhrase.BeginningIndex,
					EndingIndex = nodeWithPhrase.BeginningIndex + searchResult.BeforePhrase.Length - 1,
					Name = nodeWithPhrase.Name,
					Value = searchResult.BeforePhrase,
					LineIndexInSource = nodeWithPhrase.LineIndexInSource,
					ContentType = phraseType,
					SubMailNumber = threadCount
				};
				lastEndingIndex = beforePhraseNode.EndingIndex + 1;
				toReturn.Add(beforePhraseNode);
			}

			HtmlTextNode phraseNode = new HtmlTextNode()
			{
				IsNewlyCreated = true,
				Orig = (nodeWithPhrase as HtmlTextNode).Orig,
				ParentNode = nodeWithPhrase.ParentNode,
				State = nodeWithPhrase.State,
				BeginningIndex = lastEndingIndex,
				EndingIndex = lastEndingIndex + searchResult.PhraseInSubject.Length - 1,
				Name = nodeWithPhrase.Name,
				Value = searchResult.PhraseInSubject,
				LineIndexInSource = nodeWithPhrase.LineIndexInSource,
				ContentType = newContentType,
				SubMailNumber = threadCount
			};
			toReturn.Add(phraseNode);
			if (searchResult.AfterPhrase.Length > 0)
			{
				var afterPhraseNode = new HtmlTextNode()
				{
					IsNewlyCreated = true,
					Orig = (nodeWithPhrase as HtmlTextNode).Orig,
					ParentNode = nodeWithPhrase.ParentNode,
					State = nodeWithPhrase.State,
					BeginningIndex = phraseNode.EndingIndex + 1,
					EndingIndex = phraseNode.EndingIndex + 1 + searchResult.AfterPhrase.Length - 1,
					Name = nodeWithPhrase.Name,
					Value = searchResult.AfterPhrase,
					LineIndexInSource = nodeWithPhrase.LineIndexInSource,
					ContentType = phraseType,
					SubMailNumber = threadCount
				};
				toReturn.Add(afterPhraseNode);
			}

			return toReturn;
		}

		/// <summary>
		/// Splits a subject value around an abbreviation by calling handlePhrases with isFieldName
		/// false. A single SubMailSubject node is split directly; any other single node passes
		/// through unchanged.
		/// </summary>
		protected override List<TextNode> handleSubjectAbbreviations(List<TextNode> nodes)
		{
			var toReturn = new List<TextNode>();
			if (nodes.Count == 1)
			{
				if (nodes[0].ContentType == ContentType.SubMailSubject)
				{
					toReturn = handlePhrases(nodes[0], false);
				}
				else
				{
					toReturn.Add(nodes[0]);
				}
			}
			else
			{
				// With several nodes, First throws InvalidOperationException if none is
				// SubMailSubjectFieldName. Nodes up to and including that one are kept as they
				// are. A single node after it is split, and more than one node after it throws.
				var indexOfNodeWithFullFieldName = nodes.IndexOf(nodes.First(item => item.ContentType == ContentType.SubMailSubjectFieldName));
				for (int i = 0; i <= indexOfNodeWithFullFieldName; i++)
				{
					toReturn.Add(nodes[i]);
				}
				if (indexOfNodeWithFullFieldName < nodes.Count - 1)
				{
					if (nodes.Count - 1 - indexOfNodeWithFullFieldName > 1)
					{
						throw new Exception("Unexpected result from subject field name split.");
                    }
					toReturn.AddRange(handlePhrases(nodes[indexOfNodeWithFullFieldName + 1], false));
				}
			}
			return toReturn;
		}
	}
}
