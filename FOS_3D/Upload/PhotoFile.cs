/*
 * Wraps one photo path, resolved to a full path at construction, and can hold a per-file Error.
 * Avail accepts only existing files whose extension is ".mpo" in any letter case.
 */
using System;
using System.IO;

namespace Upload
{
	public class PhotoFile : IDisposable
	{
		// mpo file extensions
		static string MPO_FILE_EXT_STR = ".mpo";
		
		Exception error;
		FileInfo _finfo;
		string _path;
		
		public PhotoFile(string src)
		{
			_finfo = new FileInfo(src);
			// FullName resolves a relative path against the current directory.
			_path = _finfo.FullName;
		}
		
		~PhotoFile() {
			Cleanup();
		}
		
		void Cleanup() {
		}
		
		public static bool Avail(string fileName)
		{
			FileInfo file =  new FileInfo(fileName);
			// "a.MPO" becomes ".mpo" and passes; a ".jpg" file or a missing file fails.
			return file.Exists && file.Extension.ToLower().Equals(MPO_FILE_EXT_STR);
		}
		
		public FileInfo File { get { return _finfo; } }
		public string FileName { get { return _path; } }
	
		public Exception Error { get { return error; } set { error = value; } }
	
		protected virtual void Dispose(bool disposing) {
			if (!disposing) Cleanup();
		}
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
