/*
 * Reads a flat JSON object of string pairs from an assembly manifest resource into a dictionary.
 * Load builds the resource name from a fixed prefix and the file name, and throws
 * InvalidOperationException when no such resource exists. ParseResourceDoc then copies the pairs
 * using the caller's comparer, so key matching follows that comparer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace RentaZo.Languages
{
    /// <summary>
    /// Loads an embedded mapping file: a flat string->string JSON object with an optional
    /// top-level "$comment" key, which is skipped.
    /// </summary>
    internal static class MappingJsonLoader
    {
        public static Dictionary<string, string> Load(Assembly assembly, string fileName, IEqualityComparer<string> comparer)
        {
            // For example, fileName "iso.json" gives
            // "RentaZo.Languages.Resources.mappings.iso.json".
            string resourceName = "RentaZo.Languages.Resources.mappings." + fileName;
            using Stream? stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                throw new InvalidOperationException("Missing embedded mapping resource: " + resourceName);
            }
            return ParseResourceDoc(comparer, stream);
        }

        private static Dictionary<string, string> ParseResourceDoc(IEqualityComparer<string> comparer, Stream stream)
        {
            using var doc = JsonDocument.Parse(stream);
            var dictionary = new Dictionary<string, string>(comparer);
            foreach (var prop in doc.RootElement.EnumerateObject())
            {
                // The comparison is ordinal, whatever comparer the dictionary uses.
                if (prop.Name == "$comment")
                {
                    continue;
                }
                // A repeated key, or keys the comparer treats as equal, keep the last value. A
                // value that is not a string or null makes GetString throw
                // InvalidOperationException.
                dictionary[prop.Name] = prop.Value.GetString()!;
            }
            return dictionary;
        }
    }
}
