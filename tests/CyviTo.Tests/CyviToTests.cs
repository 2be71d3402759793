/*
 * Tests the CyviTo client against a PrintService from StandIn that accepts the ids app1, cg1 and
 * gd1. xUnit builds a new instance per test, so each test gets its own service and client.
 * GetSession stores the session that UploadFile and AccessNetPrintService then use. Failures give
 * -1 with ErrorMessage set from CyviTo.Strings, while a stopped service surfaces as WebException.
 */
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

public class CyviToTests : System.IDisposable
{
    readonly StandIn service = new StandIn("PrintService", "app1", "cg1", "gd1");
    readonly CyviTo.CyviTo client = new CyviTo.CyviTo();

    public void Dispose() { service.Dispose(); }

    [Fact]
    public void GetSessionReturnsZeroAndTheSessionOfAKnownApp()
    {
        Assert.Equal(0, client.GetSession(service.Url + "/gate", "app1", "cg1", "gd1"));
        // On success the service makes a folder named by the session, so SessionID must be the id
        // it returned.
        Assert.True(Directory.Exists(Path.Combine(service.Folder, client.SessionID)));
        // Any differing id, here gd, is refused with 1, not -1.
        Assert.Equal(1, new CyviTo.CyviTo().GetSession(service.Url + "/gate", "app1", "cg1", "other"));
    }

    [Fact]
    public void UploadFileSendsTheFileItsBytesArriveUnderTheSession()
    {
        string file = Path.Combine(StandIn.TempDir(), "photo.mpo");
        // i*7 modulo 256 covers every byte value (i=37 gives 3), so the byte-exact check shows
        // binary data arrives intact.
        byte[] bytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(file, bytes);
        client.GetSession(service.Url + "/gate", "app1", "cg1", "gd1");

        Assert.Equal(0, client.UploadFile(file, service.Url + "/receive"));
        Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(service.Folder, client.SessionID, "photo.mpo")));
        Assert.Contains("photo.mpo", new WebClient().DownloadString(service.Url + "/order?session=" + client.SessionID));
    }

    [Fact]
    public void AccessNetPrintServiceOpensTheOrderPageWithTheSession()
    {
        string log = StandIn.CatchUrls();
        // SessionID is set by hand, so no gate call is made. It is appended to the URL as
        // ?session=.
        client.SessionID = "s42";
        Assert.True(client.AccessNetPrintService(service.Url + "/order"));
        Assert.Equal(new[] { service.Url + "/order?session=s42" }, StandIn.Opened(log));
    }

    [Fact]
    public void EmptyArgumentsAndUnreadableAnswersGiveMinusOneWithTheirMessages()
    {
        // The failed GetSession calls leave no session, so the first UploadFile with a name gets
        // SESSION_ERROR until SessionID is set. a.mpo need not exist for these messages.
        Assert.Equal(-1, client.GetSession("", "app1", "cg1", "gd1"));
        Assert.Equal(CyviTo.Strings.URL_ERROR, client.ErrorMessage);
        // /order answers with an HTML page instead of Result= lines, which gives OTHER_ERROR.
        Assert.Equal(-1, client.GetSession(service.Url + "/order", "app1", "cg1", "gd1"));
        Assert.Equal(CyviTo.Strings.OTHER_ERROR, client.ErrorMessage);

        Assert.Equal(-1, client.UploadFile("", service.Url + "/receive"));
        Assert.Equal(CyviTo.Strings.FILENAME_ERROR, client.ErrorMessage);
        Assert.Equal(-1, client.UploadFile("a.mpo", service.Url + "/receive"));
        Assert.Equal(CyviTo.Strings.SESSION_ERROR, client.ErrorMessage);
        client.SessionID = "s1";
        Assert.Equal(-1, client.UploadFile("a.mpo", ""));
        Assert.Equal(CyviTo.Strings.UPLOAD_ERROR, client.ErrorMessage);

        Assert.False(client.AccessNetPrintService(""));
        Assert.Equal(CyviTo.Strings.VIEW_ERROR, client.ErrorMessage);
    }

    [Fact]
    public void AStoppedServiceIsAWebException()
    {
        service.Dispose();
        // GetSession lets the WebException out instead of returning -1.
        Assert.Throws<WebException>(() => client.GetSession(service.Url + "/gate", "app1", "cg1", "gd1"));
    }
}
