// Stand-in for the social network's Graph API and FQL endpoint that Upload.FacebookIF.Session talks
// to (the real network and its sign-in can't be had here). A small HttpListener server on 127.0.0.1:
//   GET  /me/albums                  {"data":[{id, name, location, description, privacy, type, count}]}
//   POST /me/albums                  creates an album from name/message/location/privacy; answers "id"
//   POST /{album}/photos             multipart file kept in FOLDER/{album}/, counted; answers "id"
//   POST /me/videos                  multipart file kept in FOLDER/videos/ with its title and description
//   GET  /fql?query=...              the account's default_stream_privacy, or an object's privacy: [{"value":"..."}]
// Every request must carry access_token=TOKEN; any other is refused (HTTP 400, OAuthException).
// The albums it starts with come from albums.json beside this program.
// Usage: GraphApi.exe PORT FOLDER TOKEN [DEFAULT_PRIVACY]   (EVERYONE, FRIENDS_OF_FRIENDS, ALL_FRIENDS, SELF or CUSTOM)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;

namespace GraphApi
{
    class Program
    {
        static readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        static readonly string[] Values = { "EVERYONE", "FRIENDS_OF_FRIENDS", "ALL_FRIENDS", "SELF", "CUSTOM" };
        static readonly string[] Visible = { "everyone", "friends-of-friends", "friends", "self", "custom" };
        static readonly List<Dictionary<string, object>> albums = new List<Dictionary<string, object>>();
        static string folder, token, defaultPrivacy;
        static int nextId = 1000;

        static void Main(string[] args)
        {
            folder = args[1]; token = args[2]; defaultPrivacy = args.Length > 3 ? args[3] : "ALL_FRIENDS";
            Directory.CreateDirectory(folder);
            foreach (Dictionary<string, object> album in json.Deserialize<Dictionary<string, object>[]>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "albums.json"))))
            {
                album["id"] = (nextId++).ToString();
                album["type"] = "normal";
                albums.Add(album);
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("graph api on port " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                try { answer = Handle(context.Request, context.Response); }
                catch (Exception e) { context.Response.StatusCode = 500; answer = Error(e.Message, "Exception"); Console.WriteLine(e); }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static string Error(string message, string type)
        {
            return json.Serialize(new { error = new { message = message, type = type } });
        }

        static string Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            // Only the query string is checked for the token, unlike the Graph API, which also
            // accepts access_token as a field of a POST body.
            if (request.QueryString["access_token"] != token)
            {
                response.StatusCode = 400;
                return Error("Invalid OAuth access token.", "OAuthException");
            }
            string path = request.Url.AbsolutePath.Trim('/');
            if (path == "fql")
                return Fql(request.QueryString["query"] ?? "");
            if (path == "me/albums" && request.HttpMethod == "GET")
                return json.Serialize(new { data = albums.Select(a => a.Where(p => p.Key != "value").ToDictionary(p => p.Key, p => p.Value)) });
            if (path == "me/albums" && request.HttpMethod == "POST")
            {
                var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                string value = (string)json.Deserialize<Dictionary<string, object>>(form["privacy"] ?? "{\"value\":\"EVERYONE\"}")["value"];
                Dictionary<string, object> album = new Dictionary<string, object> {
                    { "id", (nextId++).ToString() }, { "name", form["name"] }, { "location", form["location"] ?? "" }, { "description", form["message"] ?? "" },
                    { "privacy", Visible[Array.IndexOf(Values, value)] }, { "value", value }, { "type", "normal" }, { "count", 0 } };
                albums.Add(album);
                Console.WriteLine("album " + album["id"] + " created: " + form["name"]);
                // The Graph API answers a created object with a JSON object holding its id; here
                // the answer is the id alone, as a JSON string.
                return json.Serialize(album["id"]);
            }
            string[] parts = path.Split('/');
            if (parts.Length == 2 && (parts[1] == "photos" || path == "me/videos") && request.HttpMethod == "POST")
            {
                Dictionary<string, object> album = albums.FirstOrDefault(a => (string)a["id"] == parts[0]);
                if (album == null && parts[0] != "me")
                {
                    response.StatusCode = 404;
                    return Error("Unknown album " + parts[0], "GraphMethodException");
                }
                string name;
                byte[] data = ReadFile(request, out name);
                string id = (nextId++).ToString();
                string dir = Path.Combine(folder, album == null ? "videos" : parts[0]);
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(name)), data);
                if (album != null)
                    album["count"] = (int)album["count"] + 1;
                else
                    File.WriteAllText(Path.Combine(dir, Path.GetFileName(name) + ".txt"), request.QueryString["title"] + "\n" + request.QueryString["description"] + "\n");
                Console.WriteLine("stored " + name + " (" + data.Length + " bytes) in " + dir);
                // Here, too, the answer is a bare id string, where the Graph API answers an upload
                // with an object that carries the id.
                return json.Serialize(id);
            }
            response.StatusCode = 404;
            return Error("Unknown path " + path, "GraphMethodException");
        }

        static string Fql(string query)
        {
            // Unlike FQL, the query is not evaluated: only an object_id='…' term is looked for,
            // and any other query gives the default privacy, whatever table or fields it names.
            Match m = Regex.Match(query, @"object_id='([^']*)'");
            string value = defaultPrivacy;
            if (m.Success)
            {
                Dictionary<string, object> album = albums.FirstOrDefault(a => (string)a["id"] == m.Groups[1].Value);
                value = album == null ? "" : (string)(album.ContainsKey("value") ? album["value"] : Values[Array.IndexOf(Visible, (string)album["privacy"])]);
            }
            return json.Serialize(new[] { new { value = value } });
        }

        /// <summary>The bytes and file name of the multipart part named "file".</summary>
        static byte[] ReadFile(HttpListenerRequest request, out string fileName)
        {
            MemoryStream buffer = new MemoryStream();
            request.InputStream.CopyTo(buffer);
            byte[] body = buffer.ToArray();
            string boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9).Trim('"');
            string text = Encoding.GetEncoding("iso-8859-1").GetString(body);
            int start = text.IndexOf(boundary), headerEnd = text.IndexOf("\r\n\r\n", start), end = text.IndexOf("\r\n" + boundary, headerEnd);
            Match name = Regex.Match(text.Substring(start, headerEnd - start), "filename=\"([^\"]*)\"");
            fileName = Encoding.UTF8.GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(name.Groups[1].Value));
            byte[] data = new byte[end - headerEnd - 4];
            Array.Copy(body, headerEnd + 4, data, 0, data.Length);
            return data;
        }
    }
}
