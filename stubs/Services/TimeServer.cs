// Stands in for the studio's time server that daily missions ask (GET /InfoGames/CurrentTime.php).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class TimeServer
{
    private HttpListener _listener;

    // Listens on a free loopback port and answers the port
    public int Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        _listener = new HttpListener();
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        Task.Run(Serve);
        return port;
    }

    public void Stop()
    {
        if (_listener == null)
            return;
        _listener.Close();
        _listener = null;
    }

    private async Task Serve()
    {
        HttpListener listener = _listener;
        while (listener.IsListening)
        {
            try
            {
                HttpListenerContext context = await listener.GetContextAsync();
                HttpListenerResponse response = context.Response;
                if (context.Request.Url.AbsolutePath == "/InfoGames/CurrentTime.php")
                {
                    // "d/m/y/h/min/s", as MissionPanel reads it
                    DateTime now = DateTime.Now;
                    byte[] body = Encoding.UTF8.GetBytes(now.Day + "/" + now.Month + "/" + now.Year + "/" + now.Hour + "/" + now.Minute + "/" + now.Second);
                    response.ContentType = "text/plain";
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
                response.Close();
            }
            catch (Exception)
            {
                // stopped, or the client went away
            }
        }
    }
}
