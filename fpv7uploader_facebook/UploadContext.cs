using System;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using Upload;
using Upload.FacebookIF;

namespace fpv7uploader_facebook
{
	/// <summary>
	/// The upload of the picked photos and videos into an album: Form1 asks for the album, Form2
	/// uploads, then the end.
	/// </summary>
	public class UploadContext : ApplicationContext
	{
		#region instance variable

		private static readonly ResourceManager _strings = new ResourceManager("fpv7uploader_facebook.Strings", typeof(UploadContext).Assembly);
		private DirectoryInfo _tmpdir;
		private PhotoFiles _photos;
		private VideoFiles _videos;
		private Session _session;
		private Album[] _albums;
		private Album _album;
		private int _privacy;

		#endregion

		/// <summary>
		/// Keeps the photos and videos among args, reads the account's albums and shows Form1;
		/// without a file, or when the network can't be reached, a message and no form.
		/// </summary>
		public UploadContext(Service service, string token, string[] args)
		{
			Application.ThreadException += new ThreadExceptionEventHandler(Context_ThreadException);

			_tmpdir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
			_tmpdir.Create();
			_photos = new PhotoFiles(_tmpdir);
			_videos = new VideoFiles(_tmpdir);
			foreach (string arg in args)
			{
				if (PhotoFile.Avail(arg))
					_photos.Add(new PhotoFile(arg));
				else if (VideoFile.Avail(arg))
					_videos.Add(new VideoFile(arg));
			}
			if (_photos.Count == 0 && _videos.Count == 0)
			{
				ShowMessage(Localized("ErrMsg_NoFile"));
				return;
			}

			try
			{
				_session = new Session(service, token);
				_albums = _session.GetAlbums();
			}
			catch (Error e)
			{
				ShowMessage(e.Message);
				return;
			}
			// AvailablePrivacy of an index out of range is the account's default.
			_privacy = _session.AvailablePrivacy(-1);

			MainForm = new Form1(this);
			MainForm.Show();
		}

		#region properties

		public PhotoFiles Photos
		{
			get { return _photos; }
		}

		public Album[] Albums
		{
			get { return _albums; }
		}

		public int Privacy
		{
			get { return _privacy; }
			set { _privacy = value; }
		}

		#endregion

		#region methods

		public static string Localized(string id)
		{
			return _strings.GetString(id);
		}

		public int AvailablePrivacy(int privacy)
		{
			return _session.AvailablePrivacy(privacy);
		}

		/// <summary>
		/// Creates the album when it is new, and starts preparing the photos: with autoAdjust each
		/// is turned upright and kept within 1024 px.
		/// </summary>
		public void Prepare(Album album, bool autoAdjust)
		{
			if (album.ID == null)
				_session.CreateAlbum(album);
			_album = album;
			_photos.Start(autoAdjust, autoAdjust ? 1024 : 0);
		}

		/// <summary>
		/// Runs on Form2's worker: each photo into the album, then the videos; false at once when
		/// cancelled.
		/// </summary>
		public bool Upload(BackgroundWorker worker)
		{
			int total = _photos.Count + _videos.Count;
			for (int i = 0; i < _photos.Count; i++)
			{
				if (worker.CancellationPending)
					return false;
				PhotoFile photo = _photos.Safe(i);
				worker.ReportProgress(i * 100 / total, i);
				_session.Upload(_album.ID, photo.File, string.Empty);
			}
			for (int i = 0; i < _videos.Count; i++)
			{
				if (worker.CancellationPending)
					return false;
				VideoFile video = _videos.Safe(i);
				_session.UploadVideo(video.File, Path.GetFileNameWithoutExtension(video.FileName), _album.Description);
			}
			return true;
		}

		public void Done(bool cancelled)
		{
			MainForm.Visible = false;
			ShowMessage(Localized(cancelled ? "MSG_UPLOAD_CANCELLED" : "MSG_UPLOAD_DONE"));
		}

		#endregion

		#region event handler

		/// <summary>
		/// Form2 follows Form1 once Form1 prepared an album; otherwise the program ends.
		/// </summary>
		protected override void OnMainFormClosed(object sender, EventArgs e)
		{
			if (MainForm is Form1 && _album != null)
			{
				MainForm = new Form2(this);
				MainForm.Show();
				return;
			}
			base.OnMainFormClosed(sender, e);
		}

		private void Context_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ShowMessage(e.Exception.Message);
			ExitThread();
		}

		private static void ShowMessage(string message)
		{
			MessageBox.Show(message, Localized("MSG_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					Application.ThreadException -= new ThreadExceptionEventHandler(Context_ThreadException);
					if (_photos != null)
						_photos.Dispose();
					if (_videos != null)
						_videos.Dispose();
					if (_session != null)
						_session.Dispose();
				}
				finally { base.Dispose(true); }
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
