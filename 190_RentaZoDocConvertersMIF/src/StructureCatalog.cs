/*
 * Stores XML fragments under string keys drawn from a running counter. CatalogizeStructure stores
 * the reader's current element and returns its key, the indexer looks a fragment up, and CopyData
 * replaces the contents with another catalog's.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.MIF
{
	[Serializable]
	class StructureCatalog
	{
		Dictionary<string, string> catalog = new Dictionary<string, string>();
		/// <summary>
		/// The next key to hand out; Clear resets it to zero, so keys start again at "0".
		/// </summary>
		private int structureCounter;
		internal int Count { get { return this.catalog.Keys.Count; } }
		internal void Clear()
		{
			catalog.Clear();
			structureCounter = 0;
		}
		internal string this[string id]
		{
			// An unknown id throws KeyNotFoundException from the dictionary.
			get { return this.catalog[id]; }
		}
		internal void CopyData(StructureCatalog structureCatalog)
		{
			// Copying from null leaves an empty catalog; the counter is copied too, so new keys
			// do not collide with copied ones.
			this.Clear();
			if (structureCatalog == null)
				return;
			this.structureCounter = structureCatalog.structureCounter;
			Dictionary<string, string>.Enumerator e = structureCatalog.catalog.GetEnumerator();
			while (e.MoveNext())
			{
				this.catalog.Add(e.Current.Key, e.Current.Value);
			}
		}
		internal string CatalogizeStructure(XmlTextReader orig)
		{
			string tagName = orig.Name;
			// Attributes of the opening tag are dropped, e.g. <A x="1">b</A> is stored as
			// <A>b</A>. ReadInnerXml moves the reader past the end tag.
			string structure = "<" + tagName + ">" + orig.ReadInnerXml() + "</" + tagName + ">";
			
			string key = (this.structureCounter++).ToString();
			catalog.Add(key, structure);
			return key;
		}
	}
}
