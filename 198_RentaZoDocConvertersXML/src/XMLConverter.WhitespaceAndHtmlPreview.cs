using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Schema;
using Bridarix.Utils;
using Bridarix.Utils.WebTools;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;
using StringBuilder = System.Text.StringBuilder;

namespace RentaZo.DocConverters.XML
{
	public partial class XMLConverter : CharacterBasedConverterBase, IDocumentExaminer
	{
		#region WS handling helper methods/classes

		//ws handling helper method,
		private WSHandledText GetWSHandledForm(string text)
		{
			WSHandledText h;
			switch (stack.WSHandlingType)
			{
				case WSHandlingType.Inherit:
					throw new Exception("Inherit as a wshandlingtype is not valid");
				case WSHandlingType.Preserve:
					h = new WSHandledText(text);
					h.HandledText = text;
					break;
				case WSHandlingType.Normalize:
					StringBuilder newtxt = new StringBuilder(text);
					StringBuilder structStartingChars = new StringBuilder();
					StringBuilder structEndingChars = new StringBuilder();
					// Leading whitespace is split off only when the previous node is not an inline
					// tag, an entity or a DTD part. Inline neighbours and entities keep their
					// whitespace as text.
					if ((origFile.LastState != RentaZoXmlReaderStates.stag || !filterconfig.IsInlineTag(origFile.LastTagName, this.HandleNamesCaseInsensitive))
						&& origFile.LastState != RentaZoXmlReaderStates.sentity
						&& origFile.LastState != RentaZoXmlReaderStates.sdtd
						&& origFile.LastState != RentaZoXmlReaderStates.sdtd
						&& origFile.LastState != RentaZoXmlReaderStates.sdtd)
					{
						// A comment before the text counts as structure only when comments are
						// handled transparently.
						if (origFile.LastState != RentaZoXmlReaderStates.scomment || filterconfig.CommentHandling == CommentHandlingTypes.InlineTag)
						{
							// The counter steps back and forward again, so it stays at 0 and each
							// pass checks the current first character while that character is
							// being removed.
							for (int i = 0; i < newtxt.Length; i--, i++)
							{
								// A no-break space counts as content, so it ends the trim and is
								// never moved into the structural text.
								if (!CharType.IsWhiteSpace(newtxt[i]) || newtxt[i] == '\u00a0')
									break;
								structStartingChars.Append(newtxt[0]);
								newtxt.Remove(0, 1);
							}
						}
					}
					if ((origFile.NextState != RentaZoXmlReaderStates.stag || !filterconfig.IsInlineTag(origFile.NextTagName, this.HandleNamesCaseInsensitive))
						&& origFile.NextState != RentaZoXmlReaderStates.sentity
						&& origFile.NextState != RentaZoXmlReaderStates.sdtd
						&& origFile.NextState != RentaZoXmlReaderStates.sdtd
						&& origFile.NextState != RentaZoXmlReaderStates.sdtd
						)
					{
						if (origFile.NextState != RentaZoXmlReaderStates.scomment || filterconfig.CommentHandling == CommentHandlingTypes.InlineTag)
						{
							for (int i = newtxt.Length - 1; i >= 0; i--)
							{
								if (!CharType.IsWhiteSpace(newtxt[i]) || newtxt[i] == '\u00a0')
									break;
								// Insert at 0 keeps the trailing characters in their original
								// order while they are taken off the end.
								structEndingChars.Insert(0, newtxt[newtxt.Length - 1]);
								newtxt.Remove(newtxt.Length - 1, 1);
							}
						}
					}
					// Every whitespace character except a no-break space becomes a plain space, so
					// the next loop only needs to look for ' '.
					for (int i = 0; i < newtxt.Length; i++)
					{
						if (CharType.IsWhiteSpace(newtxt[i]) && newtxt[i] != '\u00a0')
							newtxt[i] = ' ';
					}
					// Collapses runs of spaces to one. For example, "a \t\n b" becomes "a" + four
					// spaces + "b" after the previous loop, then "a b".
					for (int i = 0; i < newtxt.Length; i++)
					{
						if (newtxt[i] == ' ')
						{
							if (i + 1 == newtxt.Length)
								break;
							while (newtxt[i + 1] == ' ')
							{
								// Cancellation is checked inside the inner loop because long
								// whitespace runs can take many removals. Callers get null in that
								// case.
								if (Cancelled)
									return null;
								newtxt.Remove(i + 1, 1);
								if (i + 1 == newtxt.Length)
									break;
							}
						}
					}
					h = new WSHandledText(text);
					h.HandledText = newtxt.ToString();
					h.StructuralStartingText = structStartingChars.ToString();
					h.StructuralEndingText = structEndingChars.ToString();
					break;
				default:
					h = new WSHandledText(text);
					h.HandledText = text;
					break;
			}
			return h;
		}

		#endregion

		/// <summary>
		/// Open tags are indented one level less than the stack depth. With stack.Count 3, an open
		/// tag gets 2 × PADDINGGAP and other types get 3 × PADDINGGAP.
		/// </summary>
		private int GetPadding(ExITagType type)
		{
			int nPad = stack.Count;
			if (nPad > 0 && type == ExITagType.Open)
				nPad--;
			return nPad * PADDINGGAP;
		}

		private int HtmlPrintAttr(string name, string value, bool translatable)
		{
			xmlPreveiwFile.Append(" <span class=\"attrName\">");
			xmlPreveiwFile.Append(HTMLEncodingHelper.EscapeHtml(name));
			xmlPreveiwFile.Append("</span>");

			// With no value, the returned position is just after the attribute name.
			int pozBeforeValue = xmlPreveiwFile.Length;
			if (value != null)
			{
				xmlPreveiwFile.Append("<span class=\"equalSign\">=</span>");
				xmlPreveiwFile.Append("<span class=\"attrVal\">&quot;");

				// Translatable values are left empty here. Callers insert the translation at this
				// returned position later.
				pozBeforeValue = xmlPreveiwFile.Length; //this is the pozition where we can insert translations
				if (!translatable)
					xmlPreveiwFile.Append(HelperMethods.ProcessEntities(filterconfig, value, true));

				xmlPreveiwFile.Append("&quot;");
				xmlPreveiwFile.Append("</span>");
			}

			return pozBeforeValue;
		}

		private int HtmlPrintComment(string content)
		{
			if (!openedParagraph)
				xmlPreveiwFile.Append("<p style=\"padding-left: " + GetPadding(ExITagType.Open).ToString() + "pt;\">");
			xmlPreveiwFile.Append("<span class=\"xmlComment\">&lt;!--");
			int pozBeforeValue = xmlPreveiwFile.Length;

			string escapedContent = HTMLEncodingHelper.EscapeHtml(content);
			xmlPreveiwFile.Append(escapedContent);

			xmlPreveiwFile.Append("--&gt;</span>");
			if (!openedParagraph)
				xmlPreveiwFile.AppendLine("</p>");

			return pozBeforeValue;
		}

		private int HtmlPrintCData()
		{
			xmlPreveiwFile.Append("<span class=\"characterData\">&lt;![CDATA[");
			int pozBeforeValue = xmlPreveiwFile.Length;

			xmlPreveiwFile.Append("]]&gt;</span>");

			return pozBeforeValue;
		}

		private void HtmlPrintProcInstruction(string procinstr)
		{
			if (!openedParagraph)
				xmlPreveiwFile.Append("<p style=\"padding-left: 0pt;\">");

			xmlPreveiwFile.Append("<span class=\"tagBoundary\">&lt;");
			xmlPreveiwFile.Append(HTMLEncodingHelper.EscapeHtml(procinstr));
			xmlPreveiwFile.Append("&gt;</span>");

			if (!openedParagraph)
				xmlPreveiwFile.AppendLine("</p>");
		}

		private void HtmlPrintTagBegin(string name, ExITagType type, bool nontranslated)
		{
			// The warning is shown once. Past the 50 MB limit below, the preview is finished and
			// no more preview output is written.
			if (!this.bigPreviewWarningDisplayed && this.xmlPreveiwFile.Length > XMLConverter.previewFileMaximumSize)
			{
				this.bigPreviewWarningDisplayed = true;
				string msg = (string)RentaZo.Common.RentaZoResourceManager.Instance.GetString("XmlConverter.TooBigPreview");
				AddMessageToProgressDlg(msg, true);
			}
			if (this.xmlPreveiwFile.Length > 1024 * 1024 * 50) //50 MB
			{
				try
				{
					FinishHTMLPreview();
				}
				catch (Exception ex)
				{
					// A failure caused by cancellation is not recorded as a preview error.
					if (!Cancelled)
					{
						this.previewCreationFailed = ex;
					}
				}
				this.createPreveiwFile = false;
				return;
			}
			bool standAlone = (type == ExITagType.OpenClose);

			if (!openedParagraph)
			{
				xmlPreveiwFile.Append("<p style=\"padding-left: " + GetPadding(type).ToString() + "pt;\">");
				this.openedParagraph = true;
			}
			else if (!standAlone || this.previousWasCloseTag)
			{
				// This runs for an open tag after an open tag, or a standalone tag after a close
				// tag. In both cases, anything written since the last tag must share a paragraph
				// with the new indentation.
				if (standAlone && this.previousWasCloseTag || !standAlone && !this.previousWasCloseTag)
				{
					//we try to append the <p> tag as close to the any character data we have in the original (in the tags already handled by this function) as possible
					//the issue here is the following: for every element we get an opening and a closing tag, we need to create a <p> instance containing those two tags 
					//this way they will be indented at the current indentation level. the problem is, that if there is character data in the elem, it has to be in the same <p>
					//so we know the position of the node we want to close and open here, but we don't know whether to expect a character data or, another opening or closing tag
					//so this solution create first a (styleless) <p>, makes sure we already added the character data in the meantime if there was any, then it closes the p
					//and sets the indentation based on the size of the following character data, it that data occurs immediately, if there is a 5 character long  
					//start tag indeces after that position will be shifted back to the length of the start of the new p. if there is no character after the previous tag, the 
					//exact point of insertion (which is determined by the opening/closeing order of tags) just leaves a blank line
					//if the next tag is another open tag, and in the previous step we didn't produce any character data than we just discard the two pointers, since we created the
					//styleless p before the tag, after it we don't need it. stuff after a close tag doesn't require this trick. see test xmlfilter.0010 for an example.
					if (insertionpozAfterLastTag != xmlPreveiwFile.Length) //if we appended someting before the tag
					{
						int newPadding = GetPadding(ExITagType.Open);
						if (standAlone)
							newPadding += PADDINGGAP;
						string replacementForPreviousNewp = "</p><p style=\"padding-left: " + newPadding.ToString() + "pt;\">";
						// Removes a "<br/>" only when one sits exactly at the recorded insertion
						// position.
						this.xmlPreveiwFile.Replace("<br/>", "", this.insertionpozAfterLastTag, 5);
						this.xmlPreveiwFile.Insert(this.insertionpozAfterLastTag, replacementForPreviousNewp);
						// Later positions stored in the buffer move by the inserted length so they
						// still point at the same text.
						this.buffer.ShiftXMLpreviewIndeces(this.insertionpozAfterLastTag, replacementForPreviousNewp.Length);
					}
				}

				xmlPreveiwFile.AppendLine("</p>");
				// If a stored index equals the last tag position, it is shifted by 6 characters
				// and the styleless paragraph is closed below.
				bool terminateStylelessP = this.buffer.ShiftXMLpreviewIndecesIfEqual(insertionpozAfterLastTag, 6);

				string startingP = "<p style=\"padding-left: " + GetPadding(type).ToString() + "pt;\"";
				if (nontranslated)
					startingP += " class=\"nontrans\"";
				startingP += ">";

				if (terminateStylelessP)
				{
					int newPadding = GetPadding(type);
					if (standAlone)
						newPadding += PADDINGGAP;
					string terminationForStylelessNewp = "<p style=\"padding-left: " + newPadding.ToString() + "pt;\">";
					// Indices at the current end move past the new paragraph start, so insertions
					// land inside it.
					this.buffer.ShiftXMLpreviewIndecesIfEqual(this.xmlPreveiwFile.Length, terminationForStylelessNewp.Length);
					xmlPreveiwFile.Append(terminationForStylelessNewp);
					xmlPreveiwFile.Append("</p>");
				}
				xmlPreveiwFile.Append(startingP);
			}

			xmlPreveiwFile.Append("<span class=\"tagBoundary\">&lt;</span>");

			xmlPreveiwFile.Append("<span class=\"elementName\">");
			xmlPreveiwFile.Append(HTMLEncodingHelper.EscapeHtml(name));
			xmlPreveiwFile.Append("</span>");

			// A standalone tag closes itself, so the next tag treats it like a close tag.
			this.previousWasCloseTag = standAlone;
			// The next opening paragraph uses this position to tell whether text was written after
			// this tag.
			this.insertionpozAfterLastTag = xmlPreveiwFile.Length;
		}

		private void CloseOpenedParagraph()
		{
			if (openedParagraph)
			{
				xmlPreveiwFile.AppendLine("</p>");
				openedParagraph = false;
			}
		}

		private void HtmlPrintTagEnd()
		{
			xmlPreveiwFile.Append("<span class=\"tagBoundary\">&gt;</span>");
			this.insertionpozAfterLastTag = xmlPreveiwFile.Length;
		}

	}
}
