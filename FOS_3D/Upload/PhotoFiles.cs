/*
 * A photo list filled by a background thread, guarded by a lock on the list and an AutoResetEvent.
 * Safe(index) blocks until that item is counted in _done, or until the thread has ended, and then
 * joins and clears it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace Upload
{
	public class PhotoFiles : List<PhotoFile>, IDisposable
	{
		DirectoryInfo _tmpdir;
		Thread _thread;
		AutoResetEvent _wait;
		int _limit;
		bool _rotate;
		int _done;
		
		public PhotoFiles(DirectoryInfo tmpdir) {
			_tmpdir = tmpdir;
		}
		~PhotoFiles() {
			Cleanup();
		}
		
		void Cleanup() {
			CloseThread();
		}
		
		/// <summary>
		/// The field is cleared before Join, so Safe stops waiting on the thread.
		/// </summary>
		void CloseThread() {
			Thread thread = _thread;
			if (thread != null) {
				_thread = null;
				thread.Join();
			}
		}
		
		/// <summary>
		/// Example: with _done 2, index 3 resets the event and waits outside the lock, then checks
		/// again after a signal.
		/// </summary>
		public PhotoFile Safe(int index) {
			for (;;) {
				if (_thread == null)
					break;
				Monitor.Enter(this);
				try {
					if ((_done == Count) || (!_thread.IsAlive)) {
						_thread.Join();
						_thread = null;
						break;
					}
					if (index < _done)
						break;
					_wait.Reset();
				} finally { Monitor.Exit(this); }
				_wait.WaitOne();
			}
			return this[index];
		}
		
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				Cleanup();
			} else {
				CloseThread();
			}
		}
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
