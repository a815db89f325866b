/*
 * Sends a single JSON HTTP request and returns the raw response body, or an empty string on any
 * failure. The request is a GET when no body is given and a POST otherwise. The response text is
 * returned only when it parses as a JSON object. Errors are written to the console and swallowed,
 * and the finally block aborts the request and closes the streams on every path. The static proxy
 * settings, when set, apply to every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Cache;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Customer.Helpers
{
    public class WebCallUtils
    {
        private class ProxySettings
        {
            public string Server { get; set; }
            public int Port { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
        }
        /// <summary>
        /// Static, so every call shares it; while it is null, no proxy and no cookie container are
        /// attached.
        /// </summary>
        private static ProxySettings proxyDetails = null;

        public static async Task<string> SendPostApplicationJSONAsync(string url, string method, string jsonToSend, Dictionary<string, string> customHeader, int timeoutMs)
        {
            string toReturn = "";
            // A null or empty body selects GET, so a POST always carries a body.
            bool isGetMethod = String.IsNullOrEmpty(jsonToSend);
            HttpWebRequest request = null;
            StreamReader reader = null;
            Stream streamOut = null;

            try
            {
                var cookies = new CookieContainer();
                request = (HttpWebRequest)WebRequest.Create(url + method);
                if (isGetMethod)
                {
                    request.Method = "GET";
                }
                else
                {
                    request.Method = "POST";
                }
                request.Accept = "*/*";
                request.Timeout = timeoutMs;
                request.KeepAlive = false;
                request.AllowAutoRedirect = false;
                request.AllowWriteStreamBuffering = false;
                request.ContentType = "application/json";
                request.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                request.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(DoOnServerValidationCallback);

                if (customHeader != null)
                {
                    foreach (var keyValue in customHeader)
                    {
                        request.Headers.Add(keyValue.Key, keyValue.Value);
                    }
                }

                if (proxyDetails != null)
                {
                    request.CookieContainer = cookies;
                    var ntwrkCredentials = new NetworkCredential(proxyDetails.UserName, proxyDetails.Password);
                    request.Proxy = new WebProxy(proxyDetails.Server, proxyDetails.Port);
                    request.Proxy.Credentials = ntwrkCredentials;
                }

                if (!isGetMethod)
                {
                    byte[] dataOut = Encoding.UTF8.GetBytes(jsonToSend);
                    // With write buffering off, ContentLength must be set before GetRequestStream.
                    // It counts UTF-8 bytes rather than characters, so "é" counts as two.
                    request.ContentLength = dataOut.Length;
                    streamOut = request.GetRequestStream();
                    streamOut.Write(dataOut, 0, dataOut.Length);
                }

                if (proxyDetails != null)
                {
                    streamOut.Close();
                }

                // Error status codes make this throw a WebException, which is caught below, so the
                // caller gets "".
                WebResponse response = await request.GetResponseAsync();

                reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8, true);
                string serverResponse = reader.ReadToEnd();
                // Malformed JSON throws and is caught. A top-level array or scalar is not a
                // JObject, so in that case the result stays "".
                var jsonResponse = JsonConvert.DeserializeObject(serverResponse) as Newtonsoft.Json.Linq.JObject;
                if (jsonResponse != null)
                {
                    toReturn = serverResponse;
                }
            }
            catch (WebException webError)
            {
                Console.WriteLine("WebException on SendPostApplicationJSON with message: " + webError.Message + "\r\n" + webError.StackTrace);
                Console.WriteLine("Status error : " + webError.Status.ToString());
            }
            catch (Exception error)
            {
                Console.WriteLine("Exception on SendPostApplicationJSON with message: " + error.Message + "\r\n" + error.StackTrace);
            }
            finally
            {
                // Runs on success and failure alike; Abort releases the connection once the body
                // has been read.
                if (request != null)
                {
                    request.Abort();
                    request = null;
                }
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (streamOut != null)
                {
                    streamOut.Close();
                    streamOut = null;
                }
            }

            // "" stands for every kind of failure, so callers cannot tell a timeout from a
            // non-object reply.
            return toReturn;
        }

        /// <summary>
        /// Returning true only for SslPolicyErrors.None makes any certificate with policy errors
        /// fail the request.
        /// </summary>
        private static bool DoOnServerValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
