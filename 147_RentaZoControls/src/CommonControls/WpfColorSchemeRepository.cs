namespace RentaZo.Controls.CommonControls
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Represents color repository, where WPF color sets can be stored.
    /// </summary>
    public class WpfColorSchemeRepository
    {
        /// <summary>
        /// The color resource dictionary key prefix.
        /// </summary>
        private static readonly string prefix = "Color";

        /// <summary>
        /// Stores the color definitons.
        /// </summary>
        private static Dictionary<string, RepositoryEntry> colors = new Dictionary<string, RepositoryEntry>();

        /// <summary>
        /// Represents a repository entry.
        /// </summary>
        private class RepositoryEntry
        {
            /// <summary>
            /// The color definitions.
            /// </summary>
            public Dictionary<string, ColorWithDescription> Data;

            /// <summary>
            /// The resource dictionary.
            /// </summary>
            public ResourceDictionary ResourceDictionary;

            /// <summary>
            /// Initializes a new instance of the <see cref="RepositoryEntry"/> class.
            /// </summary>
            /// <param name="data">The data.</param>
            /// <param name="resourceDictionary">The resource dictionary.</param>
            public RepositoryEntry(Dictionary<string, ColorWithDescription> data, ResourceDictionary resourceDictionary)
            {
                this.Data = data;
                this.ResourceDictionary = resourceDictionary;
            }
        }

        /// <summary>
        /// Adds the colors of a <see cref="ResourceDictionary"/> to the repository.
        /// </summary>
        /// <param name="id">The ID of the color scheme.</param>
        /// <param name="resourceDictionary">The resource dictionary.</param>
        /// <param name="descriptions">The descriptions.</param>
        public static void AddSettings(string id, ResourceDictionary resourceDictionary, Dictionary<string, string> descriptions = null)
        {
            // A known ID keeps its stored colours: only the dictionary is swapped and the stored
            // colours are written into it, so user overrides survive a reload.
            if (colors.ContainsKey(id))
            {
                colors[id].ResourceDictionary = resourceDictionary;
                applySettings(id);
                return;
            }

            var settings = new Dictionary<string, ColorWithDescription>();
            foreach (System.Collections.DictionaryEntry entry in resourceDictionary)
            {
                var key = entry.Key.ToString();
                // Only keys starting with "Color" are taken; Substring(5) strips that five-letter
                // prefix, so "ColorBackground" is stored as "Background".
                if (key.StartsWith(prefix))
                {
                    var value = entry.Value as Color?;
                    // A matching key whose value is not a Color ends the method without storing
                    // the ID at all, even if earlier entries were read.
                    if (!value.HasValue)
                    {
                        return;
                    }

                    var colorKey = key.Substring(5);
                    string description = null;
                    // Missing descriptions, or no description map, leave the description null.
                    if (descriptions == null || !descriptions.TryGetValue(colorKey, out description))
                    {
                        description = null;
                    }

                    // Duplicate colour keys make Add throw.
                    settings.Add(colorKey, new ColorWithDescription(convertColorToHex(value.Value), description));
                }
            }

            colors.Add(id, new RepositoryEntry(settings, resourceDictionary));
        }

        /// <summary>
        /// Gets the detailed settings.
        /// </summary>
        /// <param name="id">The id of the color scheme.</param>
        /// <returns>The settings <see cref="Dictionary{TKey, TValue}"/>.</returns>
        public static Dictionary<string, ColorWithDescription> GetDetailedSettings(string id)
        {
            if (!colors.ContainsKey(id))
            {
                return null;
            }

            // The stored dictionary itself is returned, so changes by the caller change the
            // repository.
            return colors[id].Data;
        }

        /// <summary>
        /// Gets the IDs of the stored color schemes.
        /// </summary>
        /// <returns>The IDs of the color schemes.</returns>
        public static IEnumerable<string> GetIds()
        {
            return colors.Keys;
        }

        /// <summary>
        /// Gets the settings of the specified color scheme.
        /// </summary>
        /// <param name="id">The ID of the color scheme.</param>
        /// <returns>The settings <see cref="Dictionary{TKey, TValue}"/>.</returns>
        public static Dictionary<string, string> GetSettings(string id)
        {
            if (!colors.ContainsKey(id))
            {
                return null;
            }

            // Returns a new dictionary of key to hex string, built from the stored data.
            return colors[id].Data.ToDictionary(d => d.Key, d => d.Value.Color);
        }

        /// <summary>
        /// Overrides the settings.
        /// </summary>
        /// <param name="id">The ID of the color scheme.</param>
        /// <param name="colorResources">The color resources.</param>
        public static void OverrideSettings(string id, Dictionary<string, ColorWithDescription> colorResources)
        {
            if (!colors.ContainsKey(id))
            {
                return;
            }

            // The caller's dictionary is stored as is, not copied, and applied at once; unknown
            // IDs are ignored.
            colors[id].Data = colorResources;
            applySettings(id);
        }

        /// <summary>
        /// Detaches the resource dictionary from an entry of the repository.
        /// </summary>
        /// <param name="id">The ID of the color scheme.</param>
        public static void RemoveEntry(string id)
        {
            if (!colors.ContainsKey(id))
            {
                return;
            }

            // The colour data is kept, so a later AddSettings with the same ID reapplies it to the
            // new dictionary.
            colors[id].ResourceDictionary = null;
        }

        /// <summary>
        /// Applies the user settings to the resource dictionary.
        /// </summary>
        /// <param name="id">The ID of the color scheme.</param>
        public static void applySettings(string id)
        {
            // Nothing is applied while no resource dictionary is attached.
            if (!colors.ContainsKey(id) || colors[id].ResourceDictionary == null)
            {
                return;
            }

            foreach (var item in colors[id].Data)
            {
                var color = Colors.White;
                var key = prefix + item.Key;
                // Only keys already in the resource dictionary are written; no new resources are
                // added.
                if (colors[id].ResourceDictionary.Contains(key))
                {
                    try
                    {
                        color = (Color)ColorConverter.ConvertFromString(item.Value.Color);
                    }
                    catch
                    {
                        // A colour string the converter cannot parse leaves that resource
                        // unchanged.
                        continue;
                    }

                    colors[id].ResourceDictionary[key] = color;
                }
            }
        }

        /// <summary>
        /// Converts a <see cref="Color" /> to Hex.
        /// </summary>
        /// <param name="color">The <see cref="Color" />.</param>
        /// <returns>The Hex <see cref="string" />.</returns>
        private static string convertColorToHex(Color color)
        {
            return "#" + (color.A == 255 ? string.Empty : color.A.ToString("X2")) + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }
    }
}
