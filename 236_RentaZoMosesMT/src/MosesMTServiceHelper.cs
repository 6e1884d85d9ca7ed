/*
 * Calls a Moses server over XML-RPC. Translate builds a methodCall named "translate" whose single
 * struct member "text" carries the input, POSTs it as UTF-8 XML, deserializes the methodResponse
 * and returns the value of the first struct member. BatchTranslate calls Translate once per input
 * string, in order, so an exception from one request ends the whole batch. No state is shared
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.MosesMT
{
    class MosesMTServiceHelper
    {    
        public static string Translate(string input, string serverUrl)
        {
            Request req = new Request()
            {
                Method = "translate",
                Params = new List<Param>
                    {
                        new Param()
                        {
                            Value = new Value()
                            {
                                Member = new List<Member>()
                                    {
                                        new Member()
                                        {
                                            Name ="text",   Value = new MemberValue()
                                                                 {
                                                                     ValueChoice =MemberValue.ValueType.@string,
                                                                     Value = input
                                                                 }
                                        },
                                    }
                            }
                        },
                    }
            };

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Registering an empty prefix and namespace stops XmlSerializer from adding xsi and
            // xsd namespace declarations to the root element.
            ns.Add("", "");
                        
            byte[] bytes;
            using (var ms = new MemoryStream())
            {
                // With Encoding.UTF8, XmlTextWriter first writes the three-byte UTF-8 byte order
                // mark, which is why three bytes are skipped further down.
                using (var xmlWriter = new XmlTextWriter(ms, Encoding.UTF8))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Request));
                    xmlSerializer.Serialize(xmlWriter, req, ns);
                }
                bytes = ms.ToArray();
            }

            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
            httpRequest.Method = "POST";
            httpRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.0; .NET CLR 1.1.4322; .NET CLR 2.0.50727; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729;)";
                       
            httpRequest.ContentType = "text/xml; charset=" + Encoding.UTF8.HeaderName;

            // The string round trip keeps the byte order mark: GetString decodes it as U+FEFF and
            // GetBytes encodes that character back into the same three bytes.
            string postData = Encoding.UTF8.GetString(bytes);
            byte[] data = Encoding.UTF8.GetBytes(postData);
            // The length excludes the byte order mark; for example, a 120-byte serialized body is
            // announced as 117 bytes.
            httpRequest.ContentLength = data.Length - 3;

            using (Stream postStream = httpRequest.GetRequestStream())
            {
                // Writing from offset 3 skips the byte order mark and sends exactly the
                // ContentLength bytes.
                postStream.Write(data, 3, data.Length - 3);
            }

            Response webResponse = null;
            // GetResponse throws WebException on an HTTP error status, and that exception reaches
            // the caller.
            using (var response = (HttpWebResponse)httpRequest.GetResponse())
            {
                using (var responseStream = response.GetResponseStream())
                {
                    XmlSerializer serializer2 = new XmlSerializer(typeof(Response));
                    webResponse = (Response)serializer2.Deserialize(responseStream);
                }
            }


            
            // Reads the first member of the first response struct and casts its value to string;
            // the Fault element is not consulted here.
            return (String)webResponse.Params[0].Param.Value.Member[0].Value.Value;
        }

        public static List<String> BatchTranslate(List<String> input, string serverUrl)
        {
            List<String> result = new List<string>();
            foreach (String s in input)
            {
                result.Add(Translate(s, serverUrl));
            }
            return result;
        }
    }
}
