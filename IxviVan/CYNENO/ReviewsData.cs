/*
 * One review as received: its title, body, name, path, language, creation value, model, rating and
 * summary, each under a wire name equal to its property name. All members are strings except
 * created, and any member missing from the reply stays null or 0.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class ReviewsData
    {
        private string _title;
        private string _body;
        private string _name;
        private string _path;
        private string _language;
        /// <summary>
        /// An int like GalleryData.created, so a value outside Int32 or one that is not a whole
        /// number fails deserialization.
        /// </summary>
        private int _created;
        private string _model;
        /// <summary>
        /// The rating is kept as text and must be parsed before any numeric comparison or
        /// averaging.
        /// </summary>
        private string _rating;
        private string _summary;

        [DataMember(Name = "title")]
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        [DataMember(Name = "body")]
        public string body
        {
            get { return _body; }
            set { _body = value; }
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
        [DataMember(Name = "language")]
        public string language
        {
            get { return _language; }
            set { _language = value; }
        }
        [DataMember(Name = "created")]
        public int created
        {
            get { return _created; }
            set { _created = value; }
        }
        [DataMember(Name = "model")]
        public string model
        {
            get { return _model; }
            set { _model = value; }
        }
        [DataMember(Name = "rating")]
        public string rating
        {
            get { return _rating; }
            set { _rating = value; }
        }
        [DataMember(Name = "summary")]
        public string summary
        {
            get { return _summary; }
            set { _summary = value; }
        }
    }
}
