/*
 * A process-wide cache of plugin icons keyed by server and plugin id. The single instance is
 * created lazily and only once, even when several threads ask for it at the same time. Entries are
 * only ever added: storing under a key that is already present keeps the first image.
 */
using RentaZo.Common.Async;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.TranslationEnvironment.MT.Managers.Remote
{
    public class MTPluginIconCache
    {
        private static readonly LazyEx<MTPluginIconCache> _lazyInstance = new LazyEx<MTPluginIconCache>(() =>
        {
            return new MTPluginIconCache();
        }, LazyThreadSafetyMode.ExecutionAndPublication);

        public static MTPluginIconCache Instance { get { return _lazyInstance.Value; } }

        public static bool Initialized { get { return _lazyInstance.IsValueCreated; } }

        public static Task EnsureCreatedAsync()
        {
            return _lazyInstance.EnsureCreatedSafeAsync();
        }

        Dictionary<string, Image> pluginIcons = new Dictionary<string, Image>();

        public bool HasPluginIcon(string url, string pluginId)
        {
            return pluginIcons.ContainsKey(parseKey(url, pluginId));
        }

        /// <summary>
        /// Returns null when nothing is cached for that server and plugin pair.
        /// </summary>
        public Image GetPluginIcon(string url, string pluginId)
        {
            if (!HasPluginIcon(url, pluginId))
            {
                return null;
            }

            return pluginIcons[parseKey(url, pluginId)];
        }

        public void StorePluginIcon(string url, string pluginId, Image pluginIcon)
        {
            if (!HasPluginIcon(url, pluginId))
            {
                pluginIcons.Add(parseKey(url, pluginId), pluginIcon);
            }
        }

        /// <summary>
        /// Joins the two parts with a dash; for example, url "srv" and plugin "p1" give the key
        /// "srv-p1".
        /// </summary>
        private string parseKey(string url, string pluginId)
        {
            return string.Format("{0}-{1}", url, pluginId);
        }
    }
}
