/*
 * Maps .NET type and assembly names during binary serialization, so that a RentaZo.Common or
 * RentaZo.Security type written under a merged assembly name resolves to the assembly that defines
 * it. On write, BindToName replaces an assembly name such as RentaZo.Common.Model with
 * RentaZo.Common. On read, BindToType looks the full type name up in a table built from the loaded
 * RentaZo assemblies. Generic names have their argument assemblies rewritten by regexes, and two
 * language types are mapped between Bridarix.Utils and RentaZo.Languages in both directions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace RentaZo.Security.Model.WCF
{
    public class CompatibilitySerializationBinder : SerializationBinder
    {
        /// <summary>
        /// With its default mode, Lazy creates the instance once even under concurrent first reads,
        /// and the assembly scan in the constructor runs at that first read.
        /// </summary>
        private static readonly Lazy<CompatibilitySerializationBinder> lazy = new Lazy<CompatibilitySerializationBinder>(() => new CompatibilitySerializationBinder());
        public static CompatibilitySerializationBinder Instance { get { return lazy.Value; } }

        private readonly ConcurrentDictionary<string, Type> compatibleTypes;

        private CompatibilitySerializationBinder()
        {
            compatibleTypes = new ConcurrentDictionary<string, Type>(StringComparer.Ordinal);

            // Field initializers run before this body, so typeNameReplacements is already filled
            // here. Only assemblies already loaded when Instance is first read are scanned. The
            // filter tests FullName against "RentaZo.Common." and "RentaZo.Security.", so an
            // assembly named exactly RentaZo.Common, whose full name is "RentaZo.Common,
            // Version=...", does not match. TryAdd keeps whichever type is added first for a given
            // full name.
            AppDomain.CurrentDomain.GetAssemblies()
                .Where((assembly) => assembly.FullName.StartsWith(typeNameReplacements.Select((t) => t.AssemblyNamePrefix)))
                .AsParallel()
                .ForAll((ass) => 
                    ass.GetExportedTypes()
                    .AsParallel()
                    .ForAll((type) => compatibleTypes.TryAdd(type.FullName, type)));
        }

        /// <summary>
        /// Two entries, "Common" and "Security". Each supplies the prefixes and regexes that
        /// BindToType and BindToName try, in this order.
        /// </summary>
        private readonly List<TypeNameReplacement> typeNameReplacements = new List<TypeNameReplacement>
            {
                new TypeNameReplacement("Common"),
                new TypeNameReplacement("Security")
            };

        /// <summary>
        /// Only BindToName reads this map. The serialized type's exact assembly name is looked up
        /// here, so a RentaZo assembly that is not listed falls through to the generic-name
        /// handling.
        /// </summary>
        private readonly Dictionary<string, string> assemblyNameReplacements = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                { "RentaZo.Common.Activation",  "RentaZo.Common"},
                { "RentaZo.Common.Exception",  "RentaZo.Common"},
                { "RentaZo.Common.Framework",  "RentaZo.Common"},
                { "RentaZo.Common.Job",        "RentaZo.Common"},
                { "RentaZo.Common.Model",      "RentaZo.Common"},
                { "RentaZo.Common.Resources",  "RentaZo.Common"},
                { "RentaZo.Common.Telemetry",  "RentaZo.Common"},
                { "RentaZo.Common.WCFCommunication", "RentaZo.Common"},
                { "RentaZo.Common.Web",        "RentaZo.Common"},
                { "RentaZo.Security.Model",    "RentaZo.Security"},
                { "RentaZo.Security.Login",    "RentaZo.Security"}
            };

        /// <summary>
        /// Tries, in order: the two language types, a direct full-name lookup, a regex rewrite of
        /// generic argument assemblies, and finally Type.GetType. Type.GetType returns null when
        /// the name cannot be resolved.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (Handle_BindToType_ForLanguageChanges(assemblyName, typeName, out var typeFromModule))
            {
                return typeFromModule;
            }

            // This tests the prefix without the trailing dot, so an assembly named exactly
            // "RentaZo.Common" also takes the lookup path.
            if (assemblyName.StartsWith(typeNameReplacements.Select((t) => t.TypeNamePrefix)))
            {
                // The lookup ignores assemblyName and uses only the full type name, so a name
                // written with "RentaZo.Common" finds the type in whichever scanned assembly
                // exports it.
                if (compatibleTypes.TryGetValue(typeName, out var type))
                {
                    return type;
                }
            }

            foreach (var typeNameReplacement in typeNameReplacements)
            {
                if (typeName.Contains(typeNameReplacement.TypeNamePrefix))
                {
                    var match = typeNameReplacement.MatchRegex.Match(typeName);
                    if (match.Success && compatibleTypes.TryGetValue(match.Groups[2].Value, out var type))
                    {
                        // Keeps groups 1 and 3 and swaps the argument's assembly for the one that
                        // actually holds the type. For example, "...[RentaZo.Common.X,
                        // RentaZo.Common, ...]" becomes "...[RentaZo.Common.X, <loaded
                        // assembly>, ...]".
                        typeName = typeNameReplacement.BindToTypeRegex.Replace(typeName, "$1" + $"{type.Assembly.GetName().Name}" + "$3");
                        // Stops after the first prefix whose lookup succeeded, so the second
                        // prefix is not tried.
                        break;
                    }
                }
            }

            return Type.GetType(typeName + ", " + assemblyName);
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            var assemblyNameOfType = serializedType.Assembly.GetName().Name;
            var typeNameOfType = serializedType.FullName;

            if (Handle_BindToName_ForLanguageChanges(assemblyNameOfType, typeNameOfType, out var newAssemblyName, out var newTypeName))
            {
                assemblyName = newAssemblyName;
                typeName = newTypeName;
                return;
            }

            // For example, a type in assembly RentaZo.Security.Login is written with assembly name
            // RentaZo.Security and its full name unchanged.
            if (assemblyNameOfType.StartsWith(typeNameReplacements.Select((t) => t.AssemblyNamePrefix))
                && assemblyNameReplacements.TryGetValue(assemblyNameOfType, out var assemblyNameReplacement))
            {
                assemblyName = assemblyNameReplacement;
                typeName = typeNameOfType;
                return;
            }

            // Generic names whose arguments come from a "RentaZo.X." assembly have the argument's
            // assembly shortened to "RentaZo.X".
            foreach (var replacement in typeNameReplacements)
            {
                // Returns after the first prefix found in the name even if the regex does not
                // match. In that case the name is written unchanged.
                if (typeNameOfType.Contains(replacement.AssemblyNamePrefix))
                {
                    typeName = replacement.BindToNameRegex.Replace(typeNameOfType, replacement.BindToNameReplacement);
                    assemblyName = assemblyNameOfType;
                    return;
                }
            }

            // The base implementation leaves both outputs null, which lets the formatter write the
            // type's own names.
            base.BindToName(serializedType, out assemblyName, out typeName);
        }

        /// <summary>
        /// Returns true for the two known names even if Type.GetType cannot load RentaZo.Languages;
        /// in that case BindToType returns null for them.
        /// </summary>
        private bool Handle_BindToType_ForLanguageChanges(string assemblyName, string typeName, out Type type)
        {
            if (assemblyName == "Bridarix.Utils")
            {
                if (typeName == "Bridarix.Utils.PunctuationMarkTypes")
                {
                    type = Type.GetType("RentaZo.Languages.PunctuationMarkTypes, RentaZo.Languages");
                    return true;
                }
                if (typeName == "Bridarix.Utils.SpaceUsage")
                {
                    type = Type.GetType("RentaZo.Languages.SpaceUsage, RentaZo.Languages");
                    return true;
                }
            }

            type = null;
            return false;
        }

        /// <summary>
        /// The inverse of the method above: the two RentaZo.Languages types are written under their
        /// Bridarix.Utils names, which the reading side maps back.
        /// </summary>
        private bool Handle_BindToName_ForLanguageChanges(string assemblyName, string typeName, out string newAssemblyName, out string newTypeName)
        {
            newAssemblyName = newTypeName = null;

            if (assemblyName == "RentaZo.Languages")
            {
                if (typeName == "RentaZo.Languages.PunctuationMarkTypes")
                {
                    newAssemblyName = "Bridarix.Utils";
                    newTypeName = "Bridarix.Utils.PunctuationMarkTypes";
                    return true;
                }
                if (typeName == "RentaZo.Languages.SpaceUsage")
                {
                    newAssemblyName = "Bridarix.Utils";
                    newTypeName = "Bridarix.Utils.SpaceUsage";
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For one fragment such as "Common", builds the three regexes and the prefixes. These are
        /// "RentaZo.Common" without a trailing dot for BindToType, "RentaZo.Common." with one for
        /// assembly filtering, and the replacement "$1RentaZo.Common$3". The fragment goes into the
        /// patterns unescaped, so it must contain no regex metacharacters.
        /// </summary>
        private class TypeNameReplacement
        {
            private const string matchPatternTemplate = @"(.*\[)(RentaZo\.{0}\..*)(, )(RentaZo\.{0}.*)(, .*\])";
            private const string bindToTypePattern = @"(.*\[RentaZo\.{0}\..*, )(RentaZo\.{0}.*)(, .*\])";
            private const string bindToNamePattern = @"(.*\[RentaZo\.{0}\..*, )(RentaZo\.{0}\..*)(, .*\])";

            public TypeNameReplacement(string assembyNameFraction)
            {
                matchRegex = new Regex(string.Format(matchPatternTemplate, assembyNameFraction), RegexOptions.Compiled);
                bindToTypeRegex = new Regex(string.Format(bindToTypePattern, assembyNameFraction), RegexOptions.Compiled);
                bindToNameRegex = new Regex(string.Format(bindToNamePattern, assembyNameFraction), RegexOptions.Compiled);
                typeNamePrefix = "RentaZo." + assembyNameFraction;
                assemblyNamePrefix = "RentaZo." + assembyNameFraction + ".";
                bindToNameReplacement = "$1RentaZo." + assembyNameFraction + "$3";
                }

            private readonly Regex matchRegex;
            public Regex MatchRegex => matchRegex;

            private readonly Regex bindToTypeRegex;
            public Regex BindToTypeRegex => bindToTypeRegex;

            private readonly Regex bindToNameRegex;
            public Regex BindToNameRegex => bindToNameRegex;

            private readonly string typeNamePrefix;
            public string TypeNamePrefix => typeNamePrefix;

            private readonly string assemblyNamePrefix;
            public string AssemblyNamePrefix => assemblyNamePrefix;

            private readonly string bindToNameReplacement;
            public string BindToNameReplacement => bindToNameReplacement;
        }
    }

    /// <summary>
    /// Each overload returns true at the first value the string starts with, and false for an empty
    /// sequence. The overload without a comparison uses string.StartsWith(string), which compares
    /// by the current culture.
    /// </summary>
    internal static class StringExtensions
    {
        public static bool StartsWith(this string stringToCheck, IEnumerable<string> values)
        {
            foreach (string value in values)
                if (stringToCheck.StartsWith(value))
                    return true;
            return false;
        }

        public static bool StartsWith(this string stringToCheck, IEnumerable<string> values, bool ignoreCase, CultureInfo culture)
        {
            foreach (string value in values)
                if (stringToCheck.StartsWith(value, ignoreCase, culture))
                    return true;
            return false;
        }

        public static bool StartsWith(this string stringToCheck, IEnumerable<string> values, StringComparison comparisonType)
        {
            foreach (string value in values)
                if (stringToCheck.StartsWith(value, comparisonType))
                    return true;
            return false;
        }
    }
}
