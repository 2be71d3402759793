/*
 * Error detail holding a single text, which is read from and written to the wire name "#message".
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class ErrorString
    {
        private string _message;

        [DataMember(Name = "#message")]
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
