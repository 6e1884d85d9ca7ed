/*
 * A serializable value type holding eight independent boolean flags; a default instance has every
 * flag false, and each flag is set and read on its own.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.DocConverters.IDML
{
    [Serializable]
    public struct FormatingMaintenanceSettings
    {
        public bool treatsemiboldasbold;
        public bool maintainKerning;
        public bool maintainTracking;
        public bool maintainBaselineShifting;
        public bool maintainVerticalScale;
        public bool maintainHorizontalScale;
        public bool maintainScew;
        public bool maintainLeading;
    }
}
