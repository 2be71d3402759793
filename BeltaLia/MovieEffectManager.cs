/*
 * Runs one movie conversion (rotation and/or effect filter) through the effecter library while a
 * modal progress dialog is shown, recording failures as numeric error codes. MovieConvert
 * validates its arguments and hands the file names and filter to the library, then opens the
 * dialog; the dialog's Shown event starts the conversion, and its cancel button asks the library
 * to stop. Afterwards callers read GetErrorCode or call ShowErrorMessage, and Terminate or Dispose
 * releases the library and handles, deleting the output file when an error code is set.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BeltaLia
{
    public partial class MovieEffectManager : IDisposable
    {
        private MovieEffecterLib effecterLib;
        private MovieEffectDlg dlg;
        /// <summary>
        /// Native handles closed by Terminate through Lib.CloseHandle; null means none is held.
        /// </summary>
        private unsafe void* m_hMutex;
        private unsafe void* m_hMesMutex;
        /// <summary>
        /// Zero means success; library errors are stored offset by 3000, and Terminate deletes the
        /// output file whenever this is nonzero.
        /// </summary>
        private int m_nErrorCode;
        private IntPtr m_MainWndHandle;
        private IntPtr m_SrcWndHandle;
        private IntPtr m_DstWndHandle;
        private string m_strDstFile;
        /// <summary>
        /// Set at the end of Terminate so repeated Terminate or Dispose calls return at once and
        /// cleanup runs only once.
        /// </summary>
        private Boolean m_isDisposing;
        /// <summary>
        /// Set by the cancel handler; after the dialog closes it replaces any other error code with
        /// 3014.
        /// </summary>
        private Boolean m_bCancel;
        #region public method
        public unsafe MovieEffectManager()
        {
            
            effecterLib = new MovieEffecterLib();
            dlg = new MovieEffectDlg();
            m_hMutex = null;
            m_hMesMutex = null;
            m_nErrorCode = 0;
            m_MainWndHandle = IntPtr.Zero;
            m_SrcWndHandle = IntPtr.Zero;
            m_DstWndHandle = IntPtr.Zero;
            m_isDisposing = false;
            m_bCancel = false;
        }
        protected virtual void Dispose(Boolean disposing)
        {
            if( disposing )
            {
                Terminate();
                // MovieConvert disposes the dialog once it has shown; a refused input leaves it here.
                if( dlg != null )
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize(this);
        }

        public unsafe void Terminate()
        {
            if( m_isDisposing ) return;

            if( effecterLib != null )
            {
                effecterLib.Terminate();
                effecterLib.Dispose();
                effecterLib = null;
            }
            if( ( m_nErrorCode != 0 ) && ( File.Exists( m_strDstFile ) ) )
            {
                File.Delete( m_strDstFile );
            }
            if( m_hMesMutex != null )
            {
                Lib.CloseHandle( m_hMesMutex );
                m_hMesMutex = null;
            }
            if( m_hMutex != null )
            {
                Lib.CloseHandle( m_hMutex );
                m_hMutex = null;
            }
            ReleaseMutex();
            m_isDisposing = true;
        }
        
        /// <summary>
        /// Each refused input sets an error code and returns false before the dialog opens.
        /// Example: rotate 0 with effectFlag false gives 3008, because there is nothing to convert.
        /// </summary>
        public bool MovieConvert( string srcFile, int rotate, bool effectFlag, int filter, string dstFile )
        {
            
            int iLen;
            
            iLen = dstFile.Length;
            if( ( iLen == 0 ) || ( iLen > Lib.MAX_PATH ) )
            {
                m_nErrorCode = 3008;
                return false;
            }
            
            // Checked before m_strDstFile is set, so a file that already exists is never removed
            // by Terminate's cleanup of failed output.
            if( File.Exists( dstFile ) )
            {
                m_nErrorCode = 3011;
                return false;
            }
            string Dir = Path.GetDirectoryName( dstFile );
            if( !Directory.Exists( Dir ) )
            {
                m_nErrorCode = 3011;
                return false;
            }
            
            // Stored before the remaining checks so that any later failure lets Terminate delete a
            // partial output file at this path.
            m_strDstFile = dstFile;
            if( !CheckMutex() ) return false;
            
            if( ( rotate == 0 ) && ( !effectFlag ) )
            {
                m_nErrorCode = 3008;
                return false;
            }
            // Rotation accepts only -1, 0 or 1; the filter range 0 to 2 is checked only when an
            // effect is requested.
            if( ( rotate < -1 ) || ( rotate > 1 ) )
            {
                m_nErrorCode = 3008;
                return false;
            }
            if( effectFlag )
            {
                if( ( filter < 0 ) || ( filter > 2 ) )
                {
                    m_nErrorCode = 3008;
                    return false;
                }
            }
            
            iLen = srcFile.Length;
            if( ( iLen == 0 ) || ( iLen > Lib.MAX_PATH ) )
            {
                m_nErrorCode = 3008;
                return false;
            }
            // A nonzero library result is offset into this class's range, so a library code of 5
            // becomes 3005.
            int iErrorCode = effecterLib.SetSrcFileName( srcFile );
            if( iErrorCode != 0 )
            {
                m_nErrorCode = iErrorCode + 3000;
                return false;
            }

            effecterLib.SetDstFileName( m_strDstFile );
            if( !effecterLib.SetConvertFilter( rotate, effectFlag, filter ) )
            {
                m_nErrorCode = 3004;
                return false;
            }
            
            // Handles are taken before the dialog opens and passed to the library in RunEffecter.
            m_MainWndHandle = dlg.GetMainWndHandle();
            m_SrcWndHandle = dlg.GetSrcWndHandle();
            m_DstWndHandle = dlg.GetDstWndHandle();
            
            Boolean isIcon;
            // The filter icon is shown only for an effect with filter 0.
            if( ( effectFlag ) && ( filter == 0 ) ) isIcon = true;
            else isIcon = false;
            dlg.SetSetupFilterIconVisible( isIcon );

            dlg.DlgCancelBtnClicked += new MovieEffectDlg.DlgEventHandler( EventCancelBtnClicked );
            dlg.Shown += new EventHandler( EventShown );
            // Blocks until RunEffecter destroys the dialog after the library's Run returns.
            dlg.ShowDialog(  );
            dlg.Shown -= new EventHandler( EventShown );
            dlg.DlgCancelBtnClicked -= new MovieEffectDlg.DlgEventHandler( EventCancelBtnClicked );
            
            // The dialog is disposed here, so Dispose later finds dlg null and skips it.
            if( dlg != null )
            {
                dlg.Dispose();
                dlg = null;
            }
            
            // Cancellation takes precedence over any error code set during the run.
            if( m_bCancel ) m_nErrorCode = 3014;
            if( m_nErrorCode != 0 )  return false;
            return true;
        }

        public int GetErrorCode()
        {
            return m_nErrorCode;
        }

        public void ShowErrorMessage()
        {
            if( m_nErrorCode != 0 )
            {   
                Lib.ViewMessage( m_nErrorCode );
            }
        }
        #endregion
        
        #region private event method
        public void EventCancelBtnClicked( Object sender, EventArgs e )
        {
            effecterLib.CancelConvert();
            m_bCancel = true;
        }
        public void EventShown( Object sender, EventArgs e )
        {
            RunEffecter();
        }
        #endregion        

        #region private method
        /// <summary>
        /// Runs on the dialog's Shown event; destroying the dialog afterwards ends ShowDialog
        /// whether Run succeeded or failed.
        /// </summary>
        private void RunEffecter()
        {
            effecterLib.SetWndHandle( m_MainWndHandle, m_SrcWndHandle, m_DstWndHandle );
            int iErrorCode = effecterLib.Run();
            if( iErrorCode != 0 )
            {
                m_nErrorCode = iErrorCode + 3000;
            }
            dlg.Destroy();
        }
        #endregion
    }
}
