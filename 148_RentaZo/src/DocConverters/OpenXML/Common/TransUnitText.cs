using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common
{
	using RentaZo.CoreStructures;
	using RentaZo.DocConverterFramework.Sdk;

	/// <summary>
	/// Represents untranslatable text in XML.
	/// </summary>
	public class TransUnitText : ITransUnitObject, IComparable
	{
		/// <summary>
		/// The value of the text.
		/// </summary>
		private string value;

		/// <summary>
		/// Gets the value of this item.
		/// </summary>
		public string Value
		{
			get { return value; }
		}

		/// <summary>
		/// Initializes this instance of the <see cref="TransUnitText"/>, with the specified <see paramref="value"/>
		/// </summary>
		/// <param name="value">The text wrapped by this instance.</param>
		public TransUnitText(string value)
		{
			this.value = value;
		}

		/// <summary>
		/// Saves the member of the instance into the specified XmlWriter
		/// <remarks>The trans-unit must be translated</remarks>
		/// </summary>
		/// <param name="rentazo_trans">The XmlWriter where the intance is to be saved</param>
		/// <param name="ConvertedTagNames">Not in use</param>
		public void SaveConvertedForm(XmlTextWriter rentazo_trans, string[] ConvertedTagNames)
		{
			rentazo_trans.WriteString(value);
		}

		/// <summary>
		/// Saves the member of the instance into the specified XmlWriter
		/// </summary>
		/// <param name="dest">The XmlWriter where the intance is to be saved</param>
		/// <param name="parentname">The parent's name. If it does not contain ":t" then an a:t tag is added as root.</param>
		public void SaveRevertedForm(XmlTextWriter dest, string parentname)
		{
			if (parentname == null || !parentname.Contains(":t"))
			{
				dest.WriteStartElement("a:t");
			}
			dest.WriteString(value);
			if (parentname == null || !parentname.Contains(":t"))
			{
				dest.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns the "implpoded" form of the ITransUnitObject. 
		/// </summary>
		/// <param name="list">Not in use.</param>
		/// <param name="warningIDs">Not in use.</param>
		/// <returns>The imploded form.</returns>
		public List<ITransUnitObject> GetImplodedTagForm(List<ITransUnitObject> list, out List<ErrorWarningDescription> warningIDs)
		{
			warningIDs = null;
			return list;
		}

		/// <summary>
		/// Not in use. Does nothing at all.
		/// </summary>
		/// <param name="langcode">Not in use.</param>
		public void AddLanguage(string langcode)
		{
		}

		/// <summary>
		/// Returns <see param="ITransUnitObject"/> as a list.
		/// </summary>
		/// <param name="tagNamesToLiftAndRemove"></param>
		/// <param name="tagNamesToLiftAndPreserve"></param>
		/// <param name="processStoppingTags"></param>
		/// <returns>List containing the <see cref="TransUnitText"/> in its participating <see param="ITransUnitObject"/>.</returns>
		public List<ITransUnitObject> RemoveAndLiftTags(List<string> tagNamesToLiftAndRemove, List<string> tagNamesToLiftAndPreserve, List<string> processStoppingTags)
		{
			List<ITransUnitObject> list = new List<ITransUnitObject>();
			list.Add(this);
			return list;
		}

		/// <summary>
		/// This instance does not contain Tags, therefore it does nothing.
		/// </summary>
		/// <param name="rangeParents">Not used.</param>
		/// <param name="rangetags">Not used.</param>
		/// <param name="processStoppingTags">Not used.</param>
		public void InsertEndRangeIndicators(List<string> rangeParents, List<string> rangetags, List<string> processStoppingTags)
		{
		}

		/// <summary>
		/// Not in use. Does nothing at all.
		/// </summary>
		public void RestoreNamespaceSeparator()
		{
		}

		/// <summary>
		/// Not in use. Does nothing at all.
		/// </summary>
		public void RemoveNamespaceSeparator()
		{
		}

		/// <summary>
		/// Not in use.
		/// </summary>
		/// <param name="noFlatTagnames"></param>
		/// <returns>A list containing this <see param="TransUnitText"/>.</returns>
		public List<ITransUnitObject> FlattenStructure(List<string> noFlatTagnames)
		{
			List<ITransUnitObject> list = new List<ITransUnitObject>();
			list.Add(this);
			return list;
		}

		#region ITransUnitObject Members

		/// <summary>
		/// Returns the escaped value <see param="this.value"/>.
		/// </summary>
		/// <returns><see param="this.value"/>.</returns>
		public string GetXmlValue()
		{
			return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		}

		/// <summary>
		/// Returns the escaped value <see param="this.value"/>.
		/// </summary>
		/// <param name="changeNamespaceSeparator">Not used</param>
		/// <returns><see param="this.value"/>.</returns>
		public string GetXmlValue(bool changeNamespaceSeparator)
		{
			return GetXmlValue();
		}

		#endregion


		/// <summary>
		/// Not used, does not contain tags, therefore does nothing.
		/// </summary>
		/// <param name="lostNamespaces">Not used.</param>
		public void LooseNamespace(RemovedNamespaceBag lostNamespaces)
		{
		}

		/// <summary>
		/// Returns the object <see param="value"/>.
		/// </summary>
		/// <returns><see param="value"/></returns>
		public string GetMergedSimpleText()
		{
			return this.value;
		}

		/// <summary>
		/// Saves <see param="value"/> to the specificed <see param="dest"/> XmlTextWriter.
		/// </summary>
		/// <remarks>Invalid xml characters are left out.</remarks>
		/// <param name="dest">The destination where <see param="this.value"/> should be saved.</param>
		/// <param name="namespacesInOriginScope"></param>
		public void WriteSimpleXmlForm(System.Xml.XmlTextWriter dest, IDictionary<string, string> namespacesInOriginScope = null)
		{
			StringBuilder outString = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char curr = value[i];
				bool dblCharReplacement = false;
				char? next = (i < value.Length - 1) ? (char?)value[i + 1] : null;
				if (!RentaZo.DocConverterFramework.Sdk.XmlEscapeHelper.InvalidCharacter(curr, next, out dblCharReplacement))
				{
					outString.Append(curr);
					if (dblCharReplacement)
					{
						outString.Append(next);
						i++;
					}
				}
			}
			dest.WriteString(outString.ToString());
		}

		/// <summary>
		/// Calls WriteSimpleXmlForm(xml).
		/// </summary>
		/// <param name="xml"></param>
		/// <param name="changeNamespaceSeparator"> </param>
		/// <param name="namespacesInOriginScope"></param>
		public void WriteSimpleXmlForm(System.Xml.XmlTextWriter xml, bool changeNamespaceSeparator, IDictionary<string, string> namespacesInOriginScope = null)
		{
			WriteSimpleXmlForm(xml);
		}

		/// <summary>
		/// Returns the cleaned form of this <see cref="TransUnitText"/>.
		/// </summary>
		/// <returns></returns>
		public ITransUnitObject GetCleanedForm()
		{
			return Clone();
		}

		/// <summary>
		/// Returns a new instance of this <see cref="TransUnitText"/>.
		/// </summary>
		/// <returns></returns>
		public ITransUnitObject Clone()
		{
			TransUnitText clone = new TransUnitText(value);
			return clone;
		}

		/// <summary>
		/// Returns a list containing this instance.
		/// </summary>
		/// <returns></returns>
		public List<ITransUnitObject> GetExplodedTagForm()
		{
			List<ITransUnitObject> list = new List<ITransUnitObject>();
			list.Add(this);
			return list;
		}

		/// <summary>
		/// Gets whether the value is not empty.
		/// </summary>
		public bool ContainsText
		{
			get { return !string.IsNullOrEmpty(value); }
		}

		/// <summary>
		/// Gets whether the value is not empty.
		/// </summary>
		public bool IsImportableContent
		{
			get { return value.Length > 0; }
		}

		/// <summary>
		/// Implementation of IComparable Interface. Used to determine whether two ITransUnitObjects are the same or different.
		/// <remarks>Returns zero if thier value are equal, otherwise results in non-zero.</remarks>
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			if (!(obj is TransUnitText))
			{
				return 1;
			}

			if (this.value != (obj as TransUnitText).value)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Splits <see cref="TransUnitText">value</see> at the specified <see paramref="position"/>.
		/// </summary>
		/// <param name="position">The position (zero based index) where the string is to be split.</param>
		/// <returns>A list of the two newly created <see cref="TransUnitText">TransUnitTexts</see>.</returns>
		public List<ITransUnitObject> SplitAtPosition(int position)
		{
			List<ITransUnitObject> items = new List<ITransUnitObject>();

			TransUnitText left = new TransUnitText(this.Value.Substring(0, position));
			TransUnitText right = new TransUnitText(this.Value.Substring(position));

			items.Add(left);
			items.Add(right);

			return items;
		}

		/// <summary>
		/// Splits the <see cref="TransUnitText">text</see> by symbol characters of the private use area.
		/// </summary>
		/// <param name="addConversionIndicator">If set to <see langword="true"/> the returned list's <see cref="TransUnitElement">elements</see>,
		/// will all contain an <see cref="TransUnitAttribute"/> <b>mqc</b> indicator.</param>
		/// <returns>List of ITransUnitObjects - containg mixed <see cref="TransUnitText">TransUnitText</see> and <see cref="TransUnitElement">TransUnitElements</see>.</returns>
		public List<ITransUnitObject> SplitBySymbol(bool addConversionIndicator)
		{
			List<ITransUnitObject> theList = new List<ITransUnitObject>();
			TransUnitText theText = new TransUnitText("");

			foreach (char c in value)
			{
				if (c >= 0xF000 && c <= 0xF7FF) // the PUA
				{
					if (theText.value.Length > 0)
					{
						theList.Add(theText);
						theText = new TransUnitText("");
					}

					TransUnitElement elem = new TransUnitElement("sym",
						null, true, false, true, null);
					TransUnitAttribute theAttribute = new TransUnitAttribute("char", null, Convert.ToString(c, 16));
					elem.AddAttribute(theAttribute);

					if (addConversionIndicator)
					{
						TransUnitAttribute theConversionIndicator = new TransUnitAttribute("mqc", null, "true");
						elem.AddAttribute(theConversionIndicator);
					}

					theList.Add(elem);
				}
				else
				{
					theText.value += c.ToString();
				}
			}

			if (theText.value.Length > 0)
			{
				theList.Add(theText);
			}

			if (theList.Count == 0)
			{
				theList.Add(new TransUnitText(""));
			}

			return theList;
		}


		/// <summary>
		/// Creates a string representation of this item.
		/// </summary>
		/// <returns>The xml fragment containing this item.</returns>
		public override string ToString()
		{
			string result = value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");

			return result;
		}


		/// <summary>
		/// Appends the content of <see paramref="transUnitText"/> to <see cref="TransUnitText">this</see>.
		/// </summary>
		/// <param name="transUnitText">The trans unit to append</param>
		public void Append(TransUnitText transUnitText)
		{
			this.value += transUnitText.value;
		}

		/// <summary>
		/// Splits the translation unit text based on the 'no break hyphen'
		/// character.
		/// </summary>
		public List<ITransUnitObject> SplitByNoBreakHyphen()
		{
			List<ITransUnitObject> items = new List<ITransUnitObject>();
			int pos = -1;

			int newPos = value.IndexOf('‑', pos + 1);
			while (newPos >= 0)
			{
				// The good news is that splitting these out, then writing them
				// out separately doesn't seem to break things.  At least we still
				// are able to round trip the data...
				string segment = value.Substring(pos + 1, newPos - (pos + 1));
				items.Add(new TransUnitText(segment));
				items.Add(new TransUnitElement("w:noBreakHyphen", null, true, false, true, null));

				pos = newPos;
				newPos = value.IndexOf('‑', pos + 1);
			}

			string closing = value.Substring(pos + 1);
			items.Add(new TransUnitText(closing));

			return items;
		}

		/// <summary>
		/// Unescapes the _x#### escaped chars of the text of the runs found in the trans unit. 
		/// </summary>
		public void UnescapeUSEscapedChars()
		{
			value = XmlEscapeHelper.UnescapeUSEscapedChars(value, false).Text;
		}

		/// <summary>
		/// Escapes the _x#### escapable chars of the text of the runs found in the trans unit. 
		/// </summary>
		public void EscapeUSEscapedChars()
		{
			value = XmlEscapeHelper.EscapeUSEscapedChars(value);
		}

		/// <summary>
		/// Splits the leading whitespaces from the string representation.
		/// </summary>
		/// <param name="t">The text after the leading whitespaces.</param>
		/// <returns>The leading whitespaces, or <see langword="null"/> if there are none.</returns>
		public TransUnitText SeparateStartingWs(out TransUnitText t)
		{
			StringBuilder res = new StringBuilder();
			for (int i = 0; i < value.Length; i++)
			{
				if (!CharType.IsWhiteSpace(value[i]))
				{
					break;
				}

				res.Append(value[i]);
			}

			t = new TransUnitText(value.Substring(res.Length));
			return res.Length == 0 ? null : new TransUnitText(res.ToString());
		}

		/// <summary>
		/// Splits the ending whitespaces from the cumulative form string.
		/// </summary>
		/// <param name="t">The text before the ending whitespaces.</param>
		/// <returns>The ending whitespaces, or <see langword="null"/> if there are none.</returns>
		public TransUnitText SeparateEndingWs(out TransUnitText t)
		{
			StringBuilder res = new StringBuilder();
			for (int i = value.Length - 1; i >= 0; i--)
			{
				if (!CharType.IsWhiteSpace(value[i]))
				{
					break;
				}

				res.Insert(0, value[i]);
			}

			t = new TransUnitText(value.Substring(0, value.Length - res.Length));
			return res.Length == 0 ? null : new TransUnitText(res.ToString());
		}
	}
}
