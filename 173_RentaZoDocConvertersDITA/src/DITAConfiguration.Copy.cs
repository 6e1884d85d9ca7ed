/*
 * Serializable DITA filter configuration that adds no settings beyond its XML flood base.
 */
using System;
using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.DITA
{
    [Serializable]
    class DITAConfiguration : XmlFloodConfigBase
    {
        #region Construct/destruct

        /// <summary>
        /// Passes the filter name and XML filter settings straight to the base.
        /// </summary>
        public DITAConfiguration(string filterName, XmlFilterConfiguration_v2 xmlconfig)
            : base(filterName, xmlconfig)
        {
        }

        public DITAConfiguration()
        {
        }

        #endregion
    }
}
