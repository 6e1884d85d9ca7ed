using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils.Application;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using RentaZo.Common.Application;
using RentaZo.Common.Framework;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Represents the immersive number settings for a specific language.
    /// </summary>
    [Serializable]
    public class ImmersiveNumberSettings
    {
        /// <summary>
        /// The language code of the settings.
        /// </summary>
        public string LanguageCode;

        /// <summary>
        /// The decimal symbol for the chosen language.
        /// </summary>
        public char DecimalSymbol;

        /// <summary>
        /// The negative sign for the chosen language.
        /// </summary>
        public char NegativeSign;

        /// <summary>
        /// The grouping char for the chosen language. 
        /// Can be used between digits to make the number
        /// more readable.
        /// </summary>
        public char GroupingChar;

        /// <summary>
        /// The zero character for the chosen language.
        /// </summary>
        public char ZeroChar;

        /// <summary>
        /// A value indicating whether the language uses a space as a measurement.
        /// </summary>
        public bool SpaceMeasurement;

        /// <summary>
        /// A value indicating whether the language uses grouping characters.
        /// </summary>
        public bool NoGrouping;

        /// <summary>
        /// If set, then numbers will be grouped; even 0-999, grouping will be added.
        /// </summary>
        public bool ForceGrouping;

        /// <summary>
        /// If set, then culture dependent rules will be applied.
        /// </summary>
        public bool FormatNumbers = true;

        /// <summary>
        /// The parameterless constructor exists for XmlSerializer; this one sets every field.
        /// </summary>
        public ImmersiveNumberSettings(string langCode, char decimalChar, char negativeSign, char digitGroupChar, 
            char zeroChar, bool spaceMeasurement, bool noGrouping, bool forceGrouping, bool formatNumbers)
        {
            LanguageCode = langCode;
            DecimalSymbol = decimalChar;
            NegativeSign = negativeSign;
            GroupingChar = digitGroupChar;
            ZeroChar = zeroChar;
            SpaceMeasurement = spaceMeasurement;
            NoGrouping = noGrouping; 
            ForceGrouping = forceGrouping;
            FormatNumbers = formatNumbers;
        }

        /// <summary>
        /// Creates a new instance of <see cref="ImmersiveNumberSettings"/> that is the clone
        /// of the current object.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public ImmersiveNumberSettings Clone()
        {
            return new ImmersiveNumberSettings(LanguageCode, DecimalSymbol, NegativeSign, GroupingChar,
                ZeroChar, SpaceMeasurement, NoGrouping, ForceGrouping, FormatNumbers);
        }

        /// <summary>
        /// Gets the <see cref="ImmersiveNumberSettings"/> class with the default values for the 
        /// given language code.
        /// </summary>
        /// <param name="langCode">The language code to get the class for.</param>
        /// <returns>The default <see cref="ImmersiveNumberSettings"/> class for the given language.</returns>
        public static ImmersiveNumberSettings GetDefaultNumberSettings(string langCode)
        {
            LanguageAllDataItem item = LanguageData.GetCompleteLanguageData(langCode);
            // When the full code has no number settings, a six-letter code is cut to its first
            // three letters, e.g. "engGBR" becomes "eng".
            if (item == null || item.NumberSettings == null)
            {
                // If the language code was 6 letters we get rid of the locale.
                if (langCode.Length == 6)
                {
                    item = LanguageData.GetCompleteLanguageData(langCode.Substring(0, 3));
                }
            }
            // If neither lookup gives number settings, the "eng" data is used, so the method
            // always builds settings; the result still carries the requested code.
            if (item == null || item.NumberSettings == null)
            {
                item = LanguageData.GetCompleteLanguageData("eng");
            }
            NumberSettings ns = item.NumberSettings;
            return new ImmersiveNumberSettings(langCode, ns.DecimalSeparator, ns.NegativeSign,
                ns.NumberGroupingChar, ns.ZeroCharacter, ns.SpaceMeasurement, ns.NoGrouping, ns.ForceGrouping, ns.FormatNumbers);

        }

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public ImmersiveNumberSettings()
        {
        }

        /// <summary>
        /// Gets the object from the serialized xml from the given string.
        /// </summary>
        /// <param name="serializedClass">The serialized class to convert back to the object.</param>
        /// <returns>The object of the class in the string, or null if it failed.</returns>
        public static ImmersiveNumberSettings FromXmlString(string serializedClass)
        {
            // Failures of type InvalidOperationException are reported and turned into null;
            // callers then use the defaults.
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(ImmersiveNumberSettings));
                StringReader sr = new StringReader(serializedClass);
                object o = ser.Deserialize(sr);
                if (o is ImmersiveNumberSettings)
                {
                    return (ImmersiveNumberSettings)o;
                }
                else
                {
                    return null;
                }
            }
            catch (InvalidOperationException ioe)
            {
                string errorMessage = "Could not obtain language settings. Default will be used.";
                RentazoAppException sde = new RentazoAppException(errorMessage, ioe);
                ExceptionHandler.Instance.ProcessException(sde, true);
                return null;
            }
        }

        /// <summary>
        /// Serializes the object to an xml string.
        /// </summary>
        /// <returns>The xml string with the serialized object.</returns>
        public string ToXmlString()
        {
            // Failures are reported with the language code in the message and null is returned.
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(ImmersiveNumberSettings));
                StringWriter sw = new StringWriter();
                ser.Serialize(sw, this);
                string str = sw.ToString();   
                return str;
            }
            catch (InvalidOperationException ioe)
            {
                string errorMessage = "Could not serialize language settings for " + this.LanguageCode + ". Default will be used.";
                RentazoAppException sde = new RentazoAppException(errorMessage,
                    ioe);
                ExceptionHandler.Instance.ProcessException(sde, true);
                return null;
            }
        }

        /// <summary>Gets a hash code.</summary>
        /// <returns>The hash code.</returns>
        /// <remarks>
        /// Calculates a hash code based on all the data members of this
        /// object. Of course, I assume that all members will stay
        /// constant from now on.
        /// </remarks>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on overflow instead of throwing.
            unchecked
            {
                int hash = 17;

                // The code is hashed ignoring case so it agrees with Equals, where "ENG" and "eng"
                // compare equal. A null code adds 0.
                hash = hash * 23 + (this.LanguageCode == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(this.LanguageCode));
                // All fields are public and mutable, so changing one after the object is used as a
                // dictionary key makes the key unfindable.
                hash = hash * 23 + this.DecimalSymbol.GetHashCode();
                hash = hash * 23 + this.NegativeSign.GetHashCode();
                hash = hash * 23 + this.GroupingChar.GetHashCode();
                hash = hash * 23 + this.ZeroChar.GetHashCode();
                hash = hash * 23 + this.SpaceMeasurement.GetHashCode();
                hash = hash * 23 + this.NoGrouping.GetHashCode();
                hash = hash * 23 + this.ForceGrouping.GetHashCode();
                hash = hash * 23 + this.FormatNumbers.GetHashCode();
                return hash;
            }
        }

        /// <summary>Compares with another object.</summary>
        /// <param name="obj">Another object.</param>
        /// <returns>True if and only if the object passed as parameter is
        /// equal to this one.</returns>
        public override bool Equals(object obj)
        {
            // A null or another type is unequal; the real comparison is in the static Equals.
            if (!(obj is ImmersiveNumberSettings))
            {
                return false;
            }

            ImmersiveNumberSettings settings = obj as ImmersiveNumberSettings;
            return ImmersiveNumberSettings.Equals(this, settings);
        }

        /// <summary>Compares for equality.</summary>
        /// <param name="s1">The first on to compare.</param>
        /// <param name="s2">The second one to compare.</param>
        /// <returns>True if the two numbersettings are equal.</returns>
        public static bool Equals(ImmersiveNumberSettings s1, ImmersiveNumberSettings s2)
        {
            // Covers both being null as well as the same instance.
            if (object.ReferenceEquals(s1, s2))
            {
                return true;
            }

            if (s1 == null && s2 != null)
            {
                return false;
            }

            if (s2 == null && s1 != null)
            {
                return false;
            }

            // Language codes compare without case, matching the hash.
            if (string.Compare(s1.LanguageCode, s2.LanguageCode, true) != 0)
            {
                return false;
            }
            if (s1.DecimalSymbol != s2.DecimalSymbol)
            {
                return false;
            }
            if (s1.NegativeSign != s2.NegativeSign)
            {
                return false;
            }
            if (s1.GroupingChar != s2.GroupingChar)
            {
                return false;
            }
            if (s1.ZeroChar != s2.ZeroChar)
            {
                return false;
            }
            if (s1.SpaceMeasurement != s2.SpaceMeasurement)
            {
                return false;
            }
            if (s1.NoGrouping != s2.NoGrouping)
            {
                return false;
            }
            if (s1.ForceGrouping != s2.ForceGrouping)
            {
                return false;
            }
            if (s1.FormatNumbers != s2.FormatNumbers)
            {
                return false;
            }

            return true;
        }
    }
}
