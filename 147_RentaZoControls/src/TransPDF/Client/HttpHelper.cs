/*
 * Sends form-encoded POST requests to the service and returns each reply as text or raw bytes, in
 * blocking and awaitable forms, and posts files as multipart uploads. Each send method builds a
 * HttpWebRequest through createRequest, which writes the URL-encoded parameters as the body. The
 * send method then passes the response to a read helper that closes it when done. Uploads instead
 * use a new HttpClient per call. The class holds no state.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    #region - Using -

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;

    #endregion

    internal class HttpHelper
    {
        #region - Methods -

        /// <summary>
        /// Blocking POST whose reply is read into a byte array sized from Content-Length.
        /// GetResponse throws WebException on an error status, so reading starts only for a
        /// successful reply.
        /// </summary>
        internal static byte[] SendPostDownloadBytes(string url, Dictionary<string, string> parameters)
        {
            HttpWebRequest request = createRequest(url, parameters);
            WebResponse response = request.GetResponse();
            var result = readResponseBytes(response);
            return result;
        }

        /// <summary>
        /// Awaitable form of SendPostDownloadBytes. The request body is still written synchronously
        /// inside createRequest before the first await.
        /// </summary>
        internal static async Task<byte[]> SendPostDownloadBytesAsync(string url, Dictionary<string, string> parameters)
        {
            HttpWebRequest request = createRequest(url, parameters);
            WebResponse response = await request.GetResponseAsync();
            var result = await readResponseBytesAsync(response);
            return result;
        }

        /// <summary>
        /// Blocking POST whose reply is decoded by StreamReader, which honours a byte order mark
        /// and otherwise reads UTF-8.
        /// </summary>
        internal static string SendPostDownloadString(string url, Dictionary<string, string> parameters)
        {
            HttpWebRequest request = createRequest(url, parameters);
            WebResponse response = request.GetResponse();
            var result = readResponseString(response);
            return result;
        }

        internal static async Task<string> SendPostDownloadStringAsync(string url, Dictionary<string, string> parameters)
        {
            HttpWebRequest request = createRequest(url, parameters);
            WebResponse response = await request.GetResponseAsync();
            var result = await readResponseStringAsync(response);
            return result;
        }

        /// <summary>
        /// Posts the file and the parameters as multipart/form-data. The FileStream stays open
        /// until the reply has been read, because StreamContent reads from it while the request is
        /// sent.
        /// </summary>
        internal static async Task<string> UploadAsync(
            string url, string filePath, Dictionary<string, string> parameters, string filename = null)
        {
            using (HttpClient client = new HttpClient())
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    MultipartFormDataContent form = new MultipartFormDataContent();
                    // The file part is always named "filename". Its file name is the given one, or
                    // the name taken from filePath when none is given.
                    form.Add(new StreamContent(fs), "filename", filename ?? Path.GetFileName(filePath));

                    foreach (KeyValuePair<string, string> parameter in parameters)
                    {
                        // Each parameter becomes its own text part named by its key, so a PDF
                        // upload sends session_id, original_lang and target_lang beside the file.
                        form.Add(new StringContent(parameter.Value), parameter.Key);
                    }

                    HttpResponseMessage response = await client.PostAsync(url, form);
                    // Non-success status throws HttpRequestException, which TransPDFClient turns
                    // into TransPDFQuotaExceededException when the status is 402 Payment Required.
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return result;
                }
            }
        }

        private static HttpWebRequest createRequest(string url, Dictionary<string, string> parameters)
        {
            var parameterString = createEndodedStringFromDictionary(parameters);
            return createRequest(url, parameterString);
        }

        /// <summary>
        /// Writing the request stream here sends the body at once, so the returned request only
        /// needs GetResponse or GetResponseAsync.
        /// </summary>
        private static HttpWebRequest createRequest(string url, string parameterString)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            using (Stream stream = request.GetRequestStream())
            {
                // URL-encoded text is plain ASCII, so the UTF-8 byte count equals the character
                // count.
                var bytes = Encoding.UTF8.GetBytes(parameterString);
                stream.Write(bytes, 0, bytes.Length);
            }

            return request;
        }

        /// <summary>
        /// Builds "key=value" pairs joined by '&amp;', encoding both sides with '+' for spaces. For
        /// session_id "ab c" and target_id "7" the result is "session_id=ab+c&amp;target_id=7".
        /// </summary>
        private static string createEndodedStringFromDictionary(Dictionary<string, string> parameters)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var pair in parameters)
            {
                var encodedKey = HttpUtility.UrlEncode(pair.Key);
                var encodedValue = HttpUtility.UrlEncode(pair.Value);
                builder.Append($"{encodedKey}={encodedValue}&");
            }

            // Drops the '&' left after the last pair. Every caller in TransPDFClient passes at
            // least session_id or the login fields, so the builder always has one to remove.
            builder.Remove(builder.Length - 1, 1);

            return builder.ToString();
        }

        /// <summary>
        /// Loops until exactly Content-Length bytes are read, because Read may return fewer than
        /// asked. A stream that ends early throws EndOfStreamException instead of returning a short
        /// buffer, and finally closes the response either way.
        /// </summary>
        private static byte[] readResponseBytes(WebResponse response)
        {
            try
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    var offset = 0;
                    var buffer = new byte[response.ContentLength];
                    while (offset < response.ContentLength)
                    {
                        var read = responseStream.Read(buffer, offset, buffer.Length - offset);
                        if (read == 0)
                        {
                            throw new EndOfStreamException();
                        }

                        offset += read;
                        // Waits 100 ms after each chunk, so a reply that arrives in 20 reads
                        // spends at least two seconds sleeping. The async reader has no pause.
                        Thread.Sleep(100);
                    }

                    return buffer;
                }
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// Same exact-length loop with awaited reads.
        /// </summary>
        private static async Task<byte[]> readResponseBytesAsync(WebResponse response)
        {
            try
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    var offset = 0;
                    var buffer = new byte[response.ContentLength];
                    while (offset < response.ContentLength)
                    {
                        var read = await responseStream.ReadAsync(buffer, offset, buffer.Length - offset);
                        if (read == 0)
                        {
                            throw new EndOfStreamException();
                        }

                        offset += read;
                    }

                    return buffer;
                }
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// Reads the whole reply as text and closes the response in finally, even when decoding
        /// throws.
        /// </summary>
        private static string readResponseString(WebResponse response)
        {
            try
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (StreamReader streamReader = new StreamReader(responseStream))
                    {
                        var result = streamReader.ReadToEnd();
                        return result;
                    }
                }
            }
            finally
            {
                response.Close();
            }
        }

        private static async Task<string> readResponseStringAsync(WebResponse response)
        {
            try
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (StreamReader streamReader = new StreamReader(responseStream))
                    {
                        var result = await streamReader.ReadToEndAsync();
                        return result;
                    }
                }
            }
            finally
            {
                response.Close();
            }
        }

        #endregion
    }
}
