using System;
using System.Collections.Generic;

namespace RentaZo.Common
{
	/// <summary>
	/// Named registry of factories: the program sets a dependency under a name, lower parts get it
	/// by that name without referencing the part that provides it.
	/// </summary>
	public static class DependencyCollector
	{
		private static readonly Dictionary<string, Func<object>> factories = new Dictionary<string, Func<object>>();

		public static void SetDependency<T>(string name, Func<T> factory)
		{
			lock (factories)
			{
				factories[name] = () => factory();
			}
		}

		/// <summary>
		/// Returns the default of T when nothing is set under the name.
		/// </summary>
		public static T GetDependency<T>(string name)
		{
			Func<object> factory;
			lock (factories)
			{
				if (!factories.TryGetValue(name, out factory))
				{
					return default(T);
				}
			}

			return (T)factory();
		}
	}
}
