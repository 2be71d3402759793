// Stand-in for the maker's native picture-information library (FFExif), which can't be had here.
// It keeps the working folder it is initialised with and hands the one piece of real work the
// uploader asks of it, a frame of a movie as a picture, to ffmpeg.
using System.Diagnostics;
using System.IO;

internal static class FFExif
{
    private static string workFolder;

    public static void FFExifInit(bool trace, string traceFile, string folder)
    {
        workFolder = folder;
    }

    /// <summary>Writes a frame from the start of movie as a PNG in the working folder; its path, or null.</summary>
    public static string FFExifMovieFrame(string movie)
    {
        string picture = Path.Combine(workFolder ?? Path.GetTempPath(), Path.GetRandomFileName() + ".png");
        ProcessStartInfo info = new ProcessStartInfo("ffmpeg", "-nostdin -v error -i \"" + movie + "\" -frames:v 1 -y \"" + picture + "\"");
        info.UseShellExecute = false;
        try
        {
            using (Process process = Process.Start(info))
                process.WaitForExit();
        }
        catch (System.ComponentModel.Win32Exception)
        {
            return null;
        }
        return File.Exists(picture) ? picture : null;
    }

    public static void FFExifTerm()
    {
        workFolder = null;
    }
}
