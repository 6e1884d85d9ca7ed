/*
 * Wraps one HttpWebRequest that is built in the constructors and sent by GetResponse. The
 * constructors chain url, then method, then data, so each overload adds one step on top of the
 * last: it creates the request with gzip and deflate decompression, then checks the method, then
 * writes the body. With the data overload the body is sent while the object is still being
 * constructed, before GetResponse is called. GetResponse then records the status description and
 * returns the whole response body as one string.
 */
using RentaZo.MTInterfaces;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace RentaZo.SymeTia
{
    public class AlexaWebService
    {
        private HttpWebRequest request;
        private Stream stream;
        private string status;

        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        public AlexaWebService(string url)
        {
            this.request = (HttpWebRequest)WebRequest.Create(url);
            this.request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        }

        public AlexaWebService(string url, string method)
            : this(url)
        {
            // The comparison is exact and case-sensitive, so "get" or "Post" is rejected with an
            // MTException, and a null method throws before any check.
            if (method.Equals("GET") || method.Equals("POST") || method.Equals("PUT") || method.Equals("DELETE"))
            {
                this.request.Method = method;
            }
            else
            { 
                throw new MTException("Invalid Method Type", "Invalid Method Type", null);
            }
        }

        public AlexaWebService(string url, string method, string data)
            : this(url, method)
        {
            string datas = data;

            // ContentLength must count bytes, not characters. For example, "é" encodes to 2 UTF-8
            // bytes, so a one-character body gives a length of 2. A null data value makes GetBytes
            // throw.
            byte[] buffer = Encoding.UTF8.GetBytes(datas);

            // Set the content type of the data being posted.
            this.request.ContentType = "application/x-www-form-urlencoded";

            // Set the content length of the string being posted.
            this.request.ContentLength = buffer.Length;

            // Set the stream to the request
            using (this.stream = request.GetRequestStream())  
            {
                stream.Write(buffer, 0, buffer.Length);              
            }
            stream.Close();
        }

        public String GetResponse()
        {
            string responseData = string.Empty;

            // Get the response from the Internet resource.
            using (WebResponse response = this.request.GetResponse())
            {
                this.stream = response.GetResponseStream();

                using (this.stream)
                using (StreamReader stmrdr = new StreamReader(stream))
                {
                    try
                    {
                        // Only errors raised inside this try, that is while reading the status or
                        // the body, are wrapped in MTException. A failure thrown by
                        // request.GetResponse itself reaches the caller unwrapped.
                        this.Status = ((HttpWebResponse)response).StatusDescription;
                        responseData = stmrdr.ReadToEnd();
                    }

                    catch (Exception exc)
                    {
                        // The message text is used for both MTException arguments, and no inner
                        // exception is passed.
                        throw new MTException(exc.Message, exc.Message, null);
                    }
                    finally
                    {
                        //Close the StreamReader
                        stmrdr.Close();
                        //Close the stream
                        stream.Close();
                        //Close the resonse
                        response.Close();
                    }
                }
            }
            // If the body is empty, this returns an empty string, not null.
            return responseData;
        }
    }
}
