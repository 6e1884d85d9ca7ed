using System;
using System.Globalization;
using System.Xml;
using System.Security.Cryptography;
using Bridarix.Utils;

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Builds activation request XML and turns server activation replies into user-facing messages,
    /// with the text itself looked up through a caller-supplied resource delegate.
    /// </summary>
    public class ActivationFormatter
    {
        public delegate String GetResourceStringDelegate(String key);

        /// <summary>
        /// The data block is sent with CRLF line ends, so "a\nb" goes out as "a\r\nb". The CRC
        /// string is inserted as given and is not computed here.
        /// </summary>
        public static String MakeRequestXml(StringAndCrc stc)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                + "<actrequest>"
                + "\t<data>" + stc.str.Replace("\n", "\r\n") + "\t</data>"
                + "\t<crc>" + stc.crcS + "</crc>"
                + "</actrequest>\n";
        }

        public delegate void UpdateLicensesDelegate(String serverResponse, int crc, string elmUrl);

        /// <summary>
        /// Returns null on success and a readable error message otherwise. The license update runs
        /// only after the reply has parsed as positive with no failure code.
        /// </summary>
        public static String ProcessActivationResponse(
                String responseXml, bool perUser,
                GetResourceStringDelegate getResourceString,
                UpdateLicensesDelegate updateLicenses)
        {
            int crc = 0;
            String responseTxt = null;
            string report1 = TryGetStringAndCrc(responseXml, getResourceString, out responseTxt, out crc);
            if (report1 != null)
                return report1;

            // Normalises the payload to LF line ends with exactly one trailing newline. This is
            // the reverse of the CRLF conversion in MakeRequestXml, so updateLicenses always sees
            // the same form.
            responseTxt = responseTxt.Trim();
            responseTxt = responseTxt.Replace("\r\n", "\n");
            responseTxt += "\n";

            try
            {
                // An empty ELM URL is passed on this path. Any exception from the update is
                // reported as a message rather than thrown.
                updateLicenses(responseTxt, crc, "");
            }
            catch (Exception x)
            {
                return
                    getResourceString("Project.ActivationForm.InterpretResponse2.Text")
                    + x.Message;
            }

            return null;
        }

        /// <summary>
        /// Returns null only when the reply is positive and carries no failure code. In that case
        /// responseTxt and crc hold the parsed values.
        /// </summary>
        public static String TryGetStringAndCrc(String responseXml,
                GetResourceStringDelegate getResourceString,
                out String responseTxt,
                out Int32 crc)
        {
            bool positive = false;
            crc = 0;
            responseTxt = null;
            int failureCode = 0;

            // This is the default reason, used when parsing fails without producing an exception
            // message of its own.
            String failureReason = getResourceString("Project.ActivationForm.NoDetails");

            try
            {
                responseTxt = parseActivationResponse(responseXml, ref positive, ref crc, ref failureCode);
            }
            catch (Exception x)
            {
                positive = false;
                failureReason = x.Message;
            }

            // A reply with no activation element, data or crc counts as not positive, unless it
            // contains a failure element.
            if (!positive)
            {
                return
                    getResourceString("Project.ActivationForm.InterpretResponse.Text")
                    + failureReason;
            }

            // The parser sets -1 to mean that no failure element was seen. A failure element with
            // no parsable code reports as 0 ("no reason").
            if (failureCode != -1)
            {
                String failureMsg = getResourceString("Project.ActivationForm.ActivationDenied");
                failureMsg += " (" + failureCode.ToString() + ")\n\n";
                // Codes outside 0 to 7 get only the generic denial text plus the numeric code.
                switch (failureCode)
                {
                    case 0:
                        failureMsg += getResourceString("Project.ActivationForm.ActivationDeniedNoReason");
                        break;
                    case 1:
                        failureMsg += getResourceString("Project.ActivationForm.ActivationDeniedNoSuchProduct");
                        break;
                    case 2:
                        failureMsg += getResourceString("Project.ActivationForm.ActivationDeniedNoSuchSerial");
                        break;
                    case 3:
                        failureMsg += getResourceString("Project.ActivationForm.ActivationDeniedSubLicEx");
                        break;
                    case 4:
                        failureMsg += getResourceString("Project.ActivationForm.ActivationDeniedDifferentPc");
                        break;
                    case 5:
                        failureMsg += getResourceString("Project.ActivationForm.ActivationDeniedNoLic");
                        break;
                    case 6:
                        failureMsg += getResourceString("Project.ActivationForm.ActivationDeniedServerError");
                        break;
                    case 7:
                        failureMsg += getResourceString("Project.ActivationForm.ActivationDeniedSubserialMismatch");
                        break;
                }
                return failureMsg;
            }
            return null;
        }

        /// <summary>
        /// Scans the XML as a stream. data, failure, code and crc are only honoured after an
        /// activation element has been seen. A later duplicate element overwrites the earlier
        /// value.
        /// </summary>
        private static String parseActivationResponse(String response, ref bool positive, ref int crc, ref int failureCode)
        {
            String responseTxt = null;
            XmlTextReader textReader = new XmlTextReader(response, XmlNodeType.Document, null);
            // Disables external entity and DTD resolution while reading the server reply.
            textReader.XmlResolver = null;

            bool activation = false;
            bool dataFound = false;
            bool crcFound = false;
            bool failure = false;

            failureCode = -1;

            while (textReader.Read())
            {
                if (textReader.NodeType == XmlNodeType.Element)
                {
                    if (textReader.Name == "activation")
                        activation = true;

                    if (activation && textReader.Name == "data")
                    {
                        dataFound = true;
                        responseTxt = textReader.ReadString();
                    }

                    if (activation && textReader.Name == "failure")
                    {
                        failure = true;
                        failureCode = 0;
                        // There should not be a failure at all
                        textReader.ReadString();
                    }

                    if (activation && textReader.Name == "code")
                    {
                        String failureCodeStr = textReader.ReadString();
                        try
                        {
                            // An unparsable code leaves the value set by the failure element, 0,
                            // or -1 if no failure element came first.
                            failureCode = Int32.Parse(failureCodeStr);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (activation && textReader.Name == "crc")
                    {
                        crcFound = true;
                        String crcStr = textReader.ReadString();
                        try
                        {
                            // An unparsable crc is silently ignored and leaves crc at 0, but
                            // crcFound is still true.
                            crc = Int32.Parse(crcStr, CultureInfo.GetCultureInfo("en-US"));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            positive = (activation && dataFound && crcFound) || failure;
            // Data without a crc is discarded, so callers never receive text that has no checksum.
            if (!failure && dataFound && !crcFound)
                responseTxt = null;

            return responseTxt;
        }
    }

    public class ActivatorException : ApplicationException
    {
        public ActivatorException(String message) : base(message)
        { }
    }
}
