/*
 * Owns a list of plugins, gives indexed and enumerable access to it and disposes each plugin when
 * the collection is disposed.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.MT.Common
{
	public class MTPluginCollection : IEnumerable<IMTPlugin>, IDisposable
	{
		private readonly List<IMTPlugin> pluginList;

		public MTPluginCollection(IEnumerable<IMTPlugin> engineInfos)
		{
			// The sequence is copied into a new list, so later changes to engineInfos are not
			// seen.
			pluginList = new List<IMTPlugin>(engineInfos);
		}

		/// <summary>
		/// Returns the internal list itself, so edits made through it change what Dispose disposes.
		/// </summary>
		public List<IMTPlugin> EngineInfos => pluginList;

		public IMTPlugin this[int index] => pluginList[index];

		public IEnumerator<IMTPlugin> GetEnumerator()
		{
			return pluginList.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Dispose()
		{
			// An exception from one plugin's Dispose ends the loop, and later plugins are not
			// disposed.
			foreach (IMTPlugin engine in this)
				engine.Dispose();
		}
	}
}
