using System;
using System.ComponentModel;
using System.IO;

using Upload;
using Upload.FOS_3D_Lib;

namespace FOS_3D
{
	public partial class UploadContext
	{
		public static string	Localized(string id) {
			return FOS_3D_Resource.FOS_3D_ResourceManager.GetInstance().GetString(id);
		}
		
		/*
		 * The .mpo files among the args; false, after a message, when there are none
		 */
		private bool Prepare() {
			_tmpdir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
			_tmpdir.Create();
			_photos = new PhotoFiles(_tmpdir);
			foreach (string arg in _args) {
				if (PhotoFile.Avail(arg))
					_photos.Add(new PhotoFile(arg));
			}
			if (_photos.Count == 0) {
				Error.Show("ErrMsg_NoFile");
				return false;
			}
			return true;
		}
		
		/*
		 * Runs on the worker thread: a new CyviTo gets the print session from the gate
		 */
		public void GetSession() {
			_session = new Session(_service, new CyviTo.CyviTo());
			_session.Open();
		}
		
		/*
		 * Runs on the worker thread: each photo in turn; false at once when cancelled
		 */
		public bool Upload(BackgroundWorker worker) {
			for (int i = 0; i < _photos.Count; i++) {
				if (worker.CancellationPending)
					return false;
				worker.ReportProgress(i * 100 / _photos.Count, i);
				_session.Upload(_photos.Safe(i));
			}
			return true;
		}
		
		private void CleanupExceptDirectory() {
			if (_session != null) {
				_session.Dispose();
				_session = null;
			}
			if (_photos != null) {
				_photos.Dispose();
				_photos = null;
			}
		}
	}
}
