// Stand-in for the game's highscore web service: an HttpListener on a loopback address with an
// in-memory table. "?action=get&count=N" answers a JSON array of the N best, highest score first;
// "?action=post&user=U&score=S&parked=P" stores one and answers 0 (success), or 100 for a malformed
// request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

public class HighscoreServer : IDisposable
{
    private const string SUCCESS = "0";
    private const string MALFORMED = "100";
    private readonly HttpListener _listener = new HttpListener();
    private readonly List<Tuple<string, int, int>> _table = new List<Tuple<string, int, int>>();

    public HighscoreServer(int port)
    {
        Url = "http://127.0.0.1:" + port + "/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        Task.Run(Serve);
    }

    public string Url { get; private set; }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            byte[] answer = Encoding.UTF8.GetBytes(Answer(context.Request.QueryString["action"], context.Request.QueryString));
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }

    private string Answer(string action, System.Collections.Specialized.NameValueCollection query)
    {
        int count, score, parked;
        lock (_table)
        {
            if (action == "get" && int.TryParse(query["count"], out count) && count >= 0)
                return JsonConvert.SerializeObject(_table.OrderByDescending(row => row.Item2).Take(count)
                    .Select(row => new { User = row.Item1, Score = row.Item2, TimesParked = row.Item3 }));
            if (action != "post" || string.IsNullOrEmpty(query["user"]) || !int.TryParse(query["score"], out score) || !int.TryParse(query["parked"], out parked))
                return MALFORMED;
            _table.Add(Tuple.Create(query["user"], score, parked));
            return SUCCESS;
        }
    }

    public void Dispose()
    {
        _listener.Close();
    }
}
