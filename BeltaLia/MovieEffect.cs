/*
 * Runs a movie conversion through a MovieEffectManager and reports the result as 0 or -1. The
 * overload taking a StringBuilder picks an unused temporary .wmv path, passes it to the string
 * overload, and hands the path back only on success. The string overload creates a manager, calls
 * MovieConvert, keeps the manager's error code in m_lastError for GetLastErrorCode, and shows the
 * manager's error message on failure. Terminate and then Dispose are called on the manager in a
 * finally block.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BeltaLia
{
    //------------------------------------------------------------------------
    /// <summary>
    /// ﾑｾȱ([)⦀洢g[
    /// </summary>
    public class MovieEffect
    {
        // <property>
        //========================================================================
        private int m_lastError;

        // <constructor>
        //========================================================================
        /// <summary>
        ///  ݂̉̋[
        /// </summary>
        //========================================================================
        public MovieEffect()
		{
		}

        // <method>
        //========================================================================
        ///  ̈P   : int - J[hE]
        //========================================================================
        public int Run(string srcFile,
                       int rotate, 
                       [MarshalAs(UnmanagedType.U1)] bool effectFlag, 
                       int filter, 
                       ref StringBuilder dstFile)
        {
            string oFilePath = null;
            
            // o̓t@C̃nhɐݒ肷B
            oFilePath = GetOutputFilePath();

            // s
            int iRes = this.Run(srcFile, rotate, effectFlag, filter, oFilePath);
            // The caller's dstFile is left as passed unless the conversion returned 0.
            if (iRes == 0)
            {
                // A new StringBuilder replaces the caller's reference rather than appending to the
                // object it passed.
                dstFile = new StringBuilder(oFilePath);
            }

            // This is 0 or -1 from the string overload; exceptions from the conversion propagate
            // to the caller.
            return iRes;
        }

        // <method>
        //========================================================================
        ///  ̈P   : int - J[hE]
        //========================================================================
        public int Run(string srcFile, 
                       int rotate,
                       [MarshalAs(UnmanagedType.U1)] bool effectFlag, 
                       int filter, 
                       string dstFile)
        {
                MovieEffectManager manager = null;

                System.Diagnostics.Debug.WriteLine("Run Start");
     
                int iRes = 0;

                manager = new MovieEffectManager();

                try
                {
                    // ϊ
                    bool bRes = manager.MovieConvert(srcFile, rotate, effectFlag, filter, dstFile);
                    // G[R[hۑ
                    m_lastError = manager.GetErrorCode();

                    // A false result becomes -1, and the detailed reason stays available through
                    // GetLastErrorCode.
                    if (bRes == false)
                    {
                        iRes = -1;
                        // The error code was already saved above, so showing the message does not
                        // affect what GetLastErrorCode returns.
                        manager.ShowErrorMessage();
                    }
                    else
                    {
                        iRes = 0;
                    }
                }
                finally
                {
                    // ۑ
                    manager.Terminate();

                    // manager was assigned before the try, so this check always passes. Terminate
                    // runs before Dispose, also when the conversion throws.
                    if (manager != null)
                    {
                        ((IDisposable)manager).Dispose();
                    }
                }

                System.Diagnostics.Debug.WriteLine("Run End");

                return iRes;
        }

        // <method>
        //========================================================================
        /// <summary>
        ///  G[R[hԂ܂B
        /// </summary>
        ///  
        ///   : int - G[R[h
        //========================================================================
        public int GetLastErrorCode()
        {
            // This is 0 before any Run, and it keeps its previous value when MovieConvert throws,
            // because the assignment is skipped.
            return m_lastError;
        }

        // <method>
        //========================================================================
        /// <summary>
        ///  o̓t@Ct@Cpݒ܂B
        /// </summary>
        ///  
        ///   : t@C pX
        //========================================================================
        private string GetOutputFilePath()
        {
            string filePath = null;

            int loopCount = 0;

            // 󎚂ݒ
            filePath = "";

            // Ƀt@Cp܂ŃtH_pȃt@CŃubvĚݒ挏܂ŌJ芇
            string fileName;
            // Each pass joins a random base name, the .wmv extension and the temp folder, and
            // repeats while a file of that name already exists.
            do
            {
                // \t@C
                fileName = Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".wmv";
                // o̓t@Cp
                filePath = Path.Combine(Path.GetTempPath(), fileName);

                // 񐔃J
                if (loopCount > 100)
                {
                    // The check runs before the increment, so up to 101 candidates are tested for
                    // existence; the 102nd is generated and then discarded for an empty string.
                    filePath = "";
                    break;
                }
                loopCount++;
            }
            while (File.Exists(filePath));

            // The file is not created here, so the path was only unused at the moment it was
            // checked.
            return filePath;
        }
    }
}
