// Stand-in for the WatsonWebsocket package (not served by NuGet here): a websocket client over
// System.Net.WebSockets that hands each received message to MessageReceived.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace WatsonWebsocket
{
    public class WatsonWsClient : IDisposable
    {
        readonly Uri _uri;
        readonly ClientWebSocket _socket = new ClientWebSocket();
        readonly CancellationTokenSource _stop = new CancellationTokenSource();

        public Func<Task> ServerConnected { get; set; }
        public Func<Task> ServerDisconnected { get; set; }
        public Func<byte[], Task> MessageReceived { get; set; }

        public WatsonWsClient(Uri uri)
        {
            _uri = uri;
        }

        public bool Connected => _socket.State == WebSocketState.Open;

        /// <summary>
        /// Connects and then receives in the background until the server or Stop closes the
        /// socket; a failed connect counts as a disconnect.
        /// </summary>
        public void Start()
        {
            Task.Run(RunAsync);
        }

        async Task RunAsync()
        {
            try
            {
                await _socket.ConnectAsync(_uri, _stop.Token);
                if (ServerConnected != null) await ServerConnected();
                var buffer = new byte[8192];
                while (_socket.State == WebSocketState.Open)
                {
                    using (var message = new MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), _stop.Token);
                            message.Write(buffer, 0, result.Count);
                        } while (!result.EndOfMessage);
                        if (result.MessageType == WebSocketMessageType.Close)
                            break;
                        if (MessageReceived != null) await MessageReceived(message.ToArray());
                    }
                }
            }
            catch (Exception)
            {
            }
            if (!_stop.IsCancellationRequested && ServerDisconnected != null)
                await ServerDisconnected();
        }

        /// <summary>
        /// Closes the socket; no disconnect is reported for a stop asked for here.
        /// </summary>
        public void Stop()
        {
            _stop.Cancel();
            _socket.Abort();
        }

        public void Dispose()
        {
            Stop();
            _socket.Dispose();
        }
    }
}
