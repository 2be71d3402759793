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
		    FileInfo tmpfile = new FileInfo(src);
			_finfo = tmpfile;
			// FullName resolves a relative src against the current directory.
			_path = tmpfile.FullName;
		}
		
		~PhotoFile() {
			try { Cleanup(); } finally { }
		}
		
		void Cleanup() {
		}
		
		/// <summary>
		/// True only for an existing file whose extension is ".mpo" in any letter case.
		/// </summary>
		public static bool Avail(string fileName)
		{
			FileInfo file =  new FileInfo(fileName);
			try {
				return file.Exists && file.Extension.ToLower().Equals(MPO_FILE_EXT_STR);
			} finally { }
		}
		
		public FileInfo File { get { return _finfo; } }
		public string FileName { get { return _path; } }
	
		public Exception Error { get { return error; } set { error = value; } }
	
		protected virtual void Dispose(bool e) {
			if (!e) Cleanup();
		}
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
