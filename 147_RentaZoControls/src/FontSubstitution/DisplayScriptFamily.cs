/*
 * Pairs a script family enum value with a name string, using settable properties so the
 * parameterless constructor leaves the name null and the enum at its default.
 */
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;

namespace RentaZo.Controls.FontSubstitution
{
    public class DisplayScriptFamily
    {
        public DisplayScriptFamily() { }

        /// <summary>
        /// Stores both arguments as given without checking them, so a null or empty name is
        /// accepted.
        /// </summary>
        public DisplayScriptFamily(string scriptFamilyName, ScriptFamiliesEnum scriptFamilyEnum)
        {
            this.ScriptFamilyName = scriptFamilyName;
            this.ScriptFamilyEnum = scriptFamilyEnum;
        }

        public ScriptFamiliesEnum ScriptFamilyEnum { get; set; }

        public string ScriptFamilyName { get; set; }
    }
}
