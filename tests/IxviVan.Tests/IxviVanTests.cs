/*
 * Runs IxviVan's UploadContext against a PhotoSite started with one email and password. It signs
 * in through SigninForm and checks the messages shown, the photos that arrive and the pages
 * opened. The constructor loads System/IxviVan.frs with the site's port swapped in through UseFrs.
 * UseFrs writes the text to a fresh folder and points the BelveDorManager singleton at it. Run
 * closes message boxes through one watcher and hands the first SigninForm to the test's action
 * through another. The last two tests call CYNENORequest, the PhotoFile helpers, the .frs reader
 * and the reply check directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelveDor;
using CYNENO;
using IxviVan;
using Upload;
using Xunit;

public class IxviVanTests : IDisposable
{
    /// <summary>
    /// The System folder beside the test binaries, which holds IxviVan.frs.
    /// </summary>
    static readonly string System = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System");
    readonly StandIn site = new StandIn("PhotoSite", "me@example.com", "secret");
    readonly string photos = StandIn.TempDir();
    readonly string opened = StandIn.CatchUrls();

    public IxviVanTests()
    {
        // The program reads System/IxviVan.frs beside its .exe; here it points at this test's stand-in.
        string frs = File.ReadAllText(Path.Combine(System, "IxviVan.frs")).Replace(":8702", ":" + site.Port);
        UseFrs(frs);
        // Each test gets a fresh per-user config folder. The variable stays set for the process,
        // so the three runs in the RememberMe test share one folder, and the next test's
        // constructor replaces it.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", StandIn.TempDir());
    }

    public void Dispose() { site.Dispose(); }

    static void UseFrs(string text)
    {
        // Each call uses a new folder and re-initializes the shared singleton, so the latest call
        // serves all later lookups. The next test's constructor therefore undoes a test's change.
        string dir = StandIn.TempDir();
        File.WriteAllText(Path.Combine(dir, "IxviVan.frs"), text);
        BelveDorManager manager = BelveDorManager.GetInstance();
        typeof(BelveDorManager).GetField("resourceDirectory", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, dir);
        manager.Initialize("IxviVan.frs");
    }

    string Jpeg(string name, int width, int height) { return TestFiles.Jpeg(Path.Combine(photos, name), width, height); }

    /// <summary>
    /// Searches child controls at any depth. Single throws unless exactly one control has the name.
    /// </summary>
    static T Find<T>(Form form, string name) where T : Control { return (T)form.Controls.Find(name, true).Single(); }

    /// <summary>Runs the program's context as Program does; act gets the sign-in form once it shows.</summary>
    static string[] Run(string[] args, Action<SigninForm> act)
    {
        // The action runs once, on the first SigninForm. Every message box goes to the messages
        // watcher, whose Seen is returned with repeats kept.
        bool acted = false;
        WindowWatcher messages = null;
        messages = new WindowWatcher(form => WindowWatcher.CloseMessageBoxes(messages, form));
        using (messages)
        using (new WindowWatcher(form =>
        {
            if (acted || !(form is SigninForm)) return false;
            acted = true;
            act((SigninForm)form);
            return true;
        }))
        using (UploadContext context = new UploadContext(args))
        {
            if (context.MainForm != null)
                Application.Run(context);
        }
        return messages.Seen.ToArray();
    }

    static void SignIn(SigninForm form, string email, string password, bool remember = false)
    {
        Find<TextBox>(form, "Email").Text = email;
        Find<TextBox>(form, "Passwd").Text = password;
        Find<CheckBox>(form, "RememberMe").Checked = remember;
        Find<Button>(form, "Signin").PerformClick();
    }

    static string Message(string id) { return UploadContext.Localized("ErrMsgTitle_Information") + ": " + UploadContext.Localized(id); }

    [Fact]
    public void SignedInEveryPhotoArrivesResizedAndTheGalleryOpens()
    {
        // The third argument ends in .gif and names a file never written, since only x.png was
        // made. It must be skipped without any message.
        string big = Jpeg("big.jpg", 2048, 1536), small = Jpeg("small.jpeg", 640, 480);
        string[] seen = Run(new[] { big, small, Jpeg("x.png", 10, 10).Replace(".png", ".gif") }, form => SignIn(form, "me@example.com", "secret"));

        Assert.Equal(new[] { Message("InfoMsg_UploadDone") }, seen);
        string folder = Directory.GetDirectories(site.Folder).Single();
        // 2048x1536 arrives as 1024x768, with its long side halved to 1024. The 640x480 file
        // arrives byte for byte unchanged.
        using (Image arrived = Image.FromFile(Path.Combine(folder, "big.jpg")))
            Assert.Equal(new Size(1024, 768), arrived.Size);
        Assert.Equal(File.ReadAllBytes(small), File.ReadAllBytes(Path.Combine(folder, "small.jpeg")));
        Assert.Equal(new[] { site.Url + "/gallery" }, StandIn.Opened(opened));
    }

    [Fact]
    public void AWrongPasswordSaysSoAndEmptyFieldsTakeTheFocus()
    {
        string email = null, password = null;
        bool open = false;
        // One form takes three tries. An empty email or password only moves the focus, with no
        // message. A wrong password leaves the form open and shows one LoginError message.
        string[] seen = Run(new[] { Jpeg("a.jpg", 64, 48) }, form =>
        {
            SignIn(form, "", "secret");
            email = form.ActiveControl.Name;
            SignIn(form, "me@example.com", "");
            password = form.ActiveControl.Name;
            SignIn(form, "me@example.com", "wrong");
            open = form.Visible;
            Find<Button>(form, "SignInFormCancel").PerformClick();
        });
        Assert.Equal(new[] { Message("ErrMsg_LoginError") }, seen);
        Assert.Equal("Email", email);
        Assert.Equal("Passwd", password);
        Assert.True(open);
        // No upload folder exists, so nothing was sent without a sign-in.
        Assert.Empty(Directory.GetDirectories(site.Folder));
    }

    [Fact]
    public void RememberMeFillsTheNextStart()
    {
        string a = Jpeg("a.jpg", 64, 48);
        // The first run ticks RememberMe. The second finds email, password and tick filled in,
        // then signs in unticked. The third finds an empty email and no tick, so unticking removed
        // the saved pair.
        Run(new[] { a }, form => SignIn(form, "me@example.com", "secret", remember: true));
        string[] filled = null;
        Run(new[] { a }, form =>
        {
            filled = new[] { Find<TextBox>(form, "Email").Text, Find<TextBox>(form, "Passwd").Text, Find<CheckBox>(form, "RememberMe").Checked.ToString() };
            SignIn(form, "me@example.com", "secret", remember: false);
        });
        Assert.Equal(new[] { "me@example.com", "secret", "True" }, filled);
        Run(new[] { a }, form =>
        {
            filled = new[] { Find<TextBox>(form, "Email").Text, Find<CheckBox>(form, "RememberMe").Checked.ToString() };
            form.Close();
        });
        Assert.Equal(new[] { "", "False" }, filled);
    }

    [Fact]
    public void TheLinksAndRegisterOpenTheirPages()
    {
        // OnLinkClicked is protected, so it is called by reflection with each label's first link
        // to stand for a click.
        MethodInfo click = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
        Run(new[] { Jpeg("a.jpg", 64, 48) }, form =>
        {
            foreach (string name in new[] { "ForgotPasswd", "linkLabelDescription", "Privacy" })
            {
                LinkLabel link = Find<LinkLabel>(form, name);
                click.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            }
            Find<Button>(form, "Register").PerformClick();
            form.Close();
        });
        // Sorted so the comparison does not depend on the order the four pages were opened.
        Assert.Equal(new[] { "/about", "/privacy", "/user/password", "/user/register" }.Select(p => site.Url + p), StandIn.Opened(opened, 4).OrderBy(u => u));
    }

    [Fact]
    public void TheArabicLocaleMirrorsTheForm()
    {
        // With the Locale line set to Arabic, the form mirrors its layout and Email reads right to
        // left.
        UseFrs(File.ReadAllText(Path.Combine(System, "IxviVan.frs")).Replace("Locale,English", "Locale,Arabic"));
        using (SigninForm form = new SigninForm(null, null))
        {
            Assert.True(form.RightToLeftLayout);
            Assert.Equal(RightToLeft.Yes, Find<TextBox>(form, "Email").RightToLeft);
        }
        // A non-null second argument starts the form with RememberMe ticked.
        using (SigninForm form = new SigninForm(null, new[] { "a@b", "c" }))
            Assert.True(Find<CheckBox>(form, "RememberMe").Checked);
    }

    [Fact]
    public void EachRequestWorksAgainstTheSiteAndAnErrorReplyRaisesItsMessage()
    {
        // An anonymous session is enough to register. Registering the same email again throws with
        // the site's text as Message.
        SystemConnectData connect = CYNENORequest.executeSystemConnect();
        Assert.NotEmpty(connect.sessid);
        UserData user = CYNENORequest.executeZaltaniaRegister(connect.sessid, connect.session_name, "new@example.com", "pw", "JPN", null);
        Assert.Equal(new[] { "new@example.com", "JPN" }, new[] { user.mail, user.profile_country });
        Assert.Equal("The e-mail address is already registered.", Assert.ThrowsAny<Exception>(() =>
            CYNENORequest.executeZaltaniaRegister(connect.sessid, connect.session_name, "new@example.com", "pw", "JPN", null)).Message);

        SystemConnectData login = CYNENORequest.executeZaltaniaLogin(connect.sessid, connect.session_name, "new@example.com", "pw");
        Assert.Equal("new@example.com", login.user.mail);
        // A password with quotes and a backslash must survive the request for the login to match.
        CYNENORequest.executeZaltaniaRegister(connect.sessid, connect.session_name, "quote@example.com", "say \"hi\" \\o/", "JPN", null);
        Assert.Equal("quote@example.com", CYNENORequest.executeZaltaniaLogin(connect.sessid, connect.session_name, "quote@example.com", "say \"hi\" \\o/").user.mail);
        string s = login.sessid, n = login.session_name;
        Assert.Equal("hello", CYNENORequest.executeZaltaniaEcho(s, n, "hello").message);
        // & and = in the echo text come back unchanged.
        Assert.Equal("Tom & Jerry = 2", CYNENORequest.executeZaltaniaEcho(s, n, "Tom & Jerry = 2").message);
        ModelsData[] models = CYNENORequest.executeZaltaniaModels(s, n);
        Assert.Equal(2, models.Length);
        // nid is a string and is parsed for the reviews request.
        Assert.Equal("Depth without glasses", CYNENORequest.executeZaltaniaReviews(s, n, int.Parse(models[0].nid)).Single().title);
        Assert.Equal("a.jpg", CYNENORequest.executeZaltaniaUploadimage(s, n, Jpeg("a.jpg", 64, 48), null).title);
        Assert.Equal(new[] { "a.jpg" }, CYNENORequest.executeZaltaniaGallery(s, n, null).Select(g => g.title));
        // The gallery needs the logged-in session. The anonymous one gets the sign-in message.
        Assert.Equal("Please sign in first.", Assert.ThrowsAny<Exception>(() => CYNENORequest.executeZaltaniaGallery(connect.sessid, connect.session_name, null)).Message);
        Assert.Equal(site.Url + "/gallery", CYNENORequest.GetURL("/gallery"));
    }

    [Fact]
    public void RulesAvailResizeRenameTheFrsFormatAndTheReplyCheck()
    {
        // Avail takes .jpg and .jpeg in any letter case, refuses .png, and needs the file to
        // exist.
        Assert.True(PhotoFile.Avail(Jpeg("a.JPG", 8, 8)));
        Assert.True(PhotoFile.Avail(Jpeg("b.jpeg", 8, 8)));
        Assert.False(PhotoFile.Avail(Jpeg("c.png", 8, 8)));
        Assert.False(PhotoFile.Avail(Path.Combine(photos, "missing.jpg")));

        string tmp = StandIn.TempDir(), small = Jpeg("small.jpg", 1024, 600), tall = Jpeg("tall.jpg", 500, 2000);
        // A photo whose long side is at most 1024 is left alone and its own path returned, as
        // 1024x600 is.
        Assert.Equal(small, PhotoFile.ResizeFile(small, tmp));
        // 500x2000 is scaled by 1024/2000 = 0.512 to 256x1024 and written under the same name in
        // tmp.
        string resized = PhotoFile.ResizeFile(tall, tmp);
        Assert.Equal(Path.Combine(tmp, "tall.jpg"), resized);
        using (Image image = Image.FromFile(resized)) Assert.Equal(new Size(256, 1024), image.Size);
        // tall.jpg now exists in tmp, so the suggested name is tall_2.jpg.
        Assert.Equal(Path.Combine(tmp, "tall_2.jpg"), PhotoFile.RenameFilename("tall.jpg", tmp));

        // The value is everything after the first comma, commas and spaces kept. Of two lines with
        // one id, the first wins. A // line is no entry, and a line with no comma or an empty
        // value gives "".
        UseFrs("// comment,not read\nA.Resource,x, y\nA.Resource,second\nno comma\n,empty id\nB,\n");
        BelveDorManager manager = BelveDorManager.GetInstance();
        Assert.Equal("x, y", manager.GetString("A.Resource"));
        Assert.Equal("", manager.GetString("// comment"));
        Assert.Equal("", manager.GetString("B"));
        Assert.Equal("", manager.GetString("no comma"));

        // validateResponse passes #error false and a reply without #error. For #error true it
        // throws with #data.#message, and Invoke wraps that exception.
        MethodInfo validate = typeof(CYNENORequest).GetMethod("validateResponse", BindingFlags.NonPublic | BindingFlags.Static);
        validate.Invoke(null, new object[] { "{\"#error\":false,\"#data\":{}}" });
        validate.Invoke(null, new object[] { "{\"sessid\":\"1\"}" });
        Assert.Equal("bad", Assert.Throws<TargetInvocationException>(() => validate.Invoke(null, new object[] { "{\"#error\":true,\"#data\":{\"#message\":\"bad\"}}" })).InnerException.Message);
    }
}
