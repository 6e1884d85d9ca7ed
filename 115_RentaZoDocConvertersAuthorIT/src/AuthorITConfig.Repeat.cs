/*
 * A serializable AuthorIT filter configuration that adds no state of its own; both constructors
 * hand their arguments straight to XmlFloodConfigBase.
 */
using System;
using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.AuthorIT
{
    [Serializable]
    class AuthorITConfig : XmlFloodConfigBase
    {
        public AuthorITConfig()
        : base()
        {

        }

        public AuthorITConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig)
        : base(filterName, xmlconfig)
        {
   
        }
    }
}
