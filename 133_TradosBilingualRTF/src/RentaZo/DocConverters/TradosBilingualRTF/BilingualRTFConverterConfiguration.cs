/*
 * Configuration type for the bilingual RTF converter: both constructors reach the MS Word base
 * constructor with hasitags passed through and true as its second argument, so a default instance
 * starts with hasitags false.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MSWord;

namespace RentaZo.DocConverters.TradosBilingualRTF
{
    [Serializable]
    public class BilingualRTFConverterConfiguration : MSWordConverterConfiguration
    {
        public BilingualRTFConverterConfiguration()
            : this(false, false)
        {
        }

        public BilingualRTFConverterConfiguration(bool hasitags, bool bilingualRtf)
            : base (hasitags, true)
        {
        }
    }
}
