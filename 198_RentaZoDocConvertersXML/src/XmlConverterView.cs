/*
 * Holds side information captured from extra tags while XML is read; EmptyTagExtraInfo is a plain
 * holder of four strings. ExtraTagInfo accumulates the text of one kind of extra tag. Reset opens
 * a capture, and the append methods add text only while it is open. CheckExtraTagInfoCondition
 * rejects entity and DTD reader states during a capture, and FinalizeExtraTagInfo hands the text
 * to the tag stack and closes the capture.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RentaZo.DocConverters.XML
{
	internal class EmptyTagExtraInfo
	{
		public string Comment
		{
			get;
			set;
		}

		public string Context
		{
			get;
			set;
		}

		public string StrucutralContext
		{
			get;
			set;
		}

		public string PreviewId
		{
			get;
			set;
		}
	}

	internal class ExtraTagInfo
	{
		public enum Type
		{
			Context,
			StructContext,
			Comment,
			PreviewId,
		}
		private readonly Type type;
		/// <summary>
		/// Null means no capture is open. Reset replaces it with an empty builder, and
		/// FinalizeExtraTagInfo sets it back to null.
		/// </summary>
		private StringBuilder tag;

		public ExtraTagInfo(Type tagType)
		{
			this.type = tagType;
		}

		/// <summary>
		/// True from Reset until finalization, even if no text was appended.
		/// </summary>
		public bool HasContent
		{
			get
			{
				return tag != null;
			}
		}

		public string Content
		{
			get
			{
				return tag?.ToString();
			}
		}

		public void Reset()
		{
			tag = new StringBuilder();
		}

		public void CheckExtraTagInfoCondition(RentaZoXmlReaderStates origState, int line, int column)
		{
			if (tag == null)
			{
				return;
			}
			if (origState == RentaZoXmlReaderStates.sentity
				|| origState == RentaZoXmlReaderStates.sdtd
				|| origState == RentaZoXmlReaderStates.sentity
				|| origState == RentaZoXmlReaderStates.sentity
				|| origState == RentaZoXmlReaderStates.sentity
				|| origState == RentaZoXmlReaderStates.sdtd)
			{
				ThrowExtraTagViolationException(line, column);
			}
		}

		private void ThrowExtraTagViolationException(int line, int column)
		{
			// The message is the resource for this tag type, formatted with the line and column;
			// the method throws in every case.
			string exceptionText = null;
			switch (type)
			{
				case Type.Context:
					exceptionText = RentaZoResourceManager.Instance.GetString("XmlConverter.TagContextError");
					exceptionText = String.Format(exceptionText, line, column);
					break;
				case Type.StructContext:
					exceptionText = RentaZoResourceManager.Instance.GetString("XmlConverter.TagStructContextError");
					exceptionText = String.Format(exceptionText, line, column);
					break;
				case Type.Comment:
					exceptionText = RentaZoResourceManager.Instance.GetString("XmlConverter.TagCommentError");
					exceptionText = String.Format(exceptionText, line, column);
					break;
				case Type.PreviewId:
					exceptionText = RentaZoResourceManager.Instance.GetString("XmlConverter.TagPreviewIdError");
					exceptionText = String.Format(exceptionText, line, column);
					break;
			}

			throw new Exception(exceptionText);
		}

		public bool FinalizeExtraTagInfo(Stack stack, string name, int line, int column)
		{
			if (tag == null)
			{
				return false;
			}
			// The capture must close on the tag currently on top of the stack; otherwise a
			// violation is raised.
			if (name != stack.TopTagName)
			{
				ThrowExtraTagViolationException(line, column);
			}
			bool retVal = false;
			switch (type)
			{
				case Type.Context:
					// Only a rejected context makes the method return true. The other types return
					// false after passing their text on.
					if (!stack.SetContextForContentAndSibling(tag.ToString()))
					{
						retVal = true;
					}
					break;
				case Type.StructContext:
					stack.SetStructContextForContentAndSibling(tag.ToString());
					break;
				case Type.Comment:
					stack.AddCommentForContentAndSibling(tag.ToString());
					break;
				case Type.PreviewId:
					stack.AddPreviewIdForContentAndSibling(tag.ToString());
					break;
			}
			tag = null;

			return retVal;
		}

		public void AppendExtraTagInfo(string text)
		{
			if (tag == null)
			{
				return;
			}

			switch (type)
			{
				case Type.Context:
				case Type.StructContext:
					// Context text goes through newline handling, while comment and preview id
					// text is kept verbatim.
					tag.Append(HelperMethods.HandleContextNewLines(text));
					break;
				case Type.Comment:
				case Type.PreviewId:
					tag.Append(text);
					break;
			}
		}

		public void AppendExtraTagInfoInNonTransRegion(XmlFilterConfiguration_v2 filterConfig, RentaZoXmlReaderStates origState, string value, int line, int column)
		{
			if (tag == null)
			{
				return;
			}
			if (origState == RentaZoXmlReaderStates.sbase)
			{
				AppendExtraTagInfo(value);
			}
			// An entity is accepted only when it resolves to exactly one character. Reader states
			// other than base and entity add nothing.
			if (origState == RentaZoXmlReaderStates.sentity)
			{
				string t = HelperMethods.ProcessEntities(filterConfig, value, false);
				if (t.Length == 1)
				{
					AppendExtraTagInfo(t);
				}
				else
				{
					ThrowExtraTagViolationException(line, column);
				}
			}
		}
	}
}
