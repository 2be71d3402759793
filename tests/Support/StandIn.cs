using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

/// <summary>A stand-in server from stubs/ started on a free loopback port; stopped by its process id.</summary>
public sealed class StandIn : IDisposable
{
    public int Port { get; private set; }
    public string Folder { get; private set; }
    public string Url { get { return "http://127.0.0.1:" + Port; } }
    Process process;

    public StandIn(string name, params string[] args)
    {
        Port = FreePort();
        Folder = TempDir();
        string exe = Path.Combine(Root, "stubs", name, "bin", "Debug", "net48", name + ".exe");
        process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " \"" + Folder + "\" " + string.Join(" ", args)) { UseShellExecute = false, RedirectStandardOutput = true });
        process.OutputDataReceived += (s, e) => { };
        process.BeginOutputReadLine();
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", Port)) return; } catch (SocketException) { Thread.Sleep(100); }
        }
        throw new InvalidOperationException(name + " did not start");
    }

    public void Dispose()
    {
        try { Process.GetProcessById(process.Id).Kill(); process.WaitForExit(); } catch (Exception) { }
    }

    public static string Root
    {
        get
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Uploaders.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "uploaders-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Sends the URLs that stubs/OpenUrl hands to its xdg-open into a new log; returns the log's path.</summary>
    public static string CatchUrls()
    {
        string log = Path.Combine(TempDir(), "opened.txt");
        File.WriteAllText(log, "");
        Environment.SetEnvironmentVariable("OPENURL_LOG", log);
        Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs", "OpenUrl") + ":" + Environment.GetEnvironmentVariable("PATH"));
        return log;
    }

    /// <summary>The URLs handed on so far, waiting (a while) until there are count of them.</summary>
    public static string[] Opened(string log, int count = 1)
    {
        for (int i = 0; i < 30 && File.ReadAllLines(log).Length < count; i++) Thread.Sleep(100);
        return File.ReadAllLines(log);
    }
}

/// <summary>Answers the windows a test opens: each tick, the topmost open form that the test names is handed to the test's action.</summary>
public sealed class WindowWatcher : IDisposable
{
    public readonly List<string> Seen = new List<string>();
    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };

    /// <param name="act">Gets each open form (newest last) and returns true once it has handled it.</param>
    public WindowWatcher(Func<Form, bool> act)
    {
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToArray())
                if (form.Visible && act(form)) break;
        };
        timer.Start();
    }

    /// <summary>Closes every message box, keeping its caption and text in Seen.</summary>
    public static bool CloseMessageBoxes(WindowWatcher w, Form form)
    {
        if (!form.GetType().Name.Contains("MessageBox")) return false;
        var text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        w.Seen.Add(form.Text + ": " + (text == null ? "" : (string)text.GetValue(form)));
        form.Close();
        return true;
    }

    public void Dispose() { timer.Stop(); timer.Dispose(); }
}
