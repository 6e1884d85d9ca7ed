/*
 * Immutable record of one removed namespace, holding a local name, a namespace URI and a prefix,
 * with a one-element XML form that Save writes and Load reads.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common
{
    public class RemovedNamespaceObject
	{
        public const string RemovedNamespaceObjectElement = "RemovedNamespace";

        private const string NameAttribute = "Name";
		private const string NamespaceAttribute = "Ns";
		private const string NamespaceAliasAttribute = "NsAlias";

		public readonly string Name;
		public readonly string Namespace;
		public readonly string NamespaceAlias;

		/// <summary>
		/// Example: Namespace "urn:a" and Name "b" give "urn:a:b"; with no namespace the result is
		/// just "b", so such entries compare by name only.
		/// </summary>
		public string UniqueName => !string.IsNullOrEmpty(Namespace) ? $"{Namespace}:{Name}" : Name;

		public RemovedNamespaceObject(string name, string ns, string nsAlias)
		{
			Name = name;
			Namespace = ns;
			NamespaceAlias = nsAlias;
		}

		public static RemovedNamespaceObject Load(XmlReader reader)
		{
			// Reads attributes at the current node without advancing the reader, so callers can
			// still test IsEmptyElement afterwards.
			if (!reader.IsStartElement(RemovedNamespaceObjectElement))
			{
				throw new ArgumentException("The XmlReader's current node should be a RemovedNamespaceObjectElement node.");
			}
            return new RemovedNamespaceObject(reader.GetAttribute(NameAttribute), reader.GetAttribute(NamespaceAttribute), reader.GetAttribute(NamespaceAliasAttribute));
		}

		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement(RemovedNamespaceObjectElement);

			writer.WriteAttributeString(NameAttribute, Name);

			// An empty or null namespace or prefix is omitted; Load then returns null for it,
			// which UniqueName treats the same as empty.
			if (!string.IsNullOrEmpty(Namespace))
			{
				writer.WriteAttributeString(NamespaceAttribute, Namespace);
			}

			if (!string.IsNullOrEmpty(NamespaceAlias))
			{
				writer.WriteAttributeString(NamespaceAliasAttribute, NamespaceAlias);
			}

			writer.WriteEndElement();
		}
	}
}
