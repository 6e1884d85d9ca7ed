using RentaZo.MTInterfaces;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace RentaZo.SymeTia
{
    public class AlexaWebServiceAsync
    {
        private HttpWebRequest request;

        private Stream stream;
        private string status;
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        public AlexaWebServiceAsync(string url)
        {
            this.request = (HttpWebRequest)WebRequest.Create(url);
            this.request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        }

        public AlexaWebServiceAsync(string url, string method)
            : this(url)
        {
            if (method.Equals("GET") || method.Equals("POST") || method.Equals("PUT") || method.Equals("DELETE"))
            {
                this.request.Method = method;
            }
            else
            {
                throw new MTException("Invalid Method Type", "Invalid Method Type", null);
            }
        }

        /// <summary>
        /// The body is encoded, sized and written to the request stream.
        /// </summary>
        public AlexaWebServiceAsync(string url, string method, string data)
            : this(url, method)
        {
            string datas = data;

            byte[] buffer = Encoding.UTF8.GetBytes(datas);

            // Set the content type of the data being posted.
            this.request.ContentType = "application/x-www-form-urlencoded";

            // Set the content length of the string being posted.
            this.request.ContentLength = buffer.Length;

            // Write the data to the request stream.
            using (Stream requestStream = this.request.GetRequestStream())
            {
                requestStream.Write(buffer, 0, buffer.Length);
            }
        }

        /// <summary>
        /// Sends the request and waits for its response
        /// </summary>
        public async Task<String> MakeRequestAsync()
        {
            // Get the response from the Internet resource.
            WebResponse response = await this.request.GetResponseAsync();

            // The response object is not disposed here; only its stream is.
            return ReadStreamFromResponse(response);

        }

        /// <summary>
        /// Reads the content of the response stream as a string
        /// </summary>
        private string ReadStreamFromResponse(WebResponse response)
        {
            // Reads the whole body into memory as one string.
            using (this.stream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(stream))
            {
                string strContent = sr.ReadToEnd();
                return strContent;
            }
        }

    }
}
