/*
 * Holds an X and Y coordinate pair and writes or reads it as a DoublePoint element with X and Y
 * attributes.
 */
using System;
using System.Globalization;
using System.Xml;

namespace RentaZo.DocConverters.IDML;



[Serializable]
class DoublePoint
{
    internal double X { get; set; }
    internal double Y { get; set; }
    public DoublePoint(double x, double y)
    {
        X = x;
        Y = y;
    }

    internal void SerializeToStream(XmlTextWriter dest)
    {
        dest.WriteStartElement("DoublePoint");

        // ToString uses the current culture, so the decimal separator written depends on the
        // machine's settings.
        dest.WriteAttributeString("X", X.ToString());
        dest.WriteAttributeString("Y", Y.ToString());

        dest.WriteFullEndElement();
    }

    internal static DoublePoint DeseriaizeFromStream(XmlTextReader orig)
    {
        if (orig.Name != "DoublePoint")
        {
            return null;
        }
        DoublePoint res = new DoublePoint(0, 0);
        orig.MoveToAttribute("X");
        // Both '.' and ',' become the current culture's decimal separator before parsing. Under a
        // culture that uses ',', the text 1.5 becomes 1,5 and parses as 1.5.
        res.X = double.Parse(orig.Value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
        orig.MoveToAttribute("Y");
        res.Y = double.Parse(orig.Value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
        orig.Read();
        orig.ReadEndElement();
        return res;
    }

}
