// Stand-in for the print service that CyviTo talks to (the real one can't be had here).
// A small HttpListener server on 127.0.0.1:
//   GET  /gate?app=A&cg=C&gd=G      known ids: "Result=0" and "Session=<new id>"; else "Result=1"
//   POST /receive?session=S         multipart "upfile" part kept in FOLDER/S/<file name>; "Result=0"
//   GET  /order?session=S           an HTML page listing the files received under S
// Usage: PrintService.exe PORT FOLDER APP CG GD
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace PrintService
{
    class Program
    {
        static string folder, app, cg, gd;

        static void Main(string[] args)
        {
            folder = args[1]; app = args[2]; cg = args[3]; gd = args[4];
            Directory.CreateDirectory(folder);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("print service on port " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                try { answer = Handle(context.Request, context.Response); }
                catch (Exception e) { answer = "Result=9"; Console.WriteLine(e); }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static string Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string session = request.QueryString["session"] ?? "";
            string sessionDir = Path.Combine(folder, Path.GetFileName(session));
            switch (request.Url.AbsolutePath)
            {
                case "/gate":
                    if (request.QueryString["app"] != app || request.QueryString["cg"] != cg || request.QueryString["gd"] != gd)
                        return "Result=1\r\nSession=";
                    session = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(Path.Combine(folder, session));
                    return "Result=0\r\nSession=" + session;
                case "/receive":
                    if (session.Length == 0 || !Directory.Exists(sessionDir))
                        return "Result=2";
                    string name;
                    byte[] data = ReadUpfile(request, out name);
                    if (data == null)
                        return "Result=3";
                    File.WriteAllBytes(Path.Combine(sessionDir, Path.GetFileName(name)), data);
                    Console.WriteLine("received " + name + " (" + data.Length + " bytes) for " + session);
                    return "Result=0";
                case "/order":
                    response.ContentType = "text/html; charset=utf-8";
                    StringBuilder page = new StringBuilder("<html><body><h1>Order " + HttpUtility.HtmlEncode(session) + "</h1><ul>");
                    if (session.Length > 0 && Directory.Exists(sessionDir))
                        foreach (string file in Directory.GetFiles(sessionDir))
                            page.Append("<li>" + HttpUtility.HtmlEncode(Path.GetFileName(file)) + "</li>");
                    return page.Append("</ul></body></html>").ToString();
            }
            response.StatusCode = 404;
            return "Result=4";
        }

        /// <summary>The bytes of the multipart part named "upfile", or null when there is none.</summary>
        static byte[] ReadUpfile(HttpListenerRequest request, out string fileName)
        {
            fileName = null;
            MemoryStream buffer = new MemoryStream();
            request.InputStream.CopyTo(buffer);
            byte[] body = buffer.ToArray();
            string boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9).Trim('"');
            // Latin-1 keeps one char per byte, so string positions are byte positions.
            string text = Encoding.GetEncoding("iso-8859-1").GetString(body);
            for (int start = text.IndexOf(boundary); start >= 0; )
            {
                int headerEnd = text.IndexOf("\r\n\r\n", start);
                int next = text.IndexOf("\r\n" + boundary, headerEnd + 4);
                if (headerEnd < 0 || next < 0)
                    return null;
                string headers = text.Substring(start, headerEnd - start);
                if (headers.Contains("name=\"upfile\""))
                {
                    int f = headers.IndexOf("filename=\"") + 10;
                    fileName = Encoding.UTF8.GetString(body, f + start, headers.IndexOf('"', f) - f);
                    byte[] data = new byte[next - headerEnd - 4];
                    Array.Copy(body, headerEnd + 4, data, 0, data.Length);
                    return data;
                }
                start = next + 2;
            }
            return null;
        }
    }
}
