/*
 * Runs the upload as an ApplicationContext. It hooks thread exceptions, prepares, then shows a
 * ProgressForm as MainForm. The nested Error builds localized exceptions and shows them in message
 * boxes. Done reports the outcome and, on success, hands off to the session's print-service call.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using Upload;
using Upload.FOS_3D_Lib;

namespace FOS_3D
{
	public partial class UploadContext : ApplicationContext
	{
		/*
		 * UploadUserCancelledException
		 */
		public class UserCancelled : ApplicationException { }

		public class Error : ApplicationException
		{
		
			private static void _show(string msg) {
				// An empty message is replaced by the localized unknown-error text.
				if (String.IsNullOrEmpty(msg))
					msg = Localized("ErrMsg_Unknown");
				MessageBox.Show(msg, Localized("ErrMsgTitle_Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			public Error(string id, object arg) : base(Localized(id, arg)) { }
		    public Error(string id) : base(Localized(id)) { }
					
			public static void Show(Exception e) {
				// A user cancellation shows no message.
				if (!(e is UserCancelled))   // do nothing if UserCancelled
					_show(e.Message);
			}
			
			public static void Show(string 	id) {
				_show(Localized(id));
			}

			public static void By(string id, object arg) {
				throw new Error(id, arg);
			}

			public static void By(string id) {
				throw new Error(id);
			}
		}
		
		Service _service;
		string[] _args;
		DirectoryInfo _tmpdir;
		PhotoFiles _photos;
		Session _session;
		
		public PhotoFiles Photos { get { return _photos; } }
		
		public UploadContext(Service service, string[] args) {
			_service = service;
			_args = args;
			
			bool done = false;
			try {
				Application.ThreadException += new ThreadExceptionEventHandler(Context_ThreadException);
				
				// If Prepare fails, no form is created, and the constructor returns with no
				// MainForm.
				if (!this.Prepare()) {
					done = true;
					return;
				}
				
				MainForm = new ProgressForm(this);
				MainForm.Show();
				
				done = true;
			} finally {
				if (!done) {
					// A throw during setup disposes the base context before leaving.
					base.Dispose(true);
				}
			}
		}
		
		private void Cleanup() {
			CleanupExceptDirectory();
		}
		
		private void Context_ThreadException(object sender, ThreadExceptionEventArgs e) {
			Error.Show(e.Exception);
			// ExitThread ends the message loop after the message is shown.
			ExitThread();
		}
		
		public void Done(bool cancelled) {
			
			if(cancelled){
				MainForm.Visible = false;
				MessageBox.Show(Localized("ErrMsg_Upload"), Localized("ErrMsgTitle_Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				MainForm.Close();
			}
			else{
				MainForm.Visible = false;
				MessageBox.Show(Localized("InfoMsg_UploadDone"), Localized("ErrMsgTitle_Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				
				// This runs only when the upload was not cancelled, after the completion message.
				_session.AccessNetPrintService();
				_session.ReleaseCyviTo();
			}
		}
		
		public static string	Localized(string id, object arg1, object arg2, object arg3) {
			// Each overload fetches the resource text for id and fills {0}, {1}, {2} with the
			// arguments.
			return string.Format(Localized(id), arg1, arg2, arg3);
		}
		public static string	Localized(string id, object arg1, object arg2) {
			return string.Format(Localized(id), arg1, arg2);
		}
		public static string	Localized(string id, object arg) {
			return string.Format(Localized(id), arg);
		}
		
		protected override void Dispose(bool disposing) {
			// The explicit path runs Cleanup, and finalization runs CleanupExceptDirectory; base
			// disposal follows in both.
			if (disposing) {
				try {
					Cleanup();
				} finally {
					base.Dispose(true);
				}
			} else try {
				CleanupExceptDirectory();
			} finally {
				base.Dispose(false);
			}
		}
	}
}
