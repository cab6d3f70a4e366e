// Stand-in for the game's leaderboard server, which can't be had here. It serves
// GET /submit_er.php on http://127.0.0.1:PORT/: each device id (RAJL) and nickname (NAST) pair gets
// the next four-digit player number on its first submission and keeps it while the server runs;
// the score (YSCT) is kept as sent, under its mode (HAEA), and printed; the answer is the number.
// Other paths answer 404.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

public static class LeaderboardServer
{
    public static void Main(string[] args)
    {
        Serve(args.Length > 0 ? int.Parse(args[0]) : 5055);
        Thread.Sleep(Timeout.Infinite);
    }

    // Serves on a background thread until the returned listener is stopped.
    public static HttpListener Serve(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Leaderboard stand-in on http://127.0.0.1:" + port + "/");
        var players = new Dictionary<(string, string), string>();
        var boards = new Dictionary<string, List<string>>();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                var query = context.Request.QueryString;
                var answer = "";
                if (context.Request.Url.AbsolutePath == "/submit_er.php")
                {
                    var player = (query["RAJL"], query["NAST"]);
                    if (!players.TryGetValue(player, out answer)) players[player] = answer = (players.Count + 1).ToString("0000");
                    var mode = query["HAEA"] ?? "";
                    if (!boards.ContainsKey(mode)) boards[mode] = new List<string>();
                    boards[mode].Add(query["NAST"] + "#" + answer + " " + query["YSCT"]);
                    Console.WriteLine(mode + ": " + string.Join(", ", boards[mode]));
                }
                else context.Response.StatusCode = 404;
                var body = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }
}
