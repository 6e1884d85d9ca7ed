/*
 * Parses a language catalog JSON document into a LanguageCatalog. The required root "languages"
 * object gives one record per property, and the property name becomes the language code.
 * BuildLanguageItem turns each record into an InnerLanguageDataItem. CollectFoldedMappings copies
 * five optional per-service code fields from the same record into catalog dictionaries keyed by
 * that code. Optional "$defaults" and three optional string arrays fill the remaining catalog
 * fields. Absent optional fields keep their defaults, while malformed punctuation marks or empty
 * character fields throw FormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace RentaZo.Languages
{
    internal static class LanguageJsonLoader
    {
        /// <summary>
        /// Reads a LanguageCatalog from a JSON document.
        /// </summary>
        public static LanguageCatalog Load(Stream jsonStream)
        {
            // The document is disposed when Load returns, so every value is converted to strings,
            // chars, bools or enums before then.
            using var doc = JsonDocument.Parse(jsonStream);
            var root = doc.RootElement;

            var catalog = new LanguageCatalog
            {
                MyMemory = new Dictionary<string, string>(),
                Ios = new Dictionary<string, string>(),
                Antidote = new Dictionary<string, string>(),
                ScriptFamily = new Dictionary<string, string>(),
                SdlLocale = new Dictionary<string, string>(),
            };

            // "$defaults" is parsed like a language record under the code "ddd", but it is kept
            // out of Items and the mapping dictionaries.
            if (root.TryGetProperty("$defaults", out var defaults))
            {
                catalog.Defaults = BuildLanguageItem("ddd", defaults);
            }

            var items = new List<LanguageData.InnerLanguageDataItem>();
            // GetProperty throws KeyNotFoundException when "languages" is absent, so unlike the
            // "$" keys it is required. Items keep document order.
            foreach (var prop in root.GetProperty("languages").EnumerateObject())
            {
                items.Add(BuildLanguageItem(prop.Name, prop.Value));
                // If a code appears twice in the object, both records go into Items, and the
                // second one's mappings overwrite the first's.
                CollectFoldedMappings(prop.Name, prop.Value, catalog);
            }
            catalog.Items = items.ToArray();

            catalog.NonSpacingSources = ReadStringArray(root, "$nonSpacingSources");
            catalog.NonSpacingTargets = ReadStringArray(root, "$nonSpacingTargets");
            // The set drops duplicate entries from the array.
            catalog.LegacyOnlyTargetMajors = new HashSet<string>(ReadStringArray(root, "$legacyOnlyTargetMajors"));

            return catalog;
        }

        private static void CollectFoldedMappings(string rentaZoCode, JsonElement record, LanguageCatalog catalog)
        {
            AddMappingIfPresent(catalog.MyMemory, rentaZoCode, record, "myMemory");
            AddMappingIfPresent(catalog.Ios, rentaZoCode, record, "ios");
            AddMappingIfPresent(catalog.Antidote, rentaZoCode, record, "antidote");
            AddMappingIfPresent(catalog.ScriptFamily, rentaZoCode, record, "scriptFamily");
            AddMappingIfPresent(catalog.SdlLocale, rentaZoCode, record, "sdlLocale");
        }

        private static void AddMappingIfPresent(Dictionary<string, string> map, string rentaZoCode, JsonElement record, string field)
        {
            // Only string values are recorded, so a missing, numeric or null field adds no entry.
            // The indexer lets a repeated code overwrite the earlier value instead of throwing.
            string? value = GetStringOrNull(record, field);
            if (value != null)
            {
                map[rentaZoCode] = value;
            }
        }

        /// <summary>
        /// An absent array yields an empty one. An element that is neither a string nor null makes
        /// GetString throw InvalidOperationException.
        /// </summary>
        private static string[] ReadStringArray(JsonElement root, string name)
        {
            if (!root.TryGetProperty(name, out var arr))
            {
                return Array.Empty<string>();
            }
            var list = new List<string>();
            foreach (var element in arr.EnumerateArray())
            {
                list.Add(element.GetString()!);
            }
            return list.ToArray();
        }

        /// <summary>
        /// String fields use GetStringOrNull, so wrong-typed values become null. Flags are set only
        /// from literal true/false, so "rtl": "true" leaves the default. Script and font overwrite
        /// the item's defaults only when given as strings. PunctuationMarks is always a non-null
        /// list.
        /// </summary>
        private static LanguageData.InnerLanguageDataItem BuildLanguageItem(string rentaZoCode, JsonElement record)
        {
            var item = new LanguageData.InnerLanguageDataItem
            {
                IsoCode3Letter = rentaZoCode,
                IsoCode2Letter = GetStringOrNull(record, "iso2"),
                LocaleCode = GetStringOrNull(record, "locale"),
                HunspellCode = GetStringOrNull(record, "hunspell"),
                MSLangCode = GetStringOrNull(record, "msLangCode"),
                CultureID = GetStringOrNull(record, "cultureId"),
            };

            if (TryGetBool(record, "rtl", out var rtl))
            {
                item.RTL = rtl;
            }
            if (TryGetBool(record, "ccjk", out var ccjk))
            {
                item.CCJK = ccjk;
            }
            if (TryGetBool(record, "onlyTarget", out var onlyTarget))
            {
                item.OnlyTarget = onlyTarget;
            }

            var script = GetStringOrNull(record, "script");
            if (script != null)
            {
                item.Script = script;
            }
            var font = GetStringOrNull(record, "font");
            if (font != null)
            {
                item.Font = font;
            }

            // Only presence is checked here, so a non-object value reaches BuildNumberSettings and
            // fails on TryGetProperty.
            if (record.TryGetProperty("numberSettings", out var numberSettings))
            {
                item.NumberSettings = BuildNumberSettings(numberSettings);
            }
            if (record.TryGetProperty("singleQuote", out var singleQuote))
            {
                item.SingleQuote = BuildSmartQuote(singleQuote);
            }
            if (record.TryGetProperty("doubleQuote", out var doubleQuote))
            {
                item.DoubleQuote = BuildSmartQuote(doubleQuote);
            }
            item.PunctuationMarks = record.TryGetProperty("punctuationMarks", out var marks)
                ? BuildPunctuationMarks(marks)
                : new List<LanguageData.InnerPunctuationMark>();

            return item;
        }

        /// <summary>
        /// Every field is optional. Character fields keep only the first character, so
        /// "groupingChar": "ab" gives 'a'. Boolean fields use GetBoolean, which throws for anything
        /// but true or false, unlike the lenient TryGetBool used for record flags.
        /// </summary>
        private static LanguageData.InnerNumberSettings BuildNumberSettings(JsonElement element)
        {
            var settings = new LanguageData.InnerNumberSettings();
            if (element.TryGetProperty("decimalSeparator", out var v))
            {
                settings.DecimalSeparator = ReadFirstChar(v, "decimalSeparator");
            }
            if (element.TryGetProperty("negativeSign", out v))
            {
                settings.NegativeSign = ReadFirstChar(v, "negativeSign");
            }
            if (element.TryGetProperty("groupingChar", out v))
            {
                settings.NumberGroupingChar = ReadFirstChar(v, "groupingChar");
            }
            if (element.TryGetProperty("zeroCharacter", out v))
            {
                settings.ZeroCharacter = ReadFirstChar(v, "zeroCharacter");
            }
            if (element.TryGetProperty("spaceMeasurement", out v))
            {
                settings.SpaceMeasurement = v.GetBoolean();
            }
            if (element.TryGetProperty("forceGrouping", out v))
            {
                settings.ForceGrouping = v.GetBoolean();
            }
            if (element.TryGetProperty("noGrouping", out v))
            {
                settings.NoGrouping = v.GetBoolean();
            }
            if (element.TryGetProperty("formatNumbers", out v))
            {
                settings.FormatNumbers = v.GetBoolean();
            }
            return settings;
        }

        private static LanguageData.InnerSmartQuote BuildSmartQuote(JsonElement element)
        {
            return new LanguageData.InnerSmartQuote
            {
                Opening = GetStringOrNull(element, "opening"),
                Closing = GetStringOrNull(element, "closing"),
            };
        }

        /// <summary>
        /// Each mark needs all four properties; a missing one makes GetProperty throw
        /// KeyNotFoundException. For example, {"mark": "?", "markType": "Period", "spaceBefore":
        /// "NoSpaceAllowed", "spaceAfter": "RequiredNormal"} becomes one mark with those enum
        /// values.
        /// </summary>
        private static List<LanguageData.InnerPunctuationMark> BuildPunctuationMarks(JsonElement marks)
        {
            var result = new List<LanguageData.InnerPunctuationMark>();
            foreach (var mark in marks.EnumerateArray())
            {
                result.Add(new LanguageData.InnerPunctuationMark
                {
                    Mark = ReadFirstChar(mark.GetProperty("mark"), "mark"),
                    MarkType = ReadEnum<PunctuationMarkTypes>(mark, "markType"),
                    SpaceBefore = ReadEnum<SpaceUsage>(mark, "spaceBefore"),
                    SpaceAfter = ReadEnum<SpaceUsage>(mark, "spaceAfter"),
                });
            }
            return result;
        }

        /// <summary>
        /// Numbers, booleans, objects and JSON null all give null, as does a missing property.
        /// </summary>
        private static string? GetStringOrNull(JsonElement element, string name)
        {
            return element.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        /// <summary>
        /// Reports false with value false when the property is missing or not a JSON boolean, so
        /// callers can keep their existing default.
        /// </summary>
        private static bool TryGetBool(JsonElement element, string name, out bool value)
        {
            if (element.TryGetProperty(name, out var v) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False))
            {
                value = v.GetBoolean();
                return true;
            }
            value = false;
            return false;
        }

        /// <summary>
        /// Null or empty text throws FormatException listing the allowed names. Otherwise
        /// Enum.Parse is case-sensitive and throws ArgumentException for unknown names. It also
        /// accepts numeric text such as "3".
        /// </summary>
        private static TEnum ReadEnum<TEnum>(JsonElement parent, string name) where TEnum : struct
        {
            string? text = parent.GetProperty(name).GetString();
            if (string.IsNullOrEmpty(text))
            {
                throw new FormatException($"'{name}' is required and must be one of: {string.Join(", ", Enum.GetNames(typeof(TEnum)))}.");
            }
            return (TEnum)Enum.Parse(typeof(TEnum), text!);
        }

        /// <summary>
        /// A JSON null gives null text and lands in the "was empty" FormatException. Longer text is
        /// cut to its first UTF-16 code unit, so "--" gives '-'.
        /// </summary>
        private static char ReadFirstChar(JsonElement element, string name)
        {
            string text = element.GetString()!;
            if (string.IsNullOrEmpty(text))
            {
                throw new FormatException($"'{name}' must be a single character but was empty.");
            }
            return text[0];
        }
    }
}
