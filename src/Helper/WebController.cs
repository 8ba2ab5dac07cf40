/*
 * Sends HTTP requests with HttpWebRequest and returns the answer as text, or saves it to a file.
 * Each public method builds its request through CreateRequest. It then adds headers through
 * SetHeaders and a body through WriteBody where needed, and reads the answer with ReadText, or
 * copies it in DownImage. Any exception on this path is caught and turned into an empty string or
 * false. That includes the WebException that GetResponse throws for an error status, so a failed
 * request looks the same as an empty answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace SnsPro.Helper
{
    /// <summary>
    /// HttpWebRequest 로 서버와 통신. A failed request gives an empty string or false instead of
    /// throwing.
    /// </summary>
    public static class WebController
    {
        /// <summary>
        /// Sends the pairs as a form body, joined as given: callers encode the values themselves.
        /// </summary>
        public static string POST(Dictionary<string, string> form, string url, CookieContainer cookies = null, IWebProxy proxy = null, Encoding encoding = null)
        {
            try
            {
                // A null container means the request neither sends nor keeps cookies.
                HttpWebRequest request = CreateRequest(url, "POST", cookies, proxy);
                // Content-Type is set through its property because HttpWebRequest does not allow
                // it to be set through Headers.
                request.ContentType = "application/x-www-form-urlencoded";
                // The pairs are joined with '&' in dictionary order and are not encoded. For
                // example, {a:1, b:"x y"} is sent as "a=1&b=x y". The same encoding, UTF-8 when
                // none is given, is used for the body and for reading the answer.
                WriteBody(request, string.Join("&", form.Select(pair => pair.Key + "=" + pair.Value)), encoding ?? Encoding.UTF8);

                // The body is written and its stream closed before ReadText calls GetResponse,
                // which sends the request.
                return ReadText(request, encoding ?? Encoding.UTF8);
            }
            catch (Exception)
            {
                // Also reached for a malformed url or a null form, because every step sits inside
                // the try.
                return string.Empty;
            }
        }

        /// <summary>
        /// headers may be null, and SetHeaders then adds nothing. A null encoding reads the answer
        /// as UTF-8.
        /// </summary>
        public static string GET(string url, CookieContainer cookies, Encoding encoding, IWebProxy proxy, Dictionary<string, string> headers, bool allowAutoRedirect = true)
        {
            try
            {
                HttpWebRequest request = CreateRequest(url, "GET", cookies, proxy);
                request.AllowAutoRedirect = allowAutoRedirect;
                SetHeaders(request, headers);

                return ReadText(request, encoding ?? Encoding.UTF8);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The address is headers["Url"].
        /// </summary>
        public static string Post(ref Dictionary<string, string> headers, string body, CookieContainer cookies, IWebProxy proxy = null, bool allowAutoRedirect = true)
        {
            try
            {
                // A dictionary without "Url" throws KeyNotFoundException, which the catch returns
                // as an empty string. SetHeaders skips that key, so it is never sent as a header.
                HttpWebRequest request = CreateRequest(headers["Url"], "POST", cookies, proxy);
                request.AllowAutoRedirect = allowAutoRedirect;
                SetHeaders(request, headers);
                // The body is always UTF-8 here. Its Content-Type comes only from
                // headers["Content-Type"], if that key is present.
                WriteBody(request, body, Encoding.UTF8);

                return ReadText(request, Encoding.UTF8);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Saves what parameters["Url"] answers to parameters["File"].
        /// </summary>
        public static bool DownImage(Dictionary<string, string> parameters, IWebProxy proxy = null)
        {
            try
            {
                // No cookie container is set, so the image is fetched without cookies.
                HttpWebRequest request = CreateRequest(parameters["Url"], "GET", null, proxy);

                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(parameters["File"]))
                {
                    input.CopyTo(output);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DownloadRemoteImageFile(string uri, string fileName)
        {
            // Puts the two arguments under the keys DownImage reads and passes no proxy.
            return DownImage(new Dictionary<string, string> { { "Url", uri }, { "File", fileName } });
        }

        private static HttpWebRequest CreateRequest(string url, string method, CookieContainer cookies, IWebProxy proxy)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.CookieContainer = cookies;
            // The default proxy is replaced only when one is given.
            if (proxy != null)
                request.Proxy = proxy;
            return request;
        }

        private static void SetHeaders(HttpWebRequest request, Dictionary<string, string> headers)
        {
            if (headers == null)
                return;

            foreach (var header in headers)
            {
                // Null values are skipped. "Url" is skipped because Post reads it as the address.
                if (header.Value == null || header.Key == "Url")
                    continue;

                // These four names are restricted headers. HttpWebRequest only accepts them
                // through their properties, and setting them through Headers throws
                // ArgumentException.
                switch (header.Key)
                {
                    case "User-Agent": request.UserAgent = header.Value; break;
                    case "Content-Type": request.ContentType = header.Value; break;
                    case "Accept": request.Accept = header.Value; break;
                    case "Referer": request.Referer = header.Value; break;
                    // Any other restricted name given here throws, and the caller's catch returns
                    // an empty result.
                    default: request.Headers[header.Key] = header.Value; break;
                }
            }
        }

        private static void WriteBody(HttpWebRequest request, string body, Encoding encoding)
        {
            // A null body is sent as zero bytes.
            byte[] data = encoding.GetBytes(body ?? string.Empty);
            // ContentLength counts bytes, not characters, so "가" counts 3 in UTF-8. It must be set
            // before GetRequestStream.
            request.ContentLength = data.Length;

            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
        }

        private static string ReadText(HttpWebRequest request, Encoding encoding)
        {
            // The answer is decoded with the given encoding whatever charset the server declares.
            // The response and reader are both disposed when the text has been read.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
