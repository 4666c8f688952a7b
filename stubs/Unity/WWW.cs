// Stand-in for the Unity engine's UnityEngine.WWW: a real HTTP GET started in the constructor (10 s time-out);
// a coroutine that yields it waits while keepWaiting, each frame up to a frame's length of real time for the reply,
// so the frame clock does not run ahead of a pending request. The setting PUZZLE_HOST_MAP
// ("host=address[:port],...") sends the named hosts to an address on this machine.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly Task task;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(Map(url)))
                    {
                        if (response.IsSuccessStatusCode) bytes = await response.Content.ReadAsByteArrayAsync();
                        else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e is TaskCanceledException ? "Request timeout" : e.InnerException?.Message ?? e.Message;
                }
            });
        }

        public bool isDone => task.IsCompleted;
        public bool keepWaiting => !task.Wait(TimeSpan.FromSeconds(1 / 60.0));
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        static Uri Map(string url)
        {
            UriBuilder uri = new UriBuilder(url);
            foreach (string pair in (Environment.GetEnvironmentVariable("PUZZLE_HOST_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Trim().Split('=');
                if (parts.Length != 2 || !parts[0].Equals(uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                string[] address = parts[1].Split(':');
                uri.Host = address[0];
                if (address.Length > 1) uri.Port = int.Parse(address[1]);
            }
            return uri.Uri;
        }
    }
}
