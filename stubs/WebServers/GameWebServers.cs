// Stand-in for the game's two web servers (the online country ranking and the online user stats),
// listening on 127.0.0.1 only. They keep what they are sent, in memory, and answer in the plain-text
// form that rankingOnline and userOnline parse. Start() points the code's host names at them through
// the WWW_HOST_MAP setting (stand-in API).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GameStandIns
{
    public static class GameWebServers
    {
        static HttpListener listener;
        // week -> country -> { win, draw, loose }
        static readonly Dictionary<int, Dictionary<int, int[]>> ranking = new Dictionary<int, Dictionary<int, int[]>>();
        // "type platformId" -> { win, lose, draw, coins, DT }
        static readonly Dictionary<string, int[]> users = new Dictionary<string, int[]>();

        // stand-in API: starts both servers on one free loopback port and maps the code's host names to it.
        public static void Start(params string[] hostNames)
        {
            if (listener == null)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                listener.BeginGetContext(OnRequest, null);
            }
            string target = listener.Prefixes.First().Substring("http://".Length).TrimEnd('/');
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", string.Join(",", hostNames.Select(h => h + "=" + target)));
        }

        // stand-in API: forgets everything the servers were sent.
        public static void Clear()
        {
            lock (ranking) { ranking.Clear(); users.Clear(); }
        }

        static void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(result); } catch (Exception) { return; }
            listener.BeginGetContext(OnRequest, null);
            string text;
            lock (ranking) { text = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString); }
            byte[] body = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = "text/plain";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static int Int(System.Collections.Specialized.NameValueCollection query, string key)
        {
            return int.Parse(query[key], CultureInfo.InvariantCulture);
        }

        static int Week(DateTime day) { return ISOWeek.GetWeekOfYear(day); }

        static string Lines(Dictionary<int, int[]> week)
        {
            if (week == null || week.Count == 0) return "0 results";
            return string.Join("\n", week.OrderByDescending(c => c.Value[0] * 3 + c.Value[1]).Select(c => c.Key + " " + c.Value[0] + " " + c.Value[1] + " " + c.Value[2]));
        }

        static string Answer(string path, System.Collections.Specialized.NameValueCollection q)
        {
            DateTime now = DateTime.UtcNow;
            Dictionary<int, int[]> week;
            switch (path.Substring(path.LastIndexOf('/') + 1))
            {
                case "addRanking.php":
                    if (!ranking.TryGetValue(Week(now), out week)) ranking[Week(now)] = week = new Dictionary<int, int[]>();
                    int[] country;
                    if (!week.TryGetValue(Int(q, "countryID"), out country)) week[Int(q, "countryID")] = country = new int[3];
                    country[0] += Int(q, "win"); country[1] += Int(q, "draw"); country[2] += Int(q, "loose");
                    return "ok";
                case "displayRanking.php":
                    ranking.TryGetValue(Week(now), out week);
                    return Lines(week);
                case "displayLastRanking.php":
                    ranking.TryGetValue(Week(now.AddDays(-7)), out week);
                    return Lines(week);
                case "displayLastWeekNumber.php":
                    return Week(now.AddDays(-7)).ToString(CultureInfo.InvariantCulture);
                case "rankingRemainingTime.php":
                    int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
                    TimeSpan left = now.Date.AddDays(days == 0 ? 7 : days) - now;
                    return "+ " + left.Days + " " + left.Hours + " " + left.Minutes + " " + left.Seconds;
                case "adduser.php":
                case "addcoins.php":
                case "adddt.php":
                    int[] user = User(q);
                    if (q["win"] != null) { user[0] = Int(q, "win"); user[1] = Int(q, "lose"); user[2] = Int(q, "draw"); }
                    if (q["coins"] != null) user[3] = Int(q, "coins");
                    if (q["DT"] != null) user[4] = Int(q, "DT");
                    return "ok";
                case "displayuser.php":
                    int[] found;
                    if (!users.TryGetValue(q["type"] + " " + q["platformId"], out found)) return "0 results";
                    return q["type"] + " " + q["platformId"] + " " + string.Join(" ", found);
                case "displayusers.php":
                    return users.Count == 0 ? "0 results" : string.Join("\n", users.Select(u => u.Key + " " + string.Join(" ", u.Value)));
                default:
                    return "";
            }
        }

        static int[] User(System.Collections.Specialized.NameValueCollection q)
        {
            int[] user;
            string key = q["type"] + " " + q["platformId"];
            if (!users.TryGetValue(key, out user)) users[key] = user = new int[5];
            return user;
        }
    }
}
