/*
 * Sends log lines as JSON to a fixed local HTTP endpoint without making callers wait. When the
 * flag is false, Info and Error return at once. Otherwise each starts a background task that
 * serializes a LogRequest tagged with source "Customer" and its level, then posts it through
 * WebCallUtils with 3000 as the last argument.
 */
using System;
using System.Threading.Tasks;
using Customer.Interfaces;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Customer.Helpers
{
    public class OnlineLog
    {
        private const string URL_TO_SEND = "http://127.0.0.1:1923/";
        private const string LOG_ACTION = "online-log/v1/println";

        private static bool _isLogEnabled = true;

        public static void Info(string name, string message)
        {
            if (_isLogEnabled == false)
                return;

            // The task is neither awaited nor returned, and every exception inside it is
            // swallowed, so a failed or slow post never reaches the caller.
            Task.Factory.StartNew(
                async () =>
                {
                    try
                    {
                        var req = JsonConvert.SerializeObject(new LogRequest() { Source = "Customer", Type = "INFO", Name = name, Message = message });

                        await WebCallUtils.SendPostApplicationJSONAsync(URL_TO_SEND, LOG_ACTION, req, null, 3000);
                    }
                    catch
                    {
                    }
                });
        }


        public static void Error(string name, string message)
        {
            if (_isLogEnabled == false)
                return;

            Task.Factory.StartNew(
                async () =>
                {
                    try
                    {
                        var req = JsonConvert.SerializeObject(new LogRequest() { Source = "Customer", Type = "ERROR", Name = name, Message = message });

                        await WebCallUtils.SendPostApplicationJSONAsync(URL_TO_SEND, LOG_ACTION, req, null, 3000);
                    }
                    catch
                    {
                    }

                });
        }
    }

    /// <summary>
    /// OnlineLog sets Type to "INFO" or "ERROR" and Source to "Customer"; Name and Message are
    /// passed through from the caller.
    /// </summary>
    public class LogRequest
    {
        public string Type { get; set; }
        public string Source { get; set; }

        public string Name { get; set; }

        public string Message { get; set; }
    }




}
