using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Settings;
using System.Collections.Generic;



namespace Upload
{
    [DefaultMember("Item")]
    public partial class VideoFiles : System.Collections.Generic.List<VideoFile>, IDisposable
    {
        private DirectoryInfo _tmpdir;

        public VideoFiles(DirectoryInfo tmpdir)
        {
            _tmpdir = tmpdir;
            // tmpdir must be non-null; the reader gets its absolute path as its working folder.
            Module1.FFExifInit(false, null, tmpdir.FullName);
        }
        private void ReleaseManaged()
        {
            fh();
        }

        public VideoFile Safe(int index)
        {
            // Throws ArgumentOutOfRangeException unless 0 <= index < Count.
            VideoFile e = this[index];
            return e;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool e)
        {
            if (e)
            {
                ReleaseManaged();
            }
            else
            {
                fh();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Runs only after release, so if fh() throws, finalization is not suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
