using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>Photos and movies that the tests make.</summary>
public static class TestFiles
{
    /// <summary>A plain JPEG of the given size at path.</summary>
    public static string Jpeg(string path, int width, int height)
    {
        using (Bitmap b = new Bitmap(width, height))
        {
            using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.SteelBlue);
            b.Save(path, ImageFormat.Jpeg);
        }
        return path;
    }

    /// <summary>A 320x240 test-pattern movie of the given seconds at path, made with ffmpeg.</summary>
    public static string Movie(string path, int seconds)
    {
        Process.Start(new ProcessStartInfo("ffmpeg", "-v error -y -f lavfi -i testsrc=size=320x240:rate=25 -t " + seconds + " -c:v mpeg4 \"" + path + "\"") { UseShellExecute = false }).WaitForExit();
        return path;
    }
}
