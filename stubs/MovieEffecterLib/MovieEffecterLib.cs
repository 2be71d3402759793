// Stand-in for MovieEffecterLib, the bridge to the native movie engine (a DirectShow graph writing
// Windows Media), which can't be had here. It does the conversion for real by handing it to
// ffmpeg: the turn and the picture effect become a video filter, the result a .wmv (ASF, WMV2 and
// WMA2). It returns the engine's library codes, to which MovieEffectManager adds 3000.
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace BeltaLia
{
    public class MovieEffecterLib : IDisposable
    {
        public const int ERR_ILLEGAL_FORMAT = 3;
        public const int ERR_CANT_OPENFILE = 10;
        public const int ERR_CANT_SAVEFILE = 11;
        public const int ERR_DISKFULL = 12;
        public const int ERR_CANCEL = 14;

        /// <summary>The picture effects by filter number: sepia, monochrome, negative.</summary>
        private static readonly string[] EFFECTS = {
            "colorchannelmixer=.393:.769:.189:0:.349:.686:.168:0:.272:.534:.131",
            "hue=s=0",
            "negate",
        };

        private string m_srcFile;
        private string m_dstFile;
        private string m_filter;
        private IntPtr m_mainWnd, m_srcWnd, m_dstWnd;
        private Process m_process;
        private volatile bool m_cancel;

        /// <summary>0, or ERR_CANT_OPENFILE when the file can't be read, ERR_ILLEGAL_FORMAT when it isn't a movie.</summary>
        public int SetSrcFileName( string srcFile )
        {
            try
            {
                using( File.OpenRead( srcFile ) ) { }
            }
            catch( Exception )
            {
                return ERR_CANT_OPENFILE;
            }
            string output;
            // A movie has a video stream in a container; a still picture comes as image2 or a pipe format.
            if( Tool( "ffprobe", "-v error -select_streams v:0 -show_entries stream=codec_type:format=format_name -of csv=p=0 " + Quote( srcFile ), out output ) != 0
                || !output.Contains( "video" ) || output.Contains( "image2" ) || output.Contains( "_pipe" ) )
            {
                return ERR_ILLEGAL_FORMAT;
            }
            m_srcFile = srcFile;
            return 0;
        }

        public void SetDstFileName( string dstFile )
        {
            m_dstFile = dstFile;
        }

        /// <summary>rotate -1 turns a quarter left, 1 a quarter right; false when the converter isn't installed.</summary>
        public bool SetConvertFilter( int rotate, bool effectFlag, int filter )
        {
            string output;
            if( Tool( "ffmpeg", "-version", out output ) != 0 ) return false;
            m_filter = rotate == 1 ? "transpose=clock" : rotate == -1 ? "transpose=cclock" : "";
            if( effectFlag )
            {
                m_filter += ( m_filter.Length > 0 ? "," : "" ) + EFFECTS[filter];
            }
            return true;
        }

        public void SetWndHandle( IntPtr mainWnd, IntPtr srcWnd, IntPtr dstWnd )
        {
            m_mainWnd = mainWnd;
            m_srcWnd = srcWnd;
            m_dstWnd = dstWnd;
        }

        /// <summary>Writes the converted movie, keeping the calling window responsive; 0 or a library code.</summary>
        public int Run()
        {
            ProcessStartInfo info = new ProcessStartInfo( "ffmpeg", "-nostdin -v error -i " + Quote( m_srcFile )
                + ( m_filter.Length > 0 ? " -vf " + m_filter : "" ) + " -c:v wmv2 -q:v 4 -c:a wmav2 -f asf -n " + Quote( m_dstFile ) );
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.CreateNoWindow = true;
            string errors = "";
            try
            {
                m_process = Process.Start( info );
            }
            catch( Exception )
            {
                return 4;
            }
            m_process.ErrorDataReceived += ( s, e ) => { if( e.Data != null ) errors += e.Data + "\n"; };
            m_process.BeginErrorReadLine();
            while( !m_process.WaitForExit( 20 ) )
            {
                Application.DoEvents();
            }
            m_process.WaitForExit();
            int exitCode = m_process.ExitCode;
            m_process.Dispose();
            m_process = null;
            if( m_cancel ) return ERR_CANCEL;
            if( exitCode == 0 ) return 0;
            if( errors.Contains( "No space left" ) ) return ERR_DISKFULL;
            if( errors.Contains( m_dstFile ) ) return ERR_CANT_SAVEFILE;
            return ERR_ILLEGAL_FORMAT;
        }

        public void CancelConvert()
        {
            m_cancel = true;
            Process process = m_process;
            if( process != null )
            {
                try { process.Kill(); } catch( Exception ) { }
            }
        }

        public void Terminate()
        {
            CancelConvert();
        }

        public void Dispose()
        {
        }

        private static string Quote( string path )
        {
            return "\"" + path.Replace( "\"", "\\\"" ) + "\"";
        }

        private static int Tool( string name, string arguments, out string output )
        {
            output = "";
            try
            {
                ProcessStartInfo info = new ProcessStartInfo( name, arguments );
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                info.CreateNoWindow = true;
                using( Process process = Process.Start( info ) )
                {
                    output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch( Exception )
            {
                return -1;
            }
        }
    }
}
