// Stands in for the game's time server (SynchronizedTime's TIME_SERVER_ADRESS), which can't be had here: on
// http://127.0.0.1:PORT/ every GET is answered with the current Unix time in seconds, as plain text.
// Start it with `dotnet run --project stubs/TimeServer [-- PORT]` (8765 by default) and point the game at it with the
// environment variable TIME_SERVER_ADRESS=http://127.0.0.1:PORT/.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class TimeServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();

    public TimeServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        _ = Serve();
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture));
            context.Response.ContentType = "text/plain";
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Close();
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 8765;
        using (new TimeServer(port))
        {
            Console.WriteLine("Time server on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
