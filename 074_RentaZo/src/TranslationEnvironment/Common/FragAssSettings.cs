using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils.Application;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using RentaZo.Common.Application;
using RentaZo.Common.Framework;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Represents the settings for fragment assembly.
    /// </summary>
    [Serializable]
    public class FragAssSettings
    {
        /// <summary>
        /// Indicates if the hits with filtered source term should be included.
        /// </summary>
        public bool ExcludeSource = false;

        /// <summary>
        /// Indicates if the termbase hits should be included.
        /// </summary>
        public bool IncludeTB = true;

        /// <summary>
        /// Indicates if the automatic translations should be included.
        /// </summary>
        public bool IncludeAT = true;

        /// <summary>
        /// Indicates if the numbers should be included.
        /// </summary>
        public bool IncludeNum = true;

        /// <summary>
        /// Indicates if the non translatables should be included.
        /// </summary>
        public bool IncludeNT = true;

        /// <summary>
        /// Indicates if the fragments should be included.
        /// </summary>
        public bool IncludeFrag = true;

        /// <summary>
        /// Match coverage type
        /// </summary>
        public MatchCoverageType CoverageType = MatchCoverageType.NotFull;

        /// <summary>
        /// Minimal coverage value
        /// </summary>
        public int MinCoverage = 50;

        /// <summary>
        /// Indicates if case changes should be made automatically on the fragments.
        /// </summary>
        public bool ChangeCase = true;

        /// <summary>
        /// Creates a new instance of <see cref="FragAssSettings"/> with the default values.
        /// </summary>
        public FragAssSettings()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="FragAssSettings"/>.
        /// </summary>
        /// <param name="tb">Indicates if the termbase hits should be included.</param>
        /// <param name="at">Indicates if the automatic translations should be included.</param>
        /// <param name="num">Indicates if the numbers should be included.</param>
        /// <param name="nt">Indicates if the non translatables should be included.</param>
        /// <param name="frag">Indicates if the fragments should be included.</param>
        /// <param name="covType">Match coverage type</param>
        /// <param name="minCoverage">Minimal coverage value</param>
        /// <param name="excludeSource">Indicates if the hits with filtered source term should be included.</param>
        /// <param name="changeCase">Indicates if case changes should be made automatically on the fragments.</param>
        public FragAssSettings(bool tb, bool at, bool num, bool nt, bool frag, MatchCoverageType covType, int minCoverage, bool excludeSource, bool changeCase)
        {
            // Every field is set here, so the field defaults only apply through the parameterless
            // constructor, which XmlSerializer needs.
            this.IncludeAT = at;
            this.IncludeFrag = frag;
            this.IncludeNT = nt;
            this.IncludeNum = num;
            this.IncludeTB = tb;
            this.CoverageType = covType;
            this.MinCoverage = minCoverage;
            this.ExcludeSource = excludeSource;
            this.ChangeCase = changeCase;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned instance.</returns>
        public FragAssSettings Clone()
        {
            // The argument order must follow the constructor parameters (tb, at, num, nt,
            // frag...), not the field order, or flags will swap silently in the clone.
            return new FragAssSettings(IncludeTB, IncludeAT, IncludeNum,
                IncludeNT, IncludeFrag, CoverageType, MinCoverage, ExcludeSource, ChangeCase);
        }

        /// <summary>
        /// Gets the object from the serialized xml from the given string.
        /// </summary>
        /// <param name="serializedClass">The serialized class to convert back to the object.</param>
        /// <returns>The object of the class in the string, or null if it failed.</returns>
        public static FragAssSettings FromXmlString(string serializedClass)
        {
            // Only InvalidOperationException is caught; it reports the error through the
            // application handler and returns null, so callers must fall back to defaults. A null
            // input throws from StringReader and is not caught here.
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(FragAssSettings));
                StringReader sr = new StringReader(serializedClass);
                object o = ser.Deserialize(sr);
                // Deserialize can yield an object of another type only in theory; the type check
                // makes the method return null instead of throwing a cast error.
                if (o is FragAssSettings)
                {
                    return (FragAssSettings)o;
                }
                else
                {
                    return null;
                }
            }
            catch (InvalidOperationException ioe)
            {
                string errorMessage = "Could not obtain fragment assembly settings. Default will be used.";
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
            // On a serialization failure the error is reported and null is returned, so a caller
            // storing the result must handle null.
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(FragAssSettings));
                StringWriter sw = new StringWriter();
                ser.Serialize(sw, this);
                string str = sw.ToString();
                return str;
            }
            catch (InvalidOperationException ioe)
            {
                string errorMessage = "Could not serialize fragment assembly settings. Default will be used.";
                RentazoAppException sde = new RentazoAppException(errorMessage,
                    ioe);
                ExceptionHandler.Instance.ProcessException(sde, true);
                return null;
            }
        }
    }
}
