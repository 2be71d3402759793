/*
 * Runs FOS_3D's UploadContext on a message loop against a PrintService that accepts app1, cg1 and
 * gd1. Each test checks the message the user sees, the files that reach the session folder and the
 * order page opened. Settings loads the saved settings and points their three URLs at this test's
 * port. Run hands each form first to an optional callback and otherwise to CloseMessageBoxes. The
 * resource manager singleton is loaded once from System/FOS_3D.frs, and both Localized and the
 * window texts read from it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using FOS_3D;
using FOS_3D_Resource;
using Upload;
using Upload.FOS_3D_Lib;
using Upload.FOS_3D_Lib.FOS_3DService;
using Xunit;

public class UploadContextTests : IDisposable
{
    readonly StandIn service = new StandIn("PrintService", "app1", "cg1", "gd1");
    readonly string photos = StandIn.TempDir();
    readonly string opened = StandIn.CatchUrls();

    /// <summary>
    /// A static constructor runs once before the first test, and the singleton it sets up serves
    /// every test.
    /// </summary>
    static UploadContextTests()
    {
        // The program reads System/FOS_3D.frs beside its .exe; under the test host that is the test's folder.
        FOS_3D_ResourceManager manager = FOS_3D_ResourceManager.GetInstance();
        // resourceDirectory is private, so it is set by reflection before Initialize reads the
        // file from it.
        typeof(FOS_3D_ResourceManager).GetField("resourceDirectory", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(manager, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System"));
        manager.Initialize("FOS_3D.frs");
    }

    public void Dispose() { service.Dispose(); }

    string Photo(string name, int size)
    {
        string path = Path.Combine(photos, name);
        File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
        return path;
    }

    Service Settings(string app = "app1")
    {
        Service s = ServiceSettings.Load();
        // Only ":8701" is replaced. A URL saved with another port keeps it and would miss this
        // service.
        s.AppGateURL = s.AppGateURL.Replace(":8701", ":" + service.Port);
        s.AppRecURL = s.AppRecURL.Replace(":8701", ":" + service.Port);
        s.AppOrderURL = s.AppOrderURL.Replace(":8701", ":" + service.Port);
        // An AppID the service does not know makes the gate refuse, as the network test uses.
        s.AppID = app;
        return s;
    }

    /// <summary>Runs the program's context as Program does; act sees each open form (message boxes are closed after it).</summary>
    static string[] Run(Service settings, string[] args, Func<Form, bool> act = null)
    {
        WindowWatcher w = null;
        // w is declared first so the callback can pass the watcher to CloseMessageBoxes. act sees
        // each form first, and if it returns true the form is not handed to CloseMessageBoxes.
        w = new WindowWatcher(form => (act != null && act(form)) || WindowWatcher.CloseMessageBoxes(w, form));
        using (w)
        using (UploadContext context = new UploadContext(settings, args))
        {
            // When there is no usable file, no MainForm is set and no loop runs, but the message
            // box has still been seen.
            if (context.MainForm != null)
                Application.Run(context);
        }
        // Distinct drops repeats, so each different message appears once.
        return w.Seen.Distinct().ToArray();
    }

    /// <summary>
    /// Expected texts are the title, ": " and the message, both looked up through Localized.
    /// </summary>
    static string Message(string id) { return UploadContext.Localized("ErrMsgTitle_Information") + ": " + UploadContext.Localized(id); }

    [Fact]
    public void TheMpoFilesArriveTheDoneMessageShowsAndThePrintPageOpens()
    {
        // Two 15 MB .mpo files, one with an upper-case extension, plus a .jpg that must be left
        // out. The callback only reads the window and returns false.
        string a = Photo("a.mpo", 15000000), b = Photo("b.MPO", 15000000), jpg = Photo("c.jpg", 10);
        string title = null, count = null, path = null;
        string[] seen = Run(Settings(), new[] { a, jpg, b }, form =>
        {
            // The window's texts are copied each time it shows a count. The count reads 1 or 2 of
            // 2 depending on timing; a total of 2 shows the .jpg was not counted.
            if (form is ProgressForm && form.Controls["ImageCount"].Text != "")
            {
                title = form.Text; count = form.Controls["ImageCount"].Text; path = form.Controls["PathName"].Text;
            }
            return false;
        });

        Assert.Equal(new[] { Message("InfoMsg_UploadDone") }, seen);
        // Single means one session folder for the whole run, and its name is the session in the
        // order URL.
        string session = Directory.GetDirectories(service.Folder).Single();
        Assert.Equal(new[] { "a.mpo", "b.MPO" }, Directory.GetFiles(session).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(Path.Combine(session, "b.MPO")));
        Assert.Equal(new[] { service.Url + "/order?session=" + Path.GetFileName(session) }, StandIn.Opened(opened));
        // The window's texts come from System/FOS_3D.frs.
        Assert.Equal("3D Photo Upload", title);
        Assert.Matches("^[12] of 2$", count);
        Assert.StartsWith(photos, path);
    }

    [Fact]
    public void WithoutAnMpoFileAMessageShowsAndNoWindowOpens()
    {
        Assert.Equal(new[] { Message("ErrMsg_NoFile") }, Run(Settings(), new[] { Photo("c.jpg", 10) }));
        Assert.Equal(new[] { Message("ErrMsg_NoFile") }, Run(Settings(), new string[0]));
        Assert.Empty(Directory.GetDirectories(service.Folder));
    }

    [Fact]
    public void CancelStopsTheUploadAndSaysSo()
    {
        // Six 20 MB files keep the upload busy while files remain to send.
        string[] files = Enumerable.Range(0, 6).Select(i => Photo(i + ".mpo", 20000000)).ToArray();
        bool clicked = false;
        string[] seen = Run(Settings(), files, form =>
        {
            // The callback acts once, on the first showing of the progress window with a count.
            if (!(form is ProgressForm) || clicked || form.Controls["ImageCount"].Text == "") return false;
            clicked = true;
            ((Button)form.Controls["ProgressFormCancel"]).PerformClick();
            return true;
        });
        Assert.Equal(new[] { Message("ErrMsg_Upload") }, seen);
        // The session folder exists, so cancel came after the gate, and fewer than six files
        // arrived. The empty URL log shows no order page opened.
        Assert.True(Directory.GetFiles(Directory.GetDirectories(service.Folder).Single()).Length < files.Length);
        Assert.Empty(File.ReadAllText(opened));
    }

    [Fact]
    public void ANetworkOrServerErrorGivesItsLocalizedMessage()
    {
        string a = Photo("a.mpo", 100);
        // A refused app id gives ErrMsg_ServerResponse. After the service stops, the failed
        // connection gives ErrMsg_NetWork.
        Assert.Equal(new[] { Message("ErrMsg_ServerResponse") }, Run(Settings("unknown-app"), new[] { a }));
        service.Dispose();
        Assert.Equal(new[] { Message("ErrMsg_NetWork") }, Run(Settings(), new[] { a }));
    }

    [Fact]
    public void RulesAvailLocalizedAndTheWebExceptionMapping()
    {
        // Avail takes .mpo in any letter case but needs the file to exist.
        Assert.True(PhotoFile.Avail(Photo("x.MpO", 1)));
        Assert.False(PhotoFile.Avail(Photo("x.jpg", 1)));
        Assert.False(PhotoFile.Avail(Path.Combine(photos, "missing.mpo")));

        // Extra arguments are formatted into the text, and an unknown id gives "".
        Assert.Equal("3 of 10", UploadContext.Localized("ImageCount.Resource", 3, 10));
        Assert.Equal("", UploadContext.Localized("NoSuchId"));

        // Invoke wraps what the private CatchWebException throws in TargetInvocationException, so
        // the inner exception is the Error whose Message is compared.
        MethodInfo map = typeof(Session).GetMethod("CatchWebException", BindingFlags.NonPublic | BindingFlags.Static);
        Func<WebExceptionStatus, string> message = status =>
            Assert.IsType<Error>(Assert.Throws<TargetInvocationException>(() => map.Invoke(null, new object[] { new WebException("x", status) })).InnerException).Message;
        // Name, connect, protocol and proxy-name failures map to the network message. Timeout,
        // receive failure and unknown errors map to the server-response message.
        foreach (var status in new[] { WebExceptionStatus.NameResolutionFailure, WebExceptionStatus.ConnectFailure, WebExceptionStatus.ProtocolError, WebExceptionStatus.ProxyNameResolutionFailure })
            Assert.Equal(UploadContext.Localized("ErrMsg_NetWork"), message(status));
        foreach (var status in new[] { WebExceptionStatus.Timeout, WebExceptionStatus.ReceiveFailure, WebExceptionStatus.UnknownError })
            Assert.Equal(UploadContext.Localized("ErrMsg_ServerResponse"), message(status));
    }
}
