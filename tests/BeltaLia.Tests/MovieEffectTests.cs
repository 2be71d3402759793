/*
 * Drives MovieEffect.Run on small movies and checks four things: the return value,
 * GetLastErrorCode, the message texts shown and the file left on disk. Run returns only after the
 * conversion ends, and its windows open while it works. Each test therefore gives a WindowWatcher
 * a callback that sees every form that opens. Message boxes go to CloseMessageBoxes, and the
 * watcher's Seen then holds the texts the tests compare. A test's own callback can also press the
 * dialog's button, or start a second conversion from inside it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BeltaLia;
using Xunit;

public class MovieEffectTests
{
    /// <summary>
    /// Set once for the class, so the movies Movie makes here are reused by every test in it.
    /// </summary>
    static readonly string Folder = StandIn.TempDir();

    /// <summary>A small movie made with ffmpeg: 320x240, the given seconds.</summary>
    public static string Movie(int seconds)
    {
        // Keyed by length, so Movie(60) is movie60.avi. It is made only when that file is not
        // there yet.
        string path = Path.Combine(Folder, "movie" + seconds + ".avi");
        return File.Exists(path) ? path : TestFiles.Movie(path, seconds);
    }

    /// <summary>The first frame of a movie as a picture.</summary>
    static Bitmap Frame(string movie)
    {
        string png = Path.Combine(StandIn.TempDir(), "frame.png");
        // -frames:v 1 keeps only the first video frame and -y overwrites frame.png. WaitForExit
        // makes sure the PNG is written before Bitmap opens it.
        Process.Start(new ProcessStartInfo("ffmpeg", "-v error -y -i " + movie + " -frames:v 1 " + png) { UseShellExecute = false }).WaitForExit();
        return new Bitmap(png);
    }

    static int RunClosingMessages(WindowWatcher[] seen, Func<int> run)
    {
        WindowWatcher w = null;
        // w is declared first so the callback can pass the watcher itself to CloseMessageBoxes. It
        // is assigned before run() can show any form.
        w = new WindowWatcher(form => WindowWatcher.CloseMessageBoxes(w, form));
        // The watcher is disposed before the result returns. seen[0] keeps it so the caller can
        // still read Seen.
        using (w) { seen[0] = w; return run(); }
    }

    /// <summary>
    /// dst starts empty and Run fills it with a .wmv path in the system temp folder. With second
    /// argument 1, the 320x240 source comes out 240 wide and 320 tall, so width and height swap.
    /// </summary>
    [Fact]
    public void RunWritesATurnedMovieIntoTheTempFolder()
    {
        MovieEffect effect = new MovieEffect();
        StringBuilder dst = new StringBuilder();
        Assert.Equal(0, effect.Run(Movie(1), 1, false, 0, ref dst));
        Assert.Equal(0, effect.GetLastErrorCode());
        // GetTempPath ends in a slash and GetDirectoryName does not, so the slash is trimmed
        // before comparing.
        Assert.Equal(Path.GetTempPath().TrimEnd('/'), Path.GetDirectoryName(dst.ToString()));
        Assert.EndsWith(".wmv", dst.ToString());
        using (Bitmap frame = Frame(dst.ToString()))
            Assert.Equal(new Size(240, 320), frame.Size);
        File.Delete(dst.ToString());
    }

    /// <summary>
    /// Second argument 0 keeps 320x240. With true and 1 the picture is grey: at (100,100), red,
    /// green and blue differ by less than 8.
    /// </summary>
    [Fact]
    public void RunWritesTheNamedFileWithTheEffect()
    {
        string dst = Path.Combine(StandIn.TempDir(), "grey.wmv");
        Assert.Equal(0, new MovieEffect().Run(Movie(1), 0, true, 1, dst));
        using (Bitmap frame = Frame(dst))
        {
            Assert.Equal(new Size(320, 240), frame.Size);
            Color c = frame.GetPixel(100, 100);
            Assert.True(Math.Abs(c.R - c.G) < 8 && Math.Abs(c.G - c.B) < 8, c.ToString());
        }
    }

    [Fact]
    public void RefusedInputsGiveTheirCodeAMessageAndNoOutput()
    {
        string dir = StandIn.TempDir(), existing = Path.Combine(dir, "existing.wmv"), picture = Path.Combine(dir, "still.png");
        File.WriteAllText(existing, "x");
        using (Bitmap b = new Bitmap(8, 8)) b.Save(picture);
        string movie = Movie(1), dst = Path.Combine(dir, "out.wmv");
        // Each row holds the input, three options, the output path, the expected code and the
        // resource id of the expected message. The rows give 3008 for options 0/false/0, 2,
        // -1/true/3, an empty name and a 261-character name. They give 3011 for an existing file
        // or a missing folder, 3003 for a PNG input and 3010 for an absent input.
        var cases = new[] {
            Tuple.Create(movie, 0, false, 0, dst, 3008, "ERR_MSG_CANT_EXEC_CONV"),
            Tuple.Create(movie, 2, false, 0, dst, 3008, "ERR_MSG_CANT_EXEC_CONV"),
            Tuple.Create(movie, -1, true, 3, dst, 3008, "ERR_MSG_CANT_EXEC_CONV"),
            Tuple.Create(movie, 1, false, 0, "", 3008, "ERR_MSG_CANT_EXEC_CONV"),
            Tuple.Create(movie, 1, false, 0, Path.Combine(dir, new string('a', 261)), 3008, "ERR_MSG_CANT_EXEC_CONV"),
            Tuple.Create(movie, 1, false, 0, existing, 3011, "ERR_MSG_CANT_SAVEFILE"),
            Tuple.Create(movie, 1, false, 0, Path.Combine(dir, "missing", "out.wmv"), 3011, "ERR_MSG_CANT_SAVEFILE"),
            Tuple.Create(picture, 1, false, 0, dst, 3003, "ERR_MSG_NO_ILLEGAL_FORMAT"),
            Tuple.Create(Path.Combine(dir, "nothing.avi"), 1, false, 0, dst, 3010, "ERR_MSG_CANT_OPENFILE"),
        };
        foreach (var c in cases)
        {
            // A new MovieEffect and watcher slot per row keep the code and the messages to that
            // row only.
            MovieEffect effect = new MovieEffect();
            WindowWatcher[] seen = new WindowWatcher[1];
            Assert.Equal(-1, RunClosingMessages(seen, () => effect.Run(c.Item1, c.Item2, c.Item3, c.Item4, c.Item5)));
            Assert.Equal(c.Item6, effect.GetLastErrorCode());
            // Exactly one message: the MSG_NO_WARNING title, ": ", MSG_CONTINUE, a blank line,
            // then the row's message.
            Assert.Equal(new[] { Lib.GetResourceString("MSG_NO_WARNING") + ": " + Lib.GetResourceString("MSG_CONTINUE")
                + Environment.NewLine + Environment.NewLine + Lib.GetResourceString(c.Item7) }, seen[0].Seen);
            Assert.False(File.Exists(dst));
        }
        // The 3011 row for existing.wmv must not touch it.
        Assert.Equal("x", File.ReadAllText(existing));
    }

    [Fact]
    public void CancelWhileConvertingRemovesThePartialOutput()
    {
        string dst = Path.Combine(StandIn.TempDir(), "cancelled.wmv");
        MovieEffect effect = new MovieEffect();
        WindowWatcher w = null;
        bool clicked = false;
        w = new WindowWatcher(form =>
        {
            // The callback acts once, only after the output file exists, so cancel hits a
            // conversion that has begun writing. Single needs exactly one Button on the dialog.
            if (form is MovieEffectDlg && !clicked && File.Exists(dst))
            {
                clicked = true;
                form.Controls.OfType<Button>().Single().PerformClick();
                return true;
            }
            return WindowWatcher.CloseMessageBoxes(w, form);
        });
        using (w)
            Assert.Equal(-1, effect.Run(Movie(60), 1, true, 0, dst));
        Assert.True(clicked);
        Assert.Equal(3014, effect.GetLastErrorCode());
        Assert.False(File.Exists(dst));
    }

    /// <summary>
    /// The first conversion uses a 20-second movie so it is still running when the second starts.
    /// </summary>
    [Fact]
    public void ASecondConversionWhileOneRunsEndsWith3005()
    {
        int second = 0, secondCode = 0;
        bool started = false;
        WindowWatcher messages = null;
        messages = new WindowWatcher(form => WindowWatcher.CloseMessageBoxes(messages, form));
        // A second watcher starts the second conversion: a timer doesn't tick again while its own tick runs.
        using (messages)
        using (new WindowWatcher(form =>
        {
            // The callback acts on the first MovieEffectDlg only. The second Run happens inside it
            // while the first is busy, and must end with -1 and code 3005 while the first still
            // returns 0.
            if (!(form is MovieEffectDlg) || started) return false;
            started = true;
            MovieEffect other = new MovieEffect();
            second = other.Run(Movie(1), 1, false, 0, Path.Combine(StandIn.TempDir(), "second.wmv"));
            secondCode = other.GetLastErrorCode();
            return true;
        }))
            Assert.Equal(0, new MovieEffect().Run(Movie(20), 1, false, 0, Path.Combine(StandIn.TempDir(), "first.wmv")));
        Assert.Equal(-1, second);
        Assert.Equal(3005, secondCode);
        Assert.Contains(messages.Seen, s => s.EndsWith(Lib.GetResourceString("ERR_MSG_EXECUTING")));
    }
}
