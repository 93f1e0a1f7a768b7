// Stands in for UnityEngine.WWW: a real HTTP GET run in the background; a coroutine yielding it waits until it is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable, IPendingYield
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        bool disposed;
        string errorText;
        byte[] data = Array.Empty<byte>();

        public WWW(string url)
        {
            this.url = url;
            _ = Fetch(url);
        }

        public string url { get; }
        public bool isDone => done;
        // Null while loading and on success; the failure otherwise ("404 Not Found", or the connection error).
        public string error => done ? errorText : null;
        public byte[] bytes => done ? data : Array.Empty<byte>();
        public string text => done ? Encoding.UTF8.GetString(data) : "";

        bool IPendingYield.KeepWaiting => !done && !disposed;

        async Task Fetch(string address)
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(address, cancel.Token).ConfigureAwait(false))
                {
                    data = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                errorText = e is OperationCanceledException && cancel.IsCancellationRequested ? "Request aborted" : e.Message;
            }
            done = true;
        }

        // Aborts a request still running; what has arrived stays readable.
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                if (!done)
                {
                    cancel.Cancel();
                }
            }
        }
    }
}
