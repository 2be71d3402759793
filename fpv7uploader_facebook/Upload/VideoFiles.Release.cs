using System;

namespace Upload
{
    public partial class VideoFiles
    {
        /// <summary>
        /// Releases each video and the picture-information library.
        /// </summary>
        private void ReleaseVideos()
        {
            foreach (VideoFile video in this)
            {
                video.Dispose();
            }
            FFExif.FFExifTerm();
        }
    }
}
