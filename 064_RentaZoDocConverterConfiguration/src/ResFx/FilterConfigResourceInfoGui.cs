using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using System.Collections.Generic;

namespace RentaZo.DocConverterConfiguration.ResFx
{
    /// <summary>
    /// Describes a filter configuration resource as shown in the 
    /// grid of the <see cref="RentaZo.DocConverterConfiguration.ResFx.FilterConfigResourceControls">Filter configuration resource control</see>.
    /// </summary>
    public class FilterConfigResourceInfoGui : ResourceInfoGui
	{
		/// <summary>
		/// The cache is keyed by internal filter name and is shared by all instances. Nothing
		/// removes its entries, so each name is resolved at most once per process.
		/// </summary>
		private static Dictionary<string, string> _cachedFilterNames = new Dictionary<string, string>();

		/// <summary>
		/// Creates a new instance for the specified filter configuration resource.
		/// </summary>
		/// <param name="info">Filter configuration resource to be described.</param>
		public FilterConfigResourceInfoGui(FilterConfigResourceInfo info) : base(info)
		{
			FilterName = getFiltersLocalizedName(info);
		}

		private string getFiltersLocalizedName(FilterConfigResourceInfo resInfo)
		{
			if (_cachedFilterNames.ContainsKey(resInfo.FilterName))
			{
				return _cachedFilterNames[resInfo.FilterName];
			}

			string filterName = resInfo.FilterName;
			// If any step of the lookup throws, the internal filter name is kept, and that
			// fallback is cached as well.
			try
			{
				var key = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(resInfo.FilterName).ToString();
				// The resource key is "DocConverters." plus the converter's ToString().
				filterName = RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverters." + key);
			}
			catch
			{
			}

			_cachedFilterNames.Add(resInfo.FilterName, filterName);

			return filterName;
		}

		/// <summary>Gets the localized name of the filter that uses the filter configuration.</summary>
		public string FilterName { get; private set; }

		/// <summary>Gets the specific configuration resource.</summary>
		protected FilterConfigResourceInfo ResourceInfo
		{
			get { return (FilterConfigResourceInfo)base.ResourceInfo; }
		}
	}

    internal class FilterConfigResourceInfoGuiFactory : IGuiFactory
    {
        public object CreateGuiObject(object sourceData)
        {
            return new FilterConfigResourceInfoGui((FilterConfigResourceInfo)sourceData);
        }

        /// <summary>
        /// The cast through object lets the concrete type be returned as TTargetGui. It throws
        /// InvalidCastException if TTargetGui is not compatible with it.
        /// </summary>
        public TTargetGui CreateGuiObject<TTargetGui>(object sourceData)
        {
            return (TTargetGui)(object)new FilterConfigResourceInfoGui((FilterConfigResourceInfo)sourceData);
        }
    }
}
