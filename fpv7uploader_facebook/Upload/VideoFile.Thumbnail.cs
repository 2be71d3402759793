using System;
using System.Drawing;
using System.IO;

namespace Upload {
	public partial class VideoFile {
		private const int THUMB_WIDTH = 160;
		private const int THUMB_HEIGHT = 120;
		
		/// <summary>
		/// A picture of the first frame of the video to upload (File) within THUMB_WIDTH x
		/// THUMB_HEIGHT, or null when no frame could be had.
		/// </summary>
		private Image MakeThumbnail () {
			string frame = FFExif.FFExifMovieFrame (_finfo.FullName);
			if (frame == null)
				return null;
			try {
				using (Image image = Image.FromFile (frame)) {
					double scale = Math.Min ((double)THUMB_WIDTH / image.Width, (double)THUMB_HEIGHT / image.Height);
					return new Bitmap (image, Math.Max (1, (int)(image.Width * scale)), Math.Max (1, (int)(image.Height * scale)));
				}
			} finally {
				System.IO.File.Delete (frame);
			}
		}
		
		/// <summary>
		/// Lets go of the thumbnail and removes the converted movie that Execute wrote.
		/// </summary>
		private void ReleaseResources () {
			if (_thumbnail != null) {
				_thumbnail.Dispose ();
				_thumbnail = null;
			}
			if (_tmp != null && System.IO.File.Exists (_tmp))
				System.IO.File.Delete (_tmp);
			_tmp = null;
		}
	}
}
