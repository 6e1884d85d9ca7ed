/*
 * Builds the list of QAConfigurations property names whose type is bool or an enum on the first
 * read, and keeps it in a static field for later reads.
 */
using global::System.Linq;
using global::System;
using System.Collections.Generic;
using System.Reflection;


namespace RentaZo.QA.Telemetry
{
    public static class QASettingsHelper
    {
        private static List<string> normalQASettingsPropertyNamesForRunQA;

        public static List<string> NormalQASettingsPropertyNamesForRunQA
        {
            get
            {
                // The null check makes the reflection scan run only on first access; after that
                // the same list instance is returned, so any caller that modifies it changes what
                // later callers see.
                if (normalQASettingsPropertyNamesForRunQA == null)
                {
                    normalQASettingsPropertyNamesForRunQA = GetQASettingsPropertiesForRunQA();
                }
                return normalQASettingsPropertyNamesForRunQA;
            }
        }

        /// <summary>
        /// Returns the names of the normal QA settings (from the QAConfigurations class)
        /// that don't contain too many values to report.
        /// </summary>
        public static List<string> GetQASettingsPropertiesForRunQA()
        {
            List<string> qaSettingPropertyNames = new List<string>();
            qaSettingPropertyNames.AddRange(
                typeof(QAConfigurations).GetProperties().Where(prop => prop.PropertyType == typeof(bool) || prop.PropertyType.IsEnum).Select(prop => prop.Name));
            
            return qaSettingPropertyNames;
        }
    }
}
