using System;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>
    /// Which segments are sent to the online machine translation; pre-translated ones only below PreTransMatchRate.
    /// </summary>
    [Serializable]
    public class AOTranslatableContentOptions
    {
        public bool SendEditedSegments;
        public bool SendNotStartedOrFragAssSegments;
        public bool SendPreTranslatedSegments;
        public byte PreTransMatchRate;
    }
}
