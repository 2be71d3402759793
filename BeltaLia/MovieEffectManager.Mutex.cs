using System;
using System.Threading;

namespace BeltaLia
{
    public partial class MovieEffectManager
    {
        private const string MUTEX_NAME = "BeltaLia.MovieEffect.Convert";
        private Mutex m_convertMutex;

        #region private method
        /// <summary>
        /// Takes the conversion mutex, so that one conversion runs at a time. While another holds
        /// it the error code becomes 3005 and false is returned. Terminate releases it.
        /// </summary>
        private bool CheckMutex()
        {
            bool createdNew;
            Mutex mutex = new Mutex( true, MUTEX_NAME, out createdNew );
            if( !createdNew )
            {
                mutex.Close();
                m_nErrorCode = 3005;
                return false;
            }
            m_convertMutex = mutex;
            return true;
        }

        private void ReleaseMutex()
        {
            if( m_convertMutex != null )
            {
                m_convertMutex.ReleaseMutex();
                m_convertMutex.Close();
                m_convertMutex = null;
            }
        }
        #endregion
    }
}
