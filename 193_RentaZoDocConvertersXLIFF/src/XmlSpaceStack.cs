using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF
{
	/// <summary>
	/// Tracks open elements and their inherited xml:space setting while reading, so text can be
	/// normalized per scope.
	/// </summary>
	class XmlSpaceStack
	{
		private bool normalizeByDef;
		internal bool CommentsAndPIsIgnored
		{
			get
			{
				return commentsAndPIsIgnored;
			}
			set
			{
				// Once comments and processing instructions are ignored, that setting cannot be
				// turned off again.
				if (commentsAndPIsIgnored && !value)
				{
					throw new ApplicationException("Unexpected set");
				}
				commentsAndPIsIgnored = value;
			}
		}
		private bool commentsAndPIsIgnored;
		public XmlSpaceStack(bool normalizeByDef, XmlTextReader xmlreader) 
		{
			this.normalizeByDef = normalizeByDef;
			this.xmlreader = xmlreader;
			xmlreader.DtdProcessing = DtdProcessing.Ignore;
			stack = new List<XmlSpaceStackEntry>();
		}

		/// <summary>
		/// Reads forward.
		/// </summary>
		internal void Read()
	    {
			try 
			{
				xmlreader.Read();
			}
				// Workaround for an issue where the reader tries to find an XML schema for XLIFF.
			catch (System.Net.WebException)
			{
			}
			catch (System.IO.FileNotFoundException)
			{
			}

			// Every element or end element moved onto through Read keeps the stack in step;
			// self-closing elements are neither pushed nor popped.
			if (xmlreader.NodeType == XmlNodeType.Element || xmlreader.NodeType == XmlNodeType.EndElement)
			{
				if (!xmlreader.IsEmptyElement)
				{
					if (xmlreader.NodeType == XmlNodeType.Element)
					{
						Push();
					}
					else
					{
						Pop(xmlreader.Name);
					}
				}
			}
		}

		/// <summary>
		/// This method pushes the current element name and its xml:space property
		/// onto the stack. The xmlreader should be positioned on an open tag.
		/// </summary>
		internal void Push()
		{
			// Without its own xml:space, an element inherits the nearest enclosing setting; values
			// other than preserve or default also inherit.
			XmlSpaceStackEntry.XmlSpaceState first = LastXmlSpaceValue;
			if (xmlreader.MoveToAttribute("xml:space"))
			{
				if (xmlreader.Value == "preserve")
				{
					first = XmlSpaceStackEntry.XmlSpaceState.Preserve;
				}
				else if (xmlreader.Value == "default")
				{
					first = XmlSpaceStackEntry.XmlSpaceState.Default;
				}
				// Returns to the element node so Name and IsEmptyElement refer to the element
				// again.
				xmlreader.MoveToElement();
			}
			// Index 0 is the innermost open element.
			stack.Insert(0, new XmlSpaceStackEntry(xmlreader.Name, first));			
		}
		/// <summary>
		/// This method pops the current element name and its xml:space property
		/// of the stack. The xmlreader should be positioned on a closing
		/// tag with the correct name.
		/// </summary>
		internal void Pop(string tagname)
		{
			if (stack.Count == 0)
			{
				throw new Exception("Here should be at least one tag.");
			}
			// The end tag must close the innermost open element, otherwise the stack no longer
			// matches the document.
			if (stack[0].TagName != tagname)
			{
				throw new Exception("The order of tags is messed up somehow.");
			}
			stack.RemoveAt(0);
		}

		private class XmlSpaceStackEntry
		{
			public string TagName 
			{
				get
				{
					return tagname;
				}
			}
			public XmlSpaceState Space
			{
				get
				{
					return space;
				}
			}
	
			private string tagname = "";
			private XmlSpaceState space = XmlSpaceState.Default;

			public XmlSpaceStackEntry(string tagname, XmlSpaceState space)
			{
				this.tagname = tagname;
				this.space = space;
			}
			public enum XmlSpaceState {Preserve, Default};
		}
		private List<XmlSpaceStackEntry> stack;
		private XmlSpaceStackEntry.XmlSpaceState LastXmlSpaceValue
		{
			get
			{
				if (stack.Count == 0)
				{
					return XmlSpaceStackEntry.XmlSpaceState.Default;
				}
				else
				{
					return stack[0].Space;
				}
			}
		}
		public bool Normalize
		{
			get
			{
				// Preserve always disables normalization; otherwise the default given at
				// construction applies.
				if (LastXmlSpaceValue == XmlSpaceStackEntry.XmlSpaceState.Preserve) 
				{
					return false;
				}
				else
				{
					return normalizeByDef;
				}
			}
		}
		public XmlTextReader XmlReader
		{
			get
			{
				return xmlreader;
			}
		}
		private XmlTextReader xmlreader;

		internal void Close()
		{
			//  Race condition workaround: both export and conversion are trying to close this guy
			try
			{
				xmlreader.Close();
			}
			catch 
			{
			}
		}

	}
}
