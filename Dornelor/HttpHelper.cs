/*
 * Sends a string as a UTF-8 JSON body by HTTP POST and returns the response body as text. The call
 * blocks until the whole response has been read.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Dornelor
{
    /// <summary>
    /// HTTP助手
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// POST一个JSON正文,返回应答文本
        /// </summary>
        public static string PostToURL(string url, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            // A null body is sent as an empty request with Content-Length 0.
            byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            // GetResponse throws WebException for error status codes, so callers get an exception
            // rather than the error body.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
