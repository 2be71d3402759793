/*
 * One model entry with its nid, title and series, all kept as strings. nid is therefore passed
 * through without numeric parsing, as it is in UploadImageData.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class ModelsData
    {
        private string _nid;
        private string _title;
        private string _series;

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
        [DataMember(Name = "series")]
        public string series
        {
            get { return _series; }
            set { _series = value; }
        }
    }
}
