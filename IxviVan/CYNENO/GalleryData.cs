/*
 * One gallery entry as received: a title, a name, a path, a creation value, thumbnail and image
 * references, a caption and a model, each under a wire name equal to its property name. Every
 * member except created is a string, and a member missing from the reply stays null.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class GalleryData
    {
        private string _title;
        private string _name;
        private string _path;
        /// <summary>
        /// created is an int here, while UserData.created is a string. A wire value that is not a
        /// whole number within Int32 range fails deserialization instead of being read as text.
        /// </summary>
        private int _created;
        private string _thumb;
        private string _image;
        private string _caption;
        private string _model;

        [DataMember(Name = "title")]
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        [DataMember(Name = "name")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember(Name = "path")]
        public string path
        {
            get { return _path; }
            set { _path = value; }
        }
        [DataMember(Name = "created")]
        public int created
        {
            get { return _created; }
            set { _created = value; }
        }
        [DataMember(Name = "thumb")]
        public string thumb
        {
            get { return _thumb; }
            set { _thumb = value; }
        }
        [DataMember(Name = "image")]
        public string image
        {
            get { return _image; }
            set { _image = value; }
        }
        [DataMember(Name = "caption")]
        public string caption
        {
            get { return _caption; }
            set { _caption = value; }
        }
        [DataMember(Name = "model")]
        public string model
        {
            get { return _model; }
            set { _model = value; }
        }

    }
}
