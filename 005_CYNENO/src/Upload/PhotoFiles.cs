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

        Thread _thread;

        AutoResetEvent _wait;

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

        public PhotoFile Safe(int index)
        {
            while (_thread != null)
            {
                Monitor.Enter(this);
                try
                {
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
