/*
 * Holds the photos of one upload and prepares them in list order on a single background thread, so
 * a caller can use the first photos while later ones are still being prepared. Start launches the
 * worker, Safe(index) blocks until that photo is done or the worker has ended, and Dispose waits
 * for the worker. The worker and Safe share _done and the _wait event under a lock on the list
 * itself. The worker keeps going only while _thread is non-null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace Upload
{
    /// <summary>
    /// アップロードする写真ファイルのリスト
    /// </summary>
    public class PhotoFiles : List<PhotoFile>, System.IDisposable
    {
        #region Members

       
        /// <summary>
        ///  一時保存ディレクトリ
        /// </summary>
        DirectoryInfo _tmpdir;

        /// <summary>
        /// Set by Start; set to null by Safe once the worker has finished, and by WaitThread to
        /// stop it.
        /// </summary>
        Thread _thread;

        /// <summary>
        /// Signalled by the worker after each photo; Safe waits on it.
        /// </summary>
        AutoResetEvent _wait;

        /// <summary>
        /// Stored by Start and passed unchanged, together with _rotate, to each PhotoFile.Prepare.
        /// </summary>
        int _limit;

        bool _rotate;

        /// <summary>
        /// 処理済みのファイル数
        /// </summary>
        int _done;
        #endregion

        #region InnerMethods
        private void DisposeManaged()
        {
            WaitThread();
        }

        /// <summary>
        /// _thread is cleared before Join, so the worker's loop, which checks _thread, stops after
        /// the photo it is on, and Join then returns.
        /// </summary>
        private void WaitThread()
        {
            Thread th = null;
            if (_thread != null)
            {
                th = _thread;
                _thread = null;
                th.Join();
            }
        }
        #endregion

        #region Constructors

        public PhotoFiles(DirectoryInfo tmpdir)
        {
            _tmpdir = tmpdir;
        }

        #endregion

        #region Methods

        /// <summary>
        /// 写真の準備を開始: a worker thread prepares each photo in turn (PhotoFile.Prepare), and
        /// Safe(index) waits for the photo at index.
        /// </summary>
        /// <param name="rotate">turn each photo upright by its EXIF orientation</param>
        /// <param name="limit">non-zero: each photo is kept within ResizeFile's 1024 px (0: as it is)</param>
        public void Start(bool rotate, int limit)
        {
            _rotate = rotate;
            _limit = limit;
            _done = 0;
            _wait = new AutoResetEvent(false);
            _thread = new Thread(Prepare);
            // Runs in the background, so an unfinished worker does not keep the process alive.
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void Prepare()
        {
            // Count is read on each pass, and a null _thread set by WaitThread ends the loop
            // early.
            for (int i = 0; i < Count && _thread != null; i++)
            {
                try
                {
                    this[i].Prepare(_tmpdir, _rotate, _limit);
                }
                catch (Exception e)
                {
                    // A failing photo keeps its exception in Error, and the worker moves on to the
                    // next photo.
                    this[i].Error = e;
                }
                // Safe holds this same lock while it checks _done and resets the event, so a Set
                // cannot fall between Safe's check and its Reset.
                Monitor.Enter(this);
                try
                {
                    // Counts finished photos; after index 0 it is 1.
                    _done = i + 1;
                    _wait.Set();
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Returns the photo at index once it is prepared, and returns at once when there is no
        /// worker, either before Start or after the worker ended. Example: index 2 waits until
        /// _done reaches 3.
        /// </summary>
        public PhotoFile Safe(int index)
        {
            while (_thread != null)
            {
                Monitor.Enter(this);
                try
                {
                    // Once every photo is done or the worker has stopped, the worker is joined and
                    // dropped, so later calls return at once.
                    if (_done == Count || !_thread.IsAlive)
                    {
                        _thread.Join();
                        _thread = null;
                        break;
                    }
                    else if (index < _done)
                    {
                        break;
                    }
                    // The reset happens while the lock is held, but the wait happens outside it,
                    // so the worker can take the lock and Set.
                    _wait.Reset();
                }
                finally
                {
                    Monitor.Exit(this);
                }
                _wait.WaitOne();
            }
            return (this[index]);
        }

        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// オブジェクトの破棄
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Both branches join the worker, and DisposeManaged does nothing else.
            if (disposing)
                DisposeManaged();
            else
                WaitThread();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    };
}
