/*
 * Maps the XML inline-tag type onto ExITagType, one case per kind; the ExITag constructor that
 * takes an XML tag calls it.
 */
using RentaZo.Common;
using System;

namespace RentaZo.DocConverterFramework.Sdk
{
    public static class RentaZoXmlITagTypeExtensions
    {
        public static ExITagType ConvertToExITagType(this RentaZoXmlITagType value)
        {
            switch (value)
            {
                case RentaZoXmlITagType.Open: return ExITagType.Open;
                case RentaZoXmlITagType.Close: return ExITagType.Close;
                case RentaZoXmlITagType.OpenClose: return ExITagType.OpenClose;
                // Any other value, such as an undefined cast enum value, throws instead of falling
                // back to a tag type.
                default: throw new Exception("Unable to convert RentaZoXmlITagType to ExITagType");
            }
        }
    }
}
