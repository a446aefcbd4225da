// Stands in for the game's web server (the PHP endpoints DataBaseManager posts its forms to):
// a plain HTTP listener on 127.0.0.1 with in-memory tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        class UserData { public string Name; public int Coins, Billetes, WonGames, TotalGames, Goals, Mission; }

        readonly Dictionary<string, int> ids = new Dictionary<string, int>();          // unique_id -> id
        readonly Dictionary<int, UserData> data = new Dictionary<int, UserData>();      // id -> user data row
        readonly Dictionary<int, string> chapas = new Dictionary<int, string>();        // id -> chapasJSON
        readonly Dictionary<int, string> formations = new Dictionary<int, string>();    // id -> formationsJSON
        int lastId;
        HttpListener listener;

        /// <summary>For tests: endpoints that answer "FAIL", as on a database error, and the form field names posted so far.</summary>
        public readonly HashSet<string> Failing = new HashSet<string>(), FieldsSeen = new HashSet<string>();

        static readonly HashSet<string> endpoints = new HashSet<string> { "CreateUserID.php", "GetUserID.php",
            "DeleteUserID.php", "CreateUserData.php", "GetUserData.php", "SetUserChapas.php", "GetUserChapas.php",
            "SetUserFormations.php", "GetUserFormations.php", "UpdateUserCurrency.php", "UpdateUserStatistics.php",
            "UpdateUserMissionProgress.php", "UpdateUserName.php" };

        /// <summary>The base URL, e.g. "http://127.0.0.1:5000/"; endpoints are any path ending in their file name.</summary>
        public string Url { get; private set; }

        /// <summary>Starts listening on 127.0.0.1 (port 0 takes a free one).</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string answer;
                lock (ids)
                {
                    var form = ReadForm(context.Request);
                    string endpoint = Path.GetFileName(context.Request.Url.AbsolutePath);
                    FieldsSeen.UnionWith(form.Keys);
                    answer = Failing.Contains(endpoint) ? "FAIL" : Answer(endpoint, form);
                }
                byte[] body = Encoding.UTF8.GetBytes(answer ?? "");
                context.Response.StatusCode = answer == null ? 404 : 200;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, string>();
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        /// <summary>The answer to one endpoint, or null for an unknown endpoint.</summary>
        string Answer(string endpoint, Dictionary<string, string> form)
        {
            if (!endpoints.Contains(endpoint)) return null;
            form.TryGetValue("unique_id", out string uniqueId);
            int id = form.TryGetValue("id", out string idText) && int.TryParse(idText, out int parsed) ? parsed : -1;
            bool known = ids.ContainsValue(id);
            data.TryGetValue(id, out UserData row);
            switch (endpoint)
            {
                case "CreateUserID.php":
                    if (string.IsNullOrEmpty(uniqueId)) return "FAIL";
                    ids[uniqueId] = ++lastId;
                    return lastId.ToString();
                case "GetUserID.php":
                    return uniqueId != null && ids.TryGetValue(uniqueId, out int found) ? found.ToString() : "FAIL";
                case "DeleteUserID.php":
                    if (uniqueId == null || !ids.TryGetValue(uniqueId, out int gone)) return "FAIL";
                    ids.Remove(uniqueId);
                    data.Remove(gone);
                    chapas.Remove(gone);
                    formations.Remove(gone);
                    return "OK";
            }
            if (!known) return "FAIL";
            switch (endpoint)
            {
                case "CreateUserData.php":
                    data[id] = new UserData { Name = Field(form, "name") };
                    return "OK";
                case "GetUserData.php":
                    if (row == null) return "null";
                    return "{\"id\":\"" + id + "\",\"Name\":\"" + Escape(row.Name) + "\",\"Coins\":\"" + row.Coins +
                        "\",\"Billetes\":\"" + row.Billetes + "\",\"wongames\":\"" + row.WonGames + "\",\"totalgames\":\"" +
                        row.TotalGames + "\",\"goals\":\"" + row.Goals + "\",\"mission\":\"" + row.Mission + "\"}";
                case "SetUserChapas.php":
                    chapas[id] = Field(form, "chapasJSON");
                    return "OK";
                case "GetUserChapas.php":
                    return chapas.TryGetValue(id, out string chapasJson) ? chapasJson : "";
                case "SetUserFormations.php":
                    formations[id] = Field(form, "formationsJSON");
                    return "OK";
                case "GetUserFormations.php":
                    return formations.TryGetValue(id, out string formationsJson) ? formationsJson : "";
            }
            if (row == null) return "FAIL";
            switch (endpoint)
            {
                case "UpdateUserCurrency.php":
                    row.Coins = Number(form, "coins", row.Coins);
                    row.Billetes = Number(form, "billetes", row.Billetes);
                    return "OK";
                case "UpdateUserStatistics.php":
                    row.Coins = Number(form, "coins", row.Coins);
                    row.WonGames = Number(form, "wongames", row.WonGames);
                    row.TotalGames = Number(form, "totalgames", row.TotalGames);
                    row.Goals = Number(form, "goals", row.Goals);
                    return "OK";
                case "UpdateUserMissionProgress.php":
                    row.Mission = Number(form, "mission", row.Mission);
                    return "OK";
                case "UpdateUserName.php":
                    row.Name = Field(form, "name");
                    return "OK";
            }
            return "FAIL";
        }

        static string Field(Dictionary<string, string> form, string key)
        {
            return form.TryGetValue(key, out string value) ? value : "";
        }

        static int Number(Dictionary<string, string> form, string key, int old)
        {
            return form.TryGetValue(key, out string value) && int.TryParse(value, out int n) ? n : old;
        }

        static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
