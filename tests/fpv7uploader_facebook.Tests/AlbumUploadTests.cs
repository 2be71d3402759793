/*
 * Drives the uploader end to end against a GraphApi server that StandIn starts on a free loopback
 * port with the token local-token, one per test instance since xUnit builds a new instance for
 * each test. Each UI test makes photos or a movie in its own temp folder and runs UploadContext
 * through Run. WindowWatcher callbacks fill in and click Form1 and Form2 there, while a second
 * watcher closes every message box and records it. Results are read back through Session.GetAlbums
 * and from the files the server writes under its Folder. The last two tests call VideoFiles,
 * Session members reached by reflection, JsonParser and VideoFile.Avail directly, with no forms.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Json;
using fpv7uploader_facebook;
using Upload;
using Upload.FacebookIF;
using Xunit;

public class AlbumUploadTests : IDisposable
{
    /// <summary>
    /// Field initializers run for each test instance, so every test gets its own server process,
    /// which Dispose kills.
    /// </summary>
    readonly StandIn graph = new StandIn("GraphApi", "local-token");
    readonly string files = StandIn.TempDir();

    public void Dispose() { graph.Dispose(); }

    /// <summary>
    /// Both endpoints point at the same server; the trailing slash lets paths such as me/albums
    /// follow directly, as the last test's URL checks show.
    /// </summary>
    Service Service() { return new Service { GraphApi = graph.Url + "/", FqlApi = graph.Url + "/fql" }; }

    string Jpeg(string name, int width, int height) { return TestFiles.Jpeg(Path.Combine(files, name), width, height); }

    static string Movie(string folder) { return TestFiles.Movie(Path.Combine(folder, "clip.avi"), 1); }

    /// <summary>
    /// Searches nested controls too; Single throws when the name is absent or appears twice, so a
    /// renamed control fails the test at once.
    /// </summary>
    static T Find<T>(Form form, string name) where T : Control { return (T)form.Controls.Find(name, true).Single(); }

    /// <summary>Runs the context as Program does; onForm1 gets Form1 once it shows, onForm2 Form2 once it shows progress.</summary>
    static string[] Run(Service service, string token, string[] args, Action<Form> onForm1, Action<Form> onForm2 = null)
    {
        // These flags make each callback run only once, since the watcher ticks every 200 ms and
        // would otherwise hand over the same form again.
        bool first = false, second = false;
        WindowWatcher messages = null;
        // messages is declared before it is assigned so that the lambda can pass the watcher
        // itself to CloseMessageBoxes, which adds to its Seen list.
        messages = new WindowWatcher(form => WindowWatcher.CloseMessageBoxes(messages, form));
        using (messages)
        using (new WindowWatcher(form =>
        {
            if (form is Form1 && !first) { first = true; onForm1(form); return true; }
            // Form2 is handed over only once ImageCount has text, that is once progress shows;
            // with no onForm2 the form is left alone to finish.
            if (form is Form2 && !second && onForm2 != null && Find<Label>(form, "ImageCount").Text != "") { second = true; onForm2(form); return true; }
            return false;
        }))
        using (UploadContext context = new UploadContext(service, token, args))
        {
            // Application.Run is skipped when the context has no main form, so Run then returns
            // straight away with whatever was recorded.
            if (context.MainForm != null)
                Application.Run(context);
        }
        // Both watchers have been disposed by now, so Seen holds every message box closed during
        // the run, in order.
        return messages.Seen.ToArray();
    }

    /// <summary>
    /// Builds the entry that CloseMessageBoxes records: the localized title, a colon and a space,
    /// then the localized text.
    /// </summary>
    static string Message(string id) { return UploadContext.Localized("MSG_TITLE") + ": " + UploadContext.Localized(id); }

    Album Album(string name)
    {
        // A fresh Session reads the albums back; Single fails if no album, or more than one, has
        // that name.
        return new Session(Service(), "local-token").GetAlbums().Single(a => a.Name == name);
    }

    [Fact]
    public void Form1ListsTheAlbumsAndTheAllowedPrivacyAndCancelUploadsNothing()
    {
        string[] albums = null, privacy = null;
        string[] seen = Run(Service(), "local-token", new[] { Jpeg("a.jpg", 64, 48) }, form =>
        {
            albums = Find<ComboBox>(form, "AlbumName").Items.Cast<string>().ToArray();
            privacy = Find<ComboBox>(form, "WhoCanSeeThisComboBox").Items.Cast<string>().ToArray();
            Find<Button>(form, "CancelButton").PerformClick();
        });
        // The first entry is the default new-album name built from today's date; existing albums
        // show their photo counts in the format given.
        Assert.Equal(new[] { "Photos " + DateTime.Now.ToString("yyyy-MM-dd"), "Holiday ( 2  photos )", "Family ( 1  photos )" }, albums);
        Assert.Equal(new[] { "Friends only", "Only me" }, privacy);
        Assert.Empty(seen);
        Assert.Empty(Directory.GetDirectories(graph.Folder));
    }

    [Fact]
    public void ANewAlbumIsCreatedWithItsValuesAndThePhotosGoIntoIt()
    {
        // Three photos are 3000x2000 and one is 640x480; four files give the n/4 count checked
        // below.
        string big = Jpeg("big.jpg", 3000, 2000), small = Jpeg("small.jpg", 640, 480), more = Jpeg("more.jpg", 3000, 2000), last = Jpeg("last.jpg", 3000, 2000);
        bool thumb = false;
        string count = null;
        string[] seen = Run(Service(), "local-token", new[] { big, small, more, last }, form =>
        {
            Find<ComboBox>(form, "AlbumName").Text = "Trip";
            Find<TextBox>(form, "Place").Text = "Osaka";
            Find<TextBox>(form, "Description").Text = "Castle";
            // Index 1 is Only me in the list the first test checks; the album is then expected
            // back with privacy 3.
            Find<ComboBox>(form, "WhoCanSeeThisComboBox").SelectedIndex = 1;
            Find<Button>(form, "CreateAlbumButton").PerformClick();
        }, form =>
        {
            thumb = Find<PictureBox>(form, "thumbPicture").Image != null;
            count = Find<Label>(form, "ImageCount").Text;
        });

        Assert.Equal(new[] { Message("MSG_UPLOAD_DONE") }, seen);
        Album album = Album("Trip");
        Assert.Equal(new object[] { "Osaka", "Castle", 3, 4 }, new object[] { album.Location, album.Description, album.Privacy, album.Photos });
        // A 3000x2000 photo is expected at 1024x682: the long side is capped at 1024 and
        // 2000*1024/3000 = 682.67 is cut to 682.
        using (Image arrived = Image.FromFile(Path.Combine(graph.Folder, album.ID, "big.jpg")))
            Assert.Equal(new Size(1024, 682), arrived.Size);
        Assert.True(thumb);
        // Progress is sampled only once, so any count from 1/4 to 4/4 is accepted.
        Assert.Matches("^[1-4]/4 photos$", count);
    }

    [Fact]
    public void ANewAlbumKeepsTheAccountsCustomPrivacy()
    {
        // A second server started with the extra CUSTOM argument; using kills it even if an
        // assertion fails.
        using (StandIn custom = new StandIn("GraphApi", "local-token", "CUSTOM"))
        {
            Service service = new Service { GraphApi = custom.Url + "/", FqlApi = custom.Url + "/fql" };
            Run(service, "local-token", new[] { Jpeg("a.jpg", 64, 48) }, form => Find<Button>(form, "CreateAlbumButton").PerformClick());
            // The default album name begins with Photos and a space, followed by the date, so
            // StartsWith finds it.
            Assert.Equal(4, new Session(service, "local-token").GetAlbums().Single(a => a.Name.StartsWith("Photos ")).Privacy);
        }
    }

    [Fact]
    public void AnExistingAlbumShowsItsValuesReadOnlyAndTakesThePhotos()
    {
        string place = null, who = null;
        bool readOnly = false, whoEnabled = true;
        Run(Service(), "local-token", new[] { Jpeg("a.jpg", 64, 48) }, form =>
        {
            // Index 1 is Holiday, the first existing album after the default new-album entry.
            Find<ComboBox>(form, "AlbumName").SelectedIndex = 1;
            place = Find<TextBox>(form, "Place").Text;
            readOnly = Find<TextBox>(form, "Place").ReadOnly && Find<TextBox>(form, "Description").ReadOnly;
            ComboBox privacy = Find<ComboBox>(form, "WhoCanSeeThisComboBox");
            who = string.Join(",", privacy.Items.Cast<string>());
            whoEnabled = privacy.Enabled;
            Find<Button>(form, "CreateAlbumButton").PerformClick();
        });
        Assert.Equal("Kyoto", place);
        Assert.True(readOnly);
        Assert.Equal("Friends only", who);
        Assert.False(whoEnabled);
        // Holiday listed 2 photos, so one upload is expected to make 3.
        Assert.Equal(3, Album("Holiday").Photos);
        Assert.True(File.Exists(Path.Combine(graph.Folder, "1000", "a.jpg")));
    }

    [Fact]
    public void ABlankAlbumNameDoesNothing()
    {
        bool open = false;
        Run(Service(), "local-token", new[] { Jpeg("a.jpg", 64, 48) }, form =>
        {
            // A name made only of spaces counts as blank: Form1 must stay visible, and the
            // callback closes it itself so that Run can return.
            Find<ComboBox>(form, "AlbumName").Text = "   ";
            Find<Button>(form, "CreateAlbumButton").PerformClick();
            open = form.Visible;
            form.Close();
        });
        Assert.True(open);
        Assert.Empty(Directory.GetDirectories(graph.Folder));
    }

    [Fact]
    public void CancelInForm2StopsTheUpload()
    {
        // Eight large photos keep the upload going long enough for Cancel in Form2 to land before
        // it ends.
        string[] photos = Enumerable.Range(0, 8).Select(i => Jpeg(i + ".jpg", 3000, 2000)).ToArray();
        string[] seen = Run(Service(), "local-token", photos,
            form => Find<Button>(form, "CreateAlbumButton").PerformClick(),
            form => Find<Button>(form, "CancelButton").PerformClick());
        Assert.Equal(new[] { Message("MSG_UPLOAD_CANCELLED") }, seen);
        // Single asserts that exactly one album folder exists; fewer files than photos shows the
        // upload stopped early.
        Assert.True(Directory.GetFiles(Directory.GetDirectories(graph.Folder).Single()).Length < photos.Length);
    }

    [Fact]
    public void AVideoArrivesWithItsTitleAndDescription()
    {
        Run(Service(), "local-token", new[] { Movie(files) }, form =>
        {
            Find<TextBox>(form, "Description").Text = "Moving pictures & sound";
            Find<Button>(form, "CreateAlbumButton").PerformClick();
        });
        // The movie must arrive unchanged, byte for byte, with a text file beside it holding the
        // title (the name without extension) and the description, each followed by a newline.
        Assert.Equal(File.ReadAllBytes(Path.Combine(files, "clip.avi")), File.ReadAllBytes(Path.Combine(graph.Folder, "videos", "clip.avi")));
        Assert.Equal("clip\nMoving pictures & sound\n", File.ReadAllText(Path.Combine(graph.Folder, "videos", "clip.avi.txt")));
    }

    [Fact]
    public void AWrongTokenOrNoNetworkGivesTheLocalizedMessage()
    {
        string a = Jpeg("a.jpg", 64, 48);
        // other-token differs from the server's token and yields the server-response message; once
        // the server is killed, the same run yields the network message.
        Assert.Equal(new[] { Message("ErrMsg_ServerResponse") }, Run(Service(), "other-token", new[] { a }, form => form.Close()));
        graph.Dispose();
        Assert.Equal(new[] { Message("ErrMsg_NetWork") }, Run(Service(), "local-token", new[] { a }, form => form.Close()));
    }

    [Fact]
    public void VideoFileExecuteConvertsThroughBeltaLiaAndHasAThumbnail()
    {
        string movie = Movie(StandIn.TempDir());
        using (VideoFiles videos = new VideoFiles(new DirectoryInfo(files)))
        {
            VideoFile video = new VideoFile(movie);
            videos.Add(video);
            // After Execute, File is expected to be an existing .wmv, while FileName still gives
            // the original movie path.
            video.Execute(1, 0);
            Assert.Equal(movie, video.FileName);
            Assert.Equal(".wmv", video.File.Extension);
            Assert.True(video.File.Exists);
            Assert.Equal(new Size(90, 120), video.Thumbnail.Size);
        }
    }

    [Fact]
    public void RulesPrivacyTableGraphUrlsJsonParserAndVideoAvail()
    {
        Session session = new Session(Service(), "local-token");
        // _privacy is private, so reflection sets the account default to walk every row of the
        // table.
        FieldInfo setting = typeof(Session).GetField("_privacy", BindingFlags.NonPublic | BindingFlags.Instance);
        // Rows: the account's default (-1 unknown, 0..4); columns: the asked privacy -1..5.
        int[][] table = {
            new[] { -1, 0, 1, 2, 3, 4, 5 },
            new[] { 0, 0, 1, 2, 3, 3, 0 },
            new[] { 1, 1, 1, 2, 3, 3, 1 },
            new[] { 2, 2, 2, 2, 3, 3, 2 },
            new[] { 3, 3, 3, 3, 3, 3, 3 },
            new[] { 4, 4, 4, 4, 3, 4, 4 },
        };
        for (int d = -1; d <= 4; d++)
        {
            setting.SetValue(session, d);
            // For default d, row d+1 is compared with AvailablePrivacy for asked values -1 to 5;
            // for example, default 0 asking 4 gives 3.
            Assert.Equal(table[d + 1], Enumerable.Range(-1, 7).Select(session.AvailablePrivacy).ToArray());
        }

        MethodInfo privacyValue = typeof(Session).GetMethod("GetPrivacyValue", BindingFlags.NonPublic | BindingFlags.Instance);
        // The value must be found past nested arrays and objects; self maps to 3 and an unknown
        // string to -1, while a non-string value or no value throws Error, which Invoke wraps in
        // TargetInvocationException.
        Assert.Equal(3, privacyValue.Invoke(session, new object[] { "[{\"other\":[1,{\"x\":2}],\"value\":\"self\"}]" }));
        Assert.Equal(-1, privacyValue.Invoke(session, new object[] { "[{\"value\":\"NOBODY\"}]" }));
        Assert.IsType<Error>(Assert.Throws<TargetInvocationException>(() => privacyValue.Invoke(session, new object[] { "[{\"value\":1}]" })).InnerException);
        Assert.IsType<Error>(Assert.Throws<TargetInvocationException>(() => privacyValue.Invoke(session, new object[] { "[{},{}]" })).InnerException);

        MethodInfo graphApi = typeof(Session).GetMethod("GraphApi", BindingFlags.NonPublic | BindingFlags.Instance);
        NameValueCollection q = new NameValueCollection { { "name", "My trip" }, { "message", "" } };
        // The token comes before the parameters, spaces become %20 and the empty message is
        // dropped; when the path already has a query, the token follows it after an ampersand.
        Assert.Equal(graph.Url + "/me/albums?access_token=local-token&name=My%20trip", graphApi.Invoke(session, new object[] { "me/albums", q }));
        Assert.Equal(graph.Url + "/x?y=1&access_token=local-token", graphApi.Invoke(session, new object[] { "x?y=1", null }));

        // The escapes in c are expected to decode to a quote, A and a newline.
        JsonParser jp = new JsonParser("{\"a\":{\"b\":[1,2]},\"c\":\"q\\\"\\u0041\\n\",\"d\":true,\"e\":null}");
        Assert.True(jp.Read() && jp.Type == JsonType.Object);
        Assert.True(jp.Read() && jp.Name == "a" && jp.Type == JsonType.Object);
        // Skip passes over the whole value of a, so the next Read lands on c.
        jp.Skip();
        Assert.True(jp.Read() && jp.Name == "c" && jp.ReadString() == "q\"A\n");
        Assert.True(jp.Read() && jp.Type == JsonType.Boolean && jp.ReadString() == "true");
        Assert.True(jp.Read() && jp.Type == JsonType.Null && jp.ReadString() == null);
        Assert.True(jp.Read() && jp.Type == JsonType.EndObject);
        Assert.False(jp.Read());
        // Unquote trims and unquotes a bare JSON string and returns null for an object.
        Assert.Equal("12", JsonParser.Unquote(" \"12\" "));
        Assert.Null(JsonParser.Unquote("{\"id\":\"12\"}"));

        Assert.True(VideoFile.Avail(Movie(files)));
        string huge = Path.Combine(files, "huge.MOV"), text = Path.Combine(files, "notes.txt");
        // SetLength makes a file one byte over 100 MiB without writing data; Avail must reject it,
        // as it must a text file and a path that does not exist.
        using (FileStream f = File.Create(huge)) f.SetLength(100 * 1048576 + 1);
        File.WriteAllText(text, "x");
        Assert.False(VideoFile.Avail(huge));
        Assert.False(VideoFile.Avail(text));
        Assert.False(VideoFile.Avail(Path.Combine(files, "missing.mp4")));
    }
}
