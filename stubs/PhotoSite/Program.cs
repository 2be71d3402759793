// Stand-in for the photo site's JSON API that CYNENO.CYNENORequest calls (the real site can't be had
// here), and for the site's pages that IxviVan opens. A small HttpListener server on 127.0.0.1:
//   POST /cyneno/system/connect.json            a new anonymous session
//   POST /cyneno/zaltania/login.json            username/password; a wrong one is HTTP 401 Unauthorized
//   POST /cyneno/zaltania.json                  registers an account (email, password, country)
//   GET  /cyneno/zaltania.{echo,gallery,models,reviews}/retrieve.json
//   POST /cyneno/zaltania.uploadimage.json      a base64 photo, kept in FOLDER/<uid>/
//   GET  any other path                         a small HTML page; /gallery lists the uploaded photos
// Every API call must carry the hash createHash builds (HMAC-SHA256) and, after connect, the session
// cookie. Models and reviews come from site.json beside this program.
// Usage: PhotoSite.exe PORT FOLDER [EMAIL PASSWORD]...   (each pair is a registered account)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace PhotoSite
{
    class Program
    {
        const string HMAC_KEY = "YOUR_HMAC_KEY", DOMAIN = "YOUR_DOMAIN_NAME", SESSION_NAME = "SESSZALTANIA";
        static readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        static readonly Dictionary<string, Dictionary<string, object>> accounts = new Dictionary<string, Dictionary<string, object>>();
        static readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        static readonly Dictionary<string, string> sessions = new Dictionary<string, string>(); // sessid -> uid ("0" before login)
        static readonly List<Dictionary<string, object>> images = new List<Dictionary<string, object>>();
        static Dictionary<string, object> site;
        static string folder;

        static void Main(string[] args)
        {
            folder = args[1];
            Directory.CreateDirectory(folder);
            site = json.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site.json")));
            for (int i = 2; i + 1 < args.Length; i += 2)
                Register(args[i], args[i + 1]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("photo site on port " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                try { answer = Handle(context.Request, context.Response); }
                catch (Exception e) { answer = Error(e.Message); Console.WriteLine(e); }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static Dictionary<string, object> Register(string email, string password, string country = null)
        {
            Dictionary<string, object> user = new Dictionary<string, object> {
                { "uid", (accounts.Count + 1).ToString() }, { "mail", email }, { "name", email.Split('@')[0] }, { "profile_country", country },
                { "created", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() }, { "language", "en" } };
            accounts[email] = user;
            passwords[email] = password;
            return user;
        }

        static string Reply(object data) { return json.Serialize(new Dictionary<string, object> { { "#error", false }, { "#data", data } }); }

        /// <summary>An error reply: "#error" true and the message as "#data".</summary>
        static string Error(string message) { return json.Serialize(new Dictionary<string, object> { { "#error", true }, { "#data", message } }); }

        static string Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            if (!path.StartsWith("/cyneno/"))
                return Page(path, response);

            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Dictionary<string, object> q = new Dictionary<string, object>();
            if (body.StartsWith("{"))
                q = json.Deserialize<Dictionary<string, object>>(body);
            else
            {
                var form = HttpUtility.ParseQueryString(body.Length > 0 ? body : request.Url.Query);
                foreach (string key in form.AllKeys) q[key] = form[key];
            }
            string method = path == "/cyneno/system/connect.json" ? "system.connect"
                : path == "/cyneno/zaltania.json" ? "zaltania.register"
                : "zaltania." + path.Substring(17).Split('/', '.')[0];
            if (Value(q, "hash") != Hash(Value(q, "domain_time_stamp") + ";" + Value(q, "domain_name") + ";" + Value(q, "nonce") + ";" + method)
                || Value(q, "domain_name") != DOMAIN)
                return Error("The request's hash is not valid.");

            if (method == "system.connect")
            {
                string sessid = Guid.NewGuid().ToString("N");
                sessions[sessid] = "0";
                return Reply(new Dictionary<string, object> { { "sessid", sessid }, { "session_name", SESSION_NAME }, { "user", new Dictionary<string, object> { { "uid", "0" } } } });
            }
            string session = request.Cookies[SESSION_NAME] == null ? null : request.Cookies[SESSION_NAME].Value;
            if (session == null || !sessions.ContainsKey(session))
                return Error("There is no session.");
            Dictionary<string, object> user = accounts.Values.FirstOrDefault(u => (string)u["uid"] == sessions[session]);

            switch (method)
            {
                case "zaltania.login":
                    string name = Value(q, "username");
                    if (!passwords.ContainsKey(name) || passwords[name] != Value(q, "password"))
                    {
                        response.StatusCode = 401;
                        return Error("Wrong e-mail address or password.");
                    }
                    string sessid = Guid.NewGuid().ToString("N");
                    sessions[sessid] = (string)accounts[name]["uid"];
                    // The sign-in reply carries the session at its top, where SystemConnectData reads it.
                    return json.Serialize(new Dictionary<string, object> { { "#error", false }, { "sessid", sessid }, { "session_name", SESSION_NAME }, { "user", accounts[name] } });
                case "zaltania.register":
                    if (accounts.ContainsKey(Value(q, "email")))
                        return Error("The e-mail address is already registered.");
                    return Reply(Register(Value(q, "email"), Value(q, "password"), Value(q, "country")));
                case "zaltania.echo":
                    return Reply(new Dictionary<string, object> { { "message", Value(q, "message") } });
                case "zaltania.models":
                    return Reply(site["models"]);
                case "zaltania.reviews":
                    return Reply(((System.Collections.IEnumerable)site["reviews"]).Cast<Dictionary<string, object>>().Where(r => Value(q, "model_nid") == null || (string)r["model"] == Value(q, "model_nid")).ToArray());
            }
            if (user == null)
                return Error("Please sign in first.");
            if (method == "zaltania.gallery")
                return Reply(images.Where(i => (string)i["owner"] == (string)user["uid"]).Select(i => i.Where(p => p.Key != "owner").ToDictionary(p => p.Key, p => p.Value)).ToArray());
            if (method == "zaltania.uploadimage")
            {
                var photo = (Dictionary<string, object>)q["photo"];
                string file = Path.GetFileName((string)photo["filename"]);
                byte[] data = Convert.FromBase64String((string)photo["file"]);
                if (data.Length != (int)photo["filesize"])
                    return Error("The photo's size does not match.");
                Directory.CreateDirectory(Path.Combine(folder, (string)user["uid"]));
                File.WriteAllBytes(Path.Combine(folder, (string)user["uid"], file), data);
                string nid = (images.Count + 1).ToString();
                images.Add(new Dictionary<string, object> { { "owner", user["uid"] }, { "title", file }, { "name", user["name"] }, { "path", "/photo/" + nid },
                    { "created", (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds }, { "thumb", "/files/" + file }, { "image", "/files/" + file }, { "caption", "" }, { "model", "" } });
                Console.WriteLine("received " + file + " (" + data.Length + " bytes) from " + user["mail"]);
                return Reply(new Dictionary<string, object> { { "nid", nid }, { "title", file }, { "path", "/photo/" + nid }, { "filepath", "/files/" + file }, { "thumbpath", "/files/" + file } });
            }
            response.StatusCode = 404;
            return Error("Unknown method " + method);
        }

        static string Page(string path, HttpListenerResponse response)
        {
            response.ContentType = "text/html; charset=utf-8";
            StringBuilder page = new StringBuilder("<html><body><h1>" + HttpUtility.HtmlEncode(path) + "</h1><ul>");
            if (path == "/gallery")
                foreach (var image in images)
                    page.Append("<li>" + HttpUtility.HtmlEncode((string)image["title"]) + "</li>");
            return page.Append("</ul></body></html>").ToString();
        }

        static string Value(Dictionary<string, object> q, string key)
        {
            object value;
            return q.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        static string Hash(string text)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(HMAC_KEY)))
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }
}
