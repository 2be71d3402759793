using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BelveDor;
using CYNENO;
using Upload;
using Upload.ZaltaNiaAPI;

namespace IxviVan
{
	/// <summary>
	/// The upload of the picked photos to the photo site: the sign-in form first, then each photo,
	/// the done message and the gallery page.
	/// </summary>
	public class UploadContext : ApplicationContext
	{
		private static readonly string ACCOUNT_FILE = "account";
		private DirectoryInfo _tmpdir;
		private PhotoFiles _photos;
		private Session _session;

		/// <summary>
		/// Keeps the .jpg/.jpeg files among args and shows the sign-in form; without one, a message
		/// and no form.
		/// </summary>
		public UploadContext(string[] args)
		{
			_tmpdir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
			_tmpdir.Create();
			_photos = new PhotoFiles(_tmpdir);
			foreach (string arg in args) {
				if (PhotoFile.Avail(arg))
					_photos.Add(new PhotoFile(arg));
			}
			if (_photos.Count == 0) {
				ShowMessage(Localized("ErrMsg_NoFile"));
				return;
			}
			// Photos over 1024 px are resized while the user signs in.
			_photos.Start(false, 1024);

			MainForm = new SigninForm(this, LoadAccount());
			MainForm.Show();
		}

		/// <summary>
		/// The text for id from System/IxviVan.frs.
		/// </summary>
		public static string Localized(string id)
		{
			return BelveDorManager.GetInstance().GetString(id);
		}

		/// <summary>
		/// The site's page named name: its path from System/IxviVan.frs on the site's server.
		/// </summary>
		public static string Property(string name)
		{
			return CYNENORequest.GetURL(BelveDorManager.GetInstance().GetString(name));
		}

		/// <summary>
		/// Connects and signs in; false after a message when that fails. remember keeps the
		/// account for the next start, otherwise it is forgotten.
		/// </summary>
		public bool Login(string email, string password, bool remember)
		{
			Session session = null;
			try {
				session = Session.Connect(new Service());
				session.Login(email, password);
			} catch (Error e) {
				ShowMessage(e.Message);
				return false;
			}
			_session = session;
			SaveAccount(remember ? new string[] { email, password } : null);
			return true;
		}

		/// <summary>
		/// After the sign-in form closes signed in: each photo in turn, the done message and the
		/// gallery page.
		/// </summary>
		protected override void OnMainFormClosed(object sender, EventArgs e)
		{
			try {
				if (_session != null) {
					for (int i = 0; i < _photos.Count; i++)
						_session.Upload(_photos.Safe(i).File.FullName);
					ShowMessage(Localized("InfoMsg_UploadDone"));
					Process.Start(Property("WEBPAGE_GARELLY"));
				}
			} catch (Error error) {
				ShowMessage(error.Message);
			} finally {
				base.OnMainFormClosed(sender, e);
			}
		}

		private static void ShowMessage(string message)
		{
			if (string.IsNullOrEmpty(message))
				message = Localized("ErrMsg_Unknown");
			MessageBox.Show(message, Localized("ErrMsgTitle_Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// The remembered e-mail and password, or null.
		/// </summary>
		private static string[] LoadAccount()
		{
			string path = AccountPath();
			if (!File.Exists(path))
				return null;
			string[] account = File.ReadAllLines(path);
			return account.Length == 2 ? account : null;
		}

		private static void SaveAccount(string[] account)
		{
			string path = AccountPath();
			if (account == null) {
				if (File.Exists(path))
					File.Delete(path);
				return;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, account);
		}

		private static string AccountPath()
		{
			return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IxviVan"), ACCOUNT_FILE);
		}

		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing) {
					if (_session != null)
						_session.Dispose();
					_session = null;
					if (_photos != null)
						_photos.Dispose();
					_photos = null;
				}
			} finally {
				base.Dispose(disposing);
			}
		}
	}
}
