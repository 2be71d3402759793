/*
 * Result of an image upload: the created item's nid, its title, and three location strings. These
 * are path, the stored file path and the thumbnail path, all taken as received.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class UploadImageData
    {
        private string _nid;
        private string _title;
        /// <summary>
        /// path, filepath and thumbpath are independent strings; none of them is computed from
        /// another in this class.
        /// </summary>
        private string _path;
        private string _filepath;
        private string _thumbpath;

        [DataMember(Name = "nid")]
        public string nid
        {
            get { return _nid; }
            set { _nid = value; }
        }
        [DataMember(Name = "title")]
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        [DataMember(Name = "path")]
        public string path
        {
            get { return _path; }
            set { _path = value; }
        }
        [DataMember(Name = "filepath")]
        public string filepath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }
        [DataMember(Name = "thumbpath")]
        public string thumbpath
        {
            get { return _thumbpath; }
            set { _thumbpath = value; }
        }
    }
}
