/*
 * Parses a six-number affine transform string into a 3x3 matrix and maps row vectors through it as
 * [x y 1] × M, so the last two numbers sit in the bottom row as the translation. The constructor
 * fills the matrix once, and ApplyTo only reads it. SerializeToStream and DeserializeFromStream
 * write and read an ItemTransform element in the converter's XML stream.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
    [Serializable()]
    class ItemTransform
    {
        /// <summary>
        /// Entry [j, i] is the weight of input component j in output component i. The third column
        /// stays 0, 0, 1, so the homogeneous coordinate passes through unchanged.
        /// </summary>
        double[,] transformMatrix = new double[3,3];

        public ItemTransform(string transformString)
        {
            // The string must hold exactly six tokens separated by single spaces. With fewer
            // tokens an IndexOf returns -1 and Substring throws, and a doubled space yields an
            // empty token that double.Parse rejects.
            transformString = transformString.Trim();
            int firstSpace = transformString.IndexOf(' ');
            int secondSpace = transformString.IndexOf(' ', firstSpace + 1);
            int thirdSpace = transformString.IndexOf(' ', secondSpace + 1);
            int forthSpace = transformString.IndexOf(' ', thirdSpace + 1);
            int fifthSpace = transformString.IndexOf(' ', forthSpace + 1);

            string stal00 = transformString.Substring(0, firstSpace);
            string stal10 = transformString.Substring(firstSpace + 1, secondSpace - (firstSpace + 1));
            string stal01 = transformString.Substring(secondSpace + 1, thirdSpace - (secondSpace + 1));
            string stal11 = transformString.Substring(thirdSpace + 1, forthSpace - (thirdSpace + 1));
            string stal02 = transformString.Substring(forthSpace + 1, fifthSpace - (forthSpace + 1));
            string stal12 = transformString.Substring(fifthSpace + 1);

            // '.' becomes the current culture's decimal separator, so double.Parse, which reads
            // with the current culture, parses 0.5 the same under cultures that write 0,5.
            stal00 = stal00.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            stal10 = stal10.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            stal01 = stal01.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            stal11 = stal11.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            stal02 = stal02.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            stal12 = stal12.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);


            transformMatrix[0, 0] = double.Parse(stal00, System.Globalization.NumberStyles.Any);
            transformMatrix[0, 1] = double.Parse(stal10, System.Globalization.NumberStyles.Any);
            transformMatrix[0, 2] = 0;
            transformMatrix[1, 0] = double.Parse(stal01, System.Globalization.NumberStyles.Any);
            transformMatrix[1, 1] = double.Parse(stal11, System.Globalization.NumberStyles.Any);
            transformMatrix[1, 2] = 0;
            transformMatrix[2, 0] = double.Parse(stal02, System.Globalization.NumberStyles.Any);
            transformMatrix[2, 1] = double.Parse(stal12, System.Globalization.NumberStyles.Any);
            transformMatrix[2, 2] = 1;

        }

        /// <summary>
        /// Multiplies the 1x3 row vector by the matrix. With "1 0 0 1 10 20" and vec [5 7 1] the
        /// result is [15 27 1]; the translation applies only when vec[0,2] is 1.
        /// </summary>
        internal double[,] ApplyTo(double[,] vec)
        {
            double[,] result = new double[1,3];
            for (int i = 0; i < 3; i++)
            {
                result[0,i] = 0;
                for (int j = 0; j < 3; j++)
                {
                    result[0, i] += vec[0, j] * transformMatrix[j, i];
                }
            }
            return result;
        }


        internal void SerializeToStream(XmlTextWriter dest)
        {
            dest.WriteStartElement("ItemTransform");
            dest.WriteAttributeString("transformMatrix", transformMatrix.ToString());

            dest.WriteFullEndElement();
        }

        internal static ItemTransform DeserializeFromStream(XmlTextReader orig)
        {
            if (orig.Name != "ItemTransform")
            {
                return null;
            }

            // Consumes the start and end tags without reading any attribute, so the element must
            // have no child content.
            orig.ReadStartElement("ItemTransform");
            orig.ReadEndElement();
            return new ItemTransform("0 0 0 0 0 0");
        }
    }
}
