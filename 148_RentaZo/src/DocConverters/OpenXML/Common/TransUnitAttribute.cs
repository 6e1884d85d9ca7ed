using System;
using System.Collections.Generic;
using System.Text;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.OpenXML.Common
{
	/// <summary>
	/// Represents an attribute of a tag in a trans-unit.
	/// </summary>
	public class TransUnitAttribute : IComparable
	{
		private string name;
		private string value;

		/// <summary>
		/// Gets the name of this attribute, including the namespace.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Gets the local name of this attribute, not including the namespace.
		/// </summary>
		public string LocalName
		{
			get { return name.Substring(name.LastIndexOf(':') + 1); }
		}

		/// <summary>
		/// Gets the value of this attribute.
		/// </summary>
		public string Value
		{
			get { return value; }
		}

		private string namespaceURI;

		private bool noSeparatorRemoved;

		/// <summary>
		/// Gets the namespace URI of this attribute.
		/// </summary>
		public string NamespaceURI
		{
			get { return namespaceURI; }
		}

		/// <summary>
		/// Construct the trans unit attribute based on the specified name, namespace, and value.
		/// </summary>
		/// <param name="name">The name of the attribute. This can contain the prefix.</param>
		/// <param name="namespaceURI">The namespace.</param>
		/// <param name="value">The value.</param>
		public TransUnitAttribute(string name, string namespaceURI, string value)
		{
			this.name = name;
			this.value = value;
			this.namespaceURI = namespaceURI;
		}

		/// <summary>
		/// Creates a deep copy of this object.
		/// </summary>
		/// <returns>The clone of this object.</returns>
		internal TransUnitAttribute Clone()
		{
			TransUnitAttribute attr = new TransUnitAttribute(name, namespaceURI, value);
			return attr;
		}

		#region IComparable Members

		/// <summary>
		/// Compares this object to another, returns zero if the objects are equal, non-zero otherwise. 
		/// </summary>
		/// <param name="obj">The object to compare this instance to.</param>
		/// <returns>Zero if the objects are equal, non-zero otherwise. </returns>
		public int CompareTo(object obj)
		{
			if (!(obj is TransUnitAttribute))
			{
				return 1;
			}

			if (this.name != (obj as TransUnitAttribute).name)
			{
				return 1;
			}

			if (this.value != (obj as TransUnitAttribute).value)
			{
				return 1;
			}

			return 0;
		}

		#endregion IComparable Members


		/// <summary>
		/// Escape the value to be fully XML compatible.
		/// </summary>
		internal void EscapeValue()
		{
			StringBuilder escapedValue = new StringBuilder(value);

			escapedValue.Replace("&", "&amp;");
			escapedValue.Replace("'", "&apos;");
			escapedValue.Replace(">", "&gt;");
			escapedValue.Replace("<", "&lt;");

			value = escapedValue.ToString();
		}

		/// <summary>
		/// Returns the XML form (opening element) of this instance.
		/// </summary>
		/// <param name="changeNamespaceSeparator">Replaces the ':' with a '_'</param>
		/// <returns>The XML form (opening element) of this instance.</returns>
		internal string GetXmlValue(bool changeNamespaceSeparator)
		{

			StringBuilder buf = new StringBuilder();
			String n = this.name;
			int i = n.IndexOf(":");
			if (changeNamespaceSeparator && i >= 0)
			{
				n = n.Remove(i, 1);
				n = n.Insert(i, "_");
			}

			buf.Append(" " + n + "=");
			buf.Append('"');
			StringBuilder escapedValue = new StringBuilder(value);

			escapedValue.Replace("&", "&amp;");
			escapedValue.Replace("\"", "&quot;");
			escapedValue.Replace(">", "&gt;");
			escapedValue.Replace("<", "&lt;");

			buf.Append(escapedValue);
			buf.Append('"');

			return buf.ToString();
		}

		/// <summary>
		/// Dumps the XML form of this attribute to a string.
		/// </summary>
		/// <returns>The XML form of this attribute</returns>
		internal string GetXmlValue()
		{
			return GetXmlValue(false);
		}

		/// <summary>
		/// Remove the namespace prefix from this attribute.
		/// </summary>
		/// <param name="removedNamespaces">The bag where the removed namespaces can be stored in order to be restored later.</param>
		/// <param name="removedNamespaceElement">The removed namspacing element, so further removal from the attributes can be handled.</param>
		/// <param name="tueLocalName">The local name of the element that contains this attribute.</param>
		public void LooseNamespace(RemovedNamespaceBag removedNamespaces, RemovedNamespaceElement removedNamespaceElement, string tueLocalName)
		{
			if (this.name != this.LocalName)
			{

				if (removedNamespaceElement == null)
				{
					removedNamespaceElement = new RemovedNamespaceElement(new RemovedNamespaceObject(tueLocalName, String.Empty, string.Empty));
					removedNamespaces.RemoveNamespaceFromTag(removedNamespaceElement);
				}

				string namespacePrefix = this.name.Substring(0, this.name.Length - this.LocalName.Length - 1);
				RemovedNamespaceObject attributeWrapper = new RemovedNamespaceObject(this.LocalName, this.NamespaceURI, namespacePrefix);

				removedNamespaces.RemoveNamespaceFromAttribute(removedNamespaceElement, attributeWrapper);

				this.name = this.LocalName;
			}
		}

		/// <summary>
		/// Regain namespacing. Restores the proper namespacing.
		/// </summary>
		/// <param name="removedNamespaces">The bag which holds the removed namespacing entities.</param>
		/// <param name="tueLocalName">The TransUnitElement local name.</param>
		public void RegainNamespace(RemovedNamespaceBag removedNamespaces, string tueLocalName)
		{
			string nsPrefix = removedNamespaces.GetNamespaceForAttribute(tueLocalName, this.name);

			if (String.IsNullOrEmpty(nsPrefix))
			{
				nsPrefix = removedNamespaces.GetNamespaceForAttribute(tueLocalName, "*");
			}

			if (!String.IsNullOrEmpty(nsPrefix))
			{
				this.name = nsPrefix + ":" + this.name;
			}
		}

		/// <summary>
		/// Adds a name space to this attribute
		/// </summary>
		/// <param name="ns">The namespace, that is added.</param>
		public void AddNamespace(string ns)
		{
			this.name = ns + ":" + this.name;
		}

		/// <summary>
		/// Writes the <see cref="TransUnitAttribute"/> to the <see cref="System.Xml.XmlTextWriter"/>.
		/// </summary>
		/// <param name="xml">The <see cref="System.Xml.XmlTextWriter"/> that the <see cref="TransUnitAttribute"/> should be written to.</param>
		/// <param name="changeNamespaceSeparator">Replaces the ':' with a '_'</param>
		internal void WriteSimpleXmlForm(System.Xml.XmlTextWriter xml, bool changeNamespaceSeparator)
		{

			string attribname = name;
			if (changeNamespaceSeparator)
			{
				int i = attribname.IndexOf(":");
				if (i >= 0)
				{
					attribname = attribname.Remove(i, 1);
					attribname = attribname.Insert(i, "_");
				}
			}
			if (attribname.StartsWith("xmlns:"))
			{
				xml.WriteAttributeString("xmlns", attribname.Substring("xmlns:".Length), null, value);
			}
			else
			{
				xml.WriteAttributeString(attribname, value);
			}
		}


		/// <summary>
		/// Removes the first colon (':') from the attribute name and replaces it with an underscore.
		/// </summary>
		internal void RemoveNamespaceSeparator()
		{
			int i = name.IndexOf(":");
			noSeparatorRemoved = i < 0;
			if (i >= 0)
			{
				name = name.Remove(i, 1);
				name = name.Insert(i, "_");
			}
		}

		/// <summary>
		/// Replaces the underscore back to colon in the attribute name.
		/// </summary>
		internal void RestoreNamespaceSeparator()
		{
			int i = noSeparatorRemoved ? -1 : name.IndexOf("_");
			noSeparatorRemoved = false;
			if (i >= 0)
			{
				name = name.Remove(i, 1);
				name = name.Insert(i, ":");
			}
		}
	}
}
