/*
 * Request body for an image upload: the file content as a string, its name, and its size.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class UploadImageRequest
    {
        private string _file;
        private string _filename;
        /// <summary>
        /// An int holds at most Int32.MaxValue, so a larger size cannot be sent. Photo.FileSize is
        /// a ValueType and needs converting to int before it is placed here.
        /// </summary>
        private int _filesize;

        [DataMember(Name = "file")]
        public string file
        {
            get { return _file; }
            set { _file = value; }
        }
        [DataMember(Name = "filename")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        [DataMember(Name = "filesize")]
        public int filesize
        {
            get { return _filesize; }
            set { _filesize = value; }
        }
    }
}
