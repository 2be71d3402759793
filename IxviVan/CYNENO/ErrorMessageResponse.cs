/*
 * Error envelope whose "#error" is a string rather than a bool. Its "#data" nests an ErrorString,
 * whose text travels under "#message".
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class ErrorMessageResponse
    {
        private string _error;
        private ErrorString _data;

        [DataMember(Name = "#error")]
        public string error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public ErrorString data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
