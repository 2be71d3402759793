/*
 * Error envelope in which both "#error" and "#data" are plain strings, for replies whose payload
 * is bare text rather than an object.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class ErrorTextResponse
    {
        private string _error;
        private string _data;

        [DataMember(Name = "#error")]
        public string error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public string data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
