/*
 * Keeps a list of VideoFile entries that can be disposed, tied to a temporary directory.
 * Construction stores the directory and passes its full path to FFExif.FFExifInit, and disposal
 * releases the videos through ReleaseVideos.
 */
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
            // A null tmpdir throws here on FullName, after the field has already been set.
            FFExif.FFExifInit(false, null, tmpdir.FullName);
        }
        private void ReleaseManaged()
        {
            ReleaseVideos();
        }

        public VideoFile Safe(int index)
        {
            // This is the plain list indexer, so an index below zero or at or past Count throws
            // ArgumentOutOfRangeException.
            return this[index];
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in ReleaseVideos; true gets there through ReleaseManaged.
            if (disposing)
            {
                ReleaseManaged();
            }
            else
            {
                ReleaseVideos();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Runs only after release, so if ReleaseVideos() throws, finalization is not suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
