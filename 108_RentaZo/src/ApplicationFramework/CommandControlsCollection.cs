/*
 * Dictionary that maps menu, toolbar, tool strip, bar and ribbon elements to StringCollection
 * values. Its DictionaryBase hooks check inserts, sets, removals and validation. They throw
 * ArgumentException for a key that is not one of seven UI element types or a value that is not a
 * StringCollection, so the typed indexer's cast holds for stored entries.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
namespace RentaZo.ApplicationFramework
{
	public class CommandControlsCollection : DictionaryBase
	{
		/// <summary>
		/// Get returns null for a missing key, as the underlying Hashtable does, rather than
		/// throwing.
		/// </summary>
		public StringCollection this[object key]
		{
			get
			{
				return (StringCollection)base.Dictionary[key];
			}
			set
			{
				base.Dictionary[key] = value;
			}
		}

		public ICollection Keys
		{
			get
			{
				return base.Dictionary.Keys;
			}
		}

		public ICollection Values
		{
			get
			{
				return base.Dictionary.Values;
			}
		}

		public void Add(object key, StringCollection value)
		{
			base.Dictionary.Add(key, value);
		}

		public bool Contains(object key)
		{
			return base.Dictionary.Contains(key);
		}

		public void Remove(object key)
		{
			base.Dictionary.Remove(key);
		}

		/// <summary>
		/// The accepted key types are ToolBar, MenuItem, ToolStripMenuItem, ToolStrip, BarItem,
		/// RibbonPage and RibbonPageGroup; subclasses of these pass too, since the checks use is.
		/// </summary>
		protected override void OnInsert(object key, object value)
		{
			if (!(key is ToolBar) && !(key is MenuItem) && !(key is ToolStripMenuItem) && !(key is ToolStrip) && !(key is BarItem) && !(key is RibbonPage) && !(key is RibbonPageGroup))
			{
				throw new ArgumentException("key must be of type MenuItem, ToolStripMenuItem, ToolStripButton, ToolBar, RibbonPage or RibbonPageGroup.", "key");
			}
			if (!(value is StringCollection))
			{
				throw new ArgumentException("value must be of type StringCollection.", "value");
			}
		}

		protected override void OnRemove(object key, object value)
		{
			if (!(key is ToolBar) && !(key is MenuItem) && !(key is ToolStripMenuItem) && !(key is ToolStrip) && !(key is BarItem) && !(key is RibbonPage) && !(key is RibbonPageGroup))
			{
				throw new ArgumentException("key must be of type MenuItem, ToolStripMenuItem, ToolStripButton, ToolBar, RibbonPage or RibbonPageGroup.", "key");
			}
			if (!(value is StringCollection))
			{
				throw new ArgumentException("value must be of type StringCollection.", "value");
			}
		}

		/// <summary>
		/// Only the new value is type-checked; the old value is not inspected.
		/// </summary>
		protected override void OnSet(object key, object oldValue, object newValue)
		{
			if (!(key is ToolBar) && !(key is MenuItem) && !(key is ToolStripMenuItem) && !(key is ToolStrip) && !(key is BarItem) && !(key is RibbonPageGroup) && !(key is RibbonPage))
			{
				throw new ArgumentException("key must be of type MenuItem, ToolStripMenuItem, ToolStripButton or ToolBar.", "key");
			}
			if (!(newValue is StringCollection))
			{
				throw new ArgumentException("value must be of type StringCollection.", "newValue");
			}
		}

		protected override void OnValidate(object key, object value)
		{
			if (!(key is ToolBar) && !(key is MenuItem) && !(key is ToolStripMenuItem) && !(key is ToolStrip) && !(key is BarItem) && !(key is RibbonPageGroup) && !(key is RibbonPage))
			{
				throw new ArgumentException("key must be of type MenuItem, ToolStripMenuItem, ToolStripButton or ToolBar.", "key");
			}
			if (!(value is StringCollection))
			{
				throw new ArgumentException("value must be of type StringCollection.", "value");
			}
		}
	}
}
