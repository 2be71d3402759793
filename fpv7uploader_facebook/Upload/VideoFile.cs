/*
 * Represents one video chosen for upload. Avail screens candidate paths by extension and size.
 * Execute can replace the file to upload with an effect-processed copy, while FileName keeps
 * reporting the source path. The thumbnail is built on first access and cached. Error holds an
 * exception the caller attaches to this video.
 */
using System;
using System.IO;
using System.Drawing;
using Json;
using BeltaLia;
using System.Text;

namespace Upload {
	public partial class VideoFile : IDisposable {
		private FileInfo _finfo;
		private string _path;
		private string _tmp;
		private Image _thumbnail;
		public static readonly String[] Extensions = {
			".avi",
			".mov",
			".wmv",
			".mp4",
		};

		public VideoFile (string src) {
			_finfo = new FileInfo (src);
			_path = _finfo.FullName;
		}

		/// <summary>
		/// True only for an existing file whose lowercased extension is in Extensions and whose
		/// size is at most 100 MiB (104857600 bytes).
		/// </summary>
		public static bool Avail (string fileName) {
			FileInfo finfo = null;

			finfo = new FileInfo (fileName);
			if (finfo.Exists) {
				string ext = finfo.Extension.ToLower ();
				foreach (string known in Extensions) {
					if (known != ext) {
						continue;
					}
					long vMaxLen = 120; // sec
					long sMaxLen = 100 * 1048576; // Byte
					return (0 <= vMaxLen && finfo.Length <= sMaxLen);
				}
			}
			return false;
		}

		public void Execute (int rotate, int effect)
		{
			// Effects 1 to 3 map to types 0 to 2; any other value gives type 0, and effect 0 also
			// turns the effect flag off.
			int type = (1 <= effect && effect <= 3) ? (effect - 1) : 0;
			MovieEffect m = null;
			StringBuilder fpath = null;

			m = new MovieEffect ();
			fpath = new StringBuilder ();
			// Only when Run returns 0 does File switch to the output path written into fpath;
			// otherwise the source file is kept.
			if (0 == m.Run (_path, rotate, effect != 0, type, ref fpath)) {
				_tmp = fpath.ToString ();
				_finfo = new FileInfo (_tmp);
			}
		}
		
		public FileInfo File {
			get {
				return _finfo;
			}
		}
		
		public string FileName {
			get {
				return _path;
			}
		}
		
		public Image Thumbnail {
			get {
				if (_thumbnail == null) {
					_thumbnail = this.MakeThumbnail ();
				}
				return _thumbnail;
			}
		}
		
		private Exception _error;
		
		public Exception Error {
			get {
				return _error;
			}
			
			set {
				_error = value;
			}
		}

#region IDisposable member

		protected virtual void Dispose (bool disposing)
		{
			if (disposing) {
				DisposeManaged ();
			} else {
				ReleaseResources ();
			}
		}

		public void Dispose ()
		{
			Dispose (true);
			System.GC.SuppressFinalize (this);
		}

		private void DisposeManaged ()
		{
			ReleaseResources ();
		}
#endregion IDisposable member
	}
}
